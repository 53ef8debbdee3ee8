/*
 * Implements the shared element fields as change-notifying properties on top of
 * DataAnnotationsViewModel, so derived devices, ports and connections get binding updates and
 * attribute metadata such as Required on ID. Each setter stores the value and raises
 * PropertyChanged with the property's name, and does so only when the value differs.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Zaldato.TopologyEditor.Common;

namespace Zaldato.TopologyEditor.Interface
{
	public abstract class TopologyElementBase : DataAnnotationsViewModel, ITopologyElement
	{
		#region  Variables
		//---------------------------------------  Variables  ---------------------------------------

		protected string id;
		/// <summary>
		/// id and name are protected so subclasses can assign them directly; doing so bypasses the
		/// setters and raises no PropertyChanged.
		/// </summary>
		protected string name;

		string type;
		string description;

		TypeOfState state;
		string stateMessage;
		#endregion

		#region  Properties
		//---------------------------------------  Properties  ---------------------------------------

		[Browsable(true)]
		[Required]
		[ReadOnly(false)]
		public string ID
		{
			get
			{
				return this.id;
			}

			set
			{
				// String != compares by value, so assigning an equal string, or null over null,
				// raises no event and bound views are not refreshed needlessly.
				if (this.id != value)
				{
					this.id = value;
					RaisePropertyChanged("ID");
				}
			}
		}

		[Browsable(true)]
		[ReadOnly(false)]
		public string Name
		{
			get
			{
				return this.name;
			}

			set
			{
				if (this.name != value)
				{
					this.name = value;
					RaisePropertyChanged("Name");
				}
			}
		}
		public string Type
		{
			get
			{
				return this.type;
			}

			set
			{
				if (this.type != value)
				{
					this.type = value;
					RaisePropertyChanged("Type");
				}
			}
		}

		[ReadOnly(false)]
		[Browsable(true)]
		public string Description
		{
			get
			{
				return this.description;
			}

			set
			{
				if (this.description != value)
				{
					this.description = value;
					RaisePropertyChanged("Description");
				}
			}
		}

		[ReadOnly(false)]
		[Browsable(true)]
		public TypeOfState State
		{
			get
			{
				return this.state;
			}

			set
			{
				// A new element's state starts as None, because the field defaults to zero.
				if (this.state != value)
				{
					this.state = value;
					RaisePropertyChanged("State");
				}
			}
		}

		public string StateMessage
		{
			get
			{
				return this.stateMessage;
			}

			set
			{
				if (this.stateMessage != value)
				{
					this.stateMessage = value;
					RaisePropertyChanged("StateMessage");
				}
			}
		}
		#endregion

		#region  Constructor
		//---------------------------------------  Constructor  ---------------------------------------

		public TopologyElementBase()
		{
		}

		#endregion
	}
}
