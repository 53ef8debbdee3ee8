/*
 * Defines a MEF-exported topology device whose properties are exposed through
 * ICustomTypeDescriptor, so Bob's read-only state can follow the value of BrowsableBob at run
 * time. GetAttributes first calls ActualizeAttributes, which changes the ReadOnlyAttribute on
 * Bob's reflected descriptor, and then returns the default attributes. The parameterless
 * GetProperties wraps each reflected descriptor in DynamicAttributePropertyDescriptor. That
 * wrapper forwards value access to the original descriptor but rereads attributes on every query,
 * so the changed flag becomes visible. A consumer sees the new state only once ActualizeAttributes
 * has run and the attributes are read again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Windows;
using Zaldato.TopologyEditor.Core;
using Zaldato.TopologyEditor.Interface;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface;
using Zaldato.TopologyEditor.Resources;

using System.Collections.ObjectModel;
using Xceed.Wpf.Toolkit;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT
{
	/// <summary>
	/// Because the part is NonShared, each import of the contract name PNIOController as
	/// ITopologyDevice gets its own new instance.
	/// </summary>
	[Export("PNIOController", typeof(ITopologyDevice))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class PNController : TopologyElementBase, ITopologyDevice,
		ICustomTypeDescriptor, IPNController
	{
		#region Members

		private ITopologyEditor editor;
		private ITopologyFactory factory;
		private string graphicPath;

		#endregion

		#region Constructor

		/// <summary>
		/// MEF supplies the editor and factory when it creates the part. Ports starts as an empty
		/// observable collection, so it is not null unless a caller assigns null through the public
		/// setter.
		/// </summary>
		[ImportingConstructor]
		public PNController(
			ITopologyEditor editor,
			ITopologyFactory factory
			)
		{
			this.editor = editor;
			this.factory = factory;
			this.Ports = new ObservableCollection<ITopologyDevicePort>();
		}

		#endregion


		[ReadOnly( false )]
		[Browsable( true )]
		public IList<ITopologyDevicePort> Ports { get; set; }

		[ReadOnly( false )]
		[Browsable( true )]
		public String GraphicPath
		{
			get { return graphicPath; }
			set
			{
				// PropertyChanged is raised only when the text actually changes under an ordinal
				// != comparison, so assigning the same string again is silent.
				if ( graphicPath != value )
				{
					graphicPath = value;
					RaisePropertyChanged( "GraphicPath" );
				}
			}
		}
		
		private string bob = "just a bob test";

		[ReadOnly( false )]
		[Browsable( true )]
		public String Bob
		{
			get { return bob; }
			set
			{
				if ( bob != value )
				{
					bob = value;
					RaisePropertyChanged( "Bob" );
				}
			}
		}

		/// <summary>
		/// BrowsableBob starts empty, so Bob stays editable until this is set to the text True.
		/// </summary>
		private string browsableBob = string.Empty;

		[ReadOnly( false )]
		[Browsable( true )]
		public String BrowsableBob
		{
			get
			{
				return browsableBob;
			}

			set
			{
				if ( browsableBob != value )
				{
					browsableBob = value;
					RaisePropertyChanged( "BrowsableBob" );
				}
			}
		}

		/// <summary>
		/// Unlike the other settable properties here, Baudrate raises no change notification when
		/// it is assigned.
		/// </summary>
		[DisplayName( "Baudrate" )]
		[Description( "A test for a Baudrate" )]
		[Browsable( true )]
		public Double Baudrate { get; set; }

		internal void ActualizeAttributes ()
		{
			// The lookup is by type, not by instance, so it does not pass back through this
			// object's GetProperties. It uses the same type-based lookup that the wrappers use.
			PropertyDescriptor descriptor =
				TypeDescriptor.GetProperties( GetType() )[ "Bob" ];
			ReadOnlyAttribute attribute =
				(ReadOnlyAttribute)descriptor.Attributes[ typeof( ReadOnlyAttribute ) ];
			// The ReadOnlyAttribute instance returned here is shared per attribute value, so
			// writing its private isReadOnly field changes that instance for every property that
			// carries the same attribute, not only Bob.
			FieldInfo fieldInfo = attribute.GetType().GetField("isReadOnly", BindingFlags.NonPublic | BindingFlags.Instance);
			// Bob becomes read-only only when BrowsableBob holds exactly "True", the text of
			// true.ToString(); "true" or any other text leaves it editable.
			if ( BrowsableBob == true.ToString() ) // the switch of attribute
			{
				fieldInfo.SetValue( attribute, true );
			}
			else
			{
				fieldInfo.SetValue( attribute, false );
			}
		}

		#region ICustomTypeDescriptor Members

		public AttributeCollection GetAttributes ()
		{
			// Attributes are refreshed on each grid query, so a change to BrowsableBob takes
			// effect the next time the grid asks for attributes.
			ActualizeAttributes();
			// Passing true makes TypeDescriptor ignore this object's ICustomTypeDescriptor
			// implementation, which keeps the call from recursing back into this method. The
			// members below pass the same flag for the same reason.
			return TypeDescriptor.GetAttributes( this, true );
		}

		public string GetClassName ()
		{
			return TypeDescriptor.GetClassName( this, true );
		}

		public string GetComponentName ()
		{
			return TypeDescriptor.GetComponentName( this, true );
		}

		public TypeConverter GetConverter ()
		{
			return TypeDescriptor.GetConverter( this, true );
		}

		public EventDescriptor GetDefaultEvent ()
		{
			return TypeDescriptor.GetDefaultEvent( this, true );
		}

		public PropertyDescriptor GetDefaultProperty ()
		{
			return TypeDescriptor.GetDefaultProperty( this, true );
		}

		public object GetEditor ( Type editorBaseType )
		{
			return TypeDescriptor.GetEditor( this, editorBaseType, true );
		}

		public EventDescriptorCollection GetEvents ( Attribute [] attributes )
		{
			return TypeDescriptor.GetEvents( this, attributes, true );
		}

		public EventDescriptorCollection GetEvents ()
		{
			return TypeDescriptor.GetEvents( this, true );
		}

		public PropertyDescriptorCollection GetProperties ( Attribute [] attributes )
		{
			// Unlike the parameterless overload, this one returns the reflected descriptors
			// unwrapped, so a caller filtering by attributes gets no per-query attribute refresh.
			return TypeDescriptor.GetProperties(this, attributes, true);
		}

		// This method manually sets up a collection of properties
		// and wraps each one in a dynamic attribute descriptor:
		public PropertyDescriptorCollection GetProperties ()
		{
			List<DynamicAttributePropertyDescriptor> propertiesDescriptors =
				new List<DynamicAttributePropertyDescriptor>();

			PropertyDescriptorCollection propDesc =
				TypeDescriptor.GetProperties(this.GetType());
			foreach ( PropertyDescriptor propertyDesc in propDesc )
			{
				propertiesDescriptors.Add( new DynamicAttributePropertyDescriptor( propertyDesc ) );
			}

			return new PropertyDescriptorCollection( propertiesDescriptors.ToArray() );
		}

		public object GetPropertyOwner ( PropertyDescriptor pd )
		{
			// Every property is declared on this class, so the instance itself owns each
			// descriptor, wrapped or not.
			return this;
		}

		/// <summary>
		/// Forwards every value and type query to the wrapped descriptor, and only reports
		/// attributes looked up afresh.
		/// </summary>
		internal sealed class DynamicAttributePropertyDescriptor : PropertyDescriptor
		{
			private PropertyDescriptor _pd;

			public DynamicAttributePropertyDescriptor ( PropertyDescriptor pd ) : base( pd )
			{
				_pd = pd;
			}

			public override AttributeCollection Attributes
			{
				get
				{
					// Attributes are reread on every access, so a ReadOnly flag changed after this
					// wrapper was built is still reported. For example, setting BrowsableBob to
					// True and then calling GetAttributes makes Bob report read-only on the next
					// read.
					PropertyDescriptor derivedProperty =
						TypeDescriptor.GetProperties( this._pd.ComponentType )[ this._pd.Name ];
					return derivedProperty.Attributes;
				}
			}

			protected override void FillAttributes ( System.Collections.IList attributeList )
			{
				attributeList.Add( ReadOnlyAttribute.Yes );
			}

			#region Methods for PropertyDescriptor derived classes

			public override Type ComponentType
			{
				get { return this._pd.ComponentType; }
			}

			public override TypeConverter Converter
			{
				get { return this._pd.Converter; }
			}

			public override object GetEditor ( Type editorBaseType )
			{
				return this._pd.GetEditor( editorBaseType );
			}

			public override bool IsReadOnly
			{
				get { return this._pd.IsReadOnly; }
			}

			public override Type PropertyType
			{
				get { return this._pd.PropertyType; }
			}

			public override bool CanResetValue ( object component )
			{
				return this._pd.CanResetValue( component );
			}

			/// <summary>
			/// Reads and writes go straight to the wrapped descriptor, so setting a value through
			/// the wrapper still runs the property's setter and its change notification.
			/// </summary>
			public override object GetValue ( object component )
			{
				return this._pd.GetValue( component );
			}

			public override void ResetValue ( object component )
			{
				this._pd.ResetValue( component );
			}

			public override void SetValue ( object component, object val )
			{
				this._pd.SetValue( component, val );
			}

			public override bool ShouldSerializeValue ( object component )
			{
				return this._pd.ShouldSerializeValue( component );
			}

			#endregion
		}
		#endregion

	}
}
