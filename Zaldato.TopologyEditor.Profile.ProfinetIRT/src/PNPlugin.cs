/*
 * PNPlugin is a MEF-exported topology plugin that keeps a list of MRP domains and a sync domain
 * name, and pushes name changes to the PN devices held by the editor. The constructor maps the
 * three PN model types to their wrapper descriptors, creates the first MRP domain, and starts a
 * change listener on the editor. The add, rename, remove and set-default methods each work on a
 * copy of the list, check names, and report failure through a bool and a message. GetParameters
 * writes the domain list as XML inside PNPluginParameters, and SetParameters replaces the list
 * from such XML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Zaldato.TopologyEditor.Core;
using Zaldato.TopologyEditor.Interface;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface;
using System.Collections.ObjectModel;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT
{
	/// <summary>
	/// NonShared gives each import its own instance, so each new instance resets the shared
	/// descriptor mappings again in its constructor.
	/// </summary>
	[Export( "PNPlugin", typeof( ITopologyPlugin ) )]
	[PartCreationPolicy( CreationPolicy.NonShared )]
	public class PNPlugin : IPNPlugin, ITopologyPlugin
	{
		#region Constructor

		[ImportingConstructor]
		public PNPlugin( ITopologyEditor editor )
		{
			this.editor = editor;
			this.mrpDomains = new ObservableCollection<MrpDomain>();

			CustomTypeDescriptorMappingService service = CustomTypeDescriptorMappingServiceSingleton.Service;
			// The mappings are cleared first and then registered; if the clear came after the
			// registrations, it would drop the three wrapper mappings.
			service.ClearCustomTypeDescriptor();
			service.RegisterCustomTypeDescriptor( typeof( PNDevice ), typeof( ProfinetDeviceWrapper ) );
			service.RegisterCustomTypeDescriptor( typeof( PNPort ), typeof( ProfinetPortWrapper ) );
			service.RegisterCustomTypeDescriptor( typeof( PNConnection ), typeof( ProfinetConnectionWrapper ) );

			string msg = String.Empty;
			// The list is still empty at this point, so this add succeeds and the new domain
			// becomes the default; the message is thrown away.
			this.AddMrpDomain( DEFAULT_MRP_DOMAIN_NAME, out msg );
			pnTopologyChangeListener = new PNTopologyChangeListener( editor );
		}

		#endregion

		#region Properties

		private const string DEFAULT_SYNC_DOMAIN_NAME = "DEFAULT_SYNC_DOMAIN";
		private const string DEFAULT_MRP_DOMAIN_NAME = "DEFAULT_MRP_DOMAIN";

		private string syncDomainName = DEFAULT_SYNC_DOMAIN_NAME;
		public string SyncDomainName
		{
			get { return this.syncDomainName; }
			set
			{
				// Only a real change triggers the push to devices, so assigning the current name
				// again does nothing.
				if ( this.syncDomainName != value )
				{
					this.syncDomainName = value;
					this.SynchronizeSyncDomainName();
				}
			}
		}

		public IEnumerable<IMrpDomain> MrpDomains
		{
			get { return this.mrpDomains; }
		}

		public bool AddMrpDomain( string name, out string Msg )
		{
			bool rc = false;
			Msg = String.Empty;

			// Names are compared with ==, which is case-sensitive: with "A" in the list, adding
			// "A" fails with a message, but adding "a" succeeds.
			if ( this.mrpDomains.Count > 0 )
			{
				List<IMrpDomain> domains = new List<IMrpDomain>( this.MrpDomains );
				if ( domains.Exists( x => x.Name == name ) )
				{
					Msg = string.Format( "MRP domain with this name {0} already exists.", name );
					return rc;
				}
			}

			MrpDomain domain = new MrpDomain( name );
			// A domain is made default only when the list is empty. If every domain has been
			// removed, the next one added becomes the default again.
			domain.IsDefault = mrpDomains.Count == 0 ? true : false;
			this.mrpDomains.Add( domain );
			rc = true;

			return rc;
		}

		/// <summary>
		/// The domain is found by ID, but the new name is rejected if any domain already has it,
		/// including the same domain. So renaming "A" to "A" returns false with a message. An
		/// unknown ID returns false with an empty message.
		/// </summary>
		public bool RenameMrpDomain( string id, string name, out string Msg )
		{
			bool rc = false;
			Msg = String.Empty;
			List<IMrpDomain> domains = new List<IMrpDomain>( this.MrpDomains );
			if ( domains.Exists( x => x.Name == name ) )
			{
				Msg = string.Format( "MRP domain with this name {0} already exists.", name );
				return rc;
			}

			IMrpDomain domain = domains.Find( x => x.ID == id );
			if ( domain != null )
			{
				domain.Name = name;
				this.SynchronizeMrpDomainName();
				rc = true;
			}

			return rc;
		}

		/// <summary>
		/// The domain is removed by name, and no other domain is marked default in its place.
		/// </summary>
		public bool RemoveMrpDomain( string name, out string Msg )
		{
			bool rc = false;
			Msg = String.Empty;
			List<IMrpDomain> domains = new List<IMrpDomain>( this.MrpDomains );
			if ( !domains.Exists( x => x.Name == name ) )
			{
				Msg = string.Format( "MRP domain with this name {0} no exists.", name );
				return rc;
			}

			IMrpDomain domain = domains.Find( x => x.Name == name );
			if ( domain != null )
			{
				this.mrpDomains.Remove( domain as MrpDomain );
				rc = true;
			}

			return rc;
		}

		public bool SetDefaultMrpDomain( string name, out string Msg )
		{
			bool rc = false;
			Msg = String.Empty;
			List<IMrpDomain> domains = new List<IMrpDomain>( this.MrpDomains );
			if ( !domains.Exists( x => x.Name == name ) )
			{
				Msg = string.Format( "MRP domain with this name {0} no exists.", name );
				return rc;
			}

			IMrpDomain domain = domains.Find( x => x.Name == name );
			if ( domain != null )
			{
				// Every copied entry is cleared before the match is set, so after the call only
				// the named domain has IsDefault set.
				domains.ForEach( x => x.IsDefault = false );
				domain.IsDefault = true;
				rc = true;
			}

			return rc;
		}

		private ITopologyEditor editor;
		private ObservableCollection<MrpDomain> mrpDomains;
		private PNTopologyChangeListener pnTopologyChangeListener;

		#endregion

		#region Layout Functions

		#region Constants

		/// <summary>
		/// These fixed layout sizes are exposed only through read-only properties.
		/// </summary>
		private const double minWidthOfView = 2000;
		public double MinWidthOfView
		{
			get { return minWidthOfView; }
		}

		private const double minHeightOfView = 1000;
		public double MinHeightOfView
		{
			get { return minHeightOfView; }
		}

		private const int minContainerCount = 5;
		public int MinContainerCount
		{
			get { return minContainerCount; }
		}

		private const double minWidthElement = 150;
		public double MinWidthElement
		{
			get { return minWidthElement; }
		}

		private const double heightContainer = 170;
		public double HeightContainer
		{
			get { return heightContainer; }
		}

		private const double addedWidth = 790;
		public double AddedWidth
		{
			get { return addedWidth; }
		}

		private const double addedHeight = 40;
		public double AddedHeight
		{
			get { return addedHeight; }
		}

		private const int addedContainerCount = 5;
		public int AddedContainerCount
		{
			get { return addedContainerCount; }
		}

		#endregion

		#endregion

		#region ITopologyPlugin Members

		public string GetParameters ()
		{
			string output = string.Empty;
			// The collection is copied to an array because PNPluginParameters holds its domains as
			// an array for XmlSerializer.
			MrpDomain [] i_mrpDomainDescriptions = (new List<MrpDomain> (this.mrpDomains)).ToArray();
			PNPluginParameters i_pnPluginParameters = new PNPluginParameters( i_mrpDomainDescriptions );

			//serialize
			XmlSerializer i_serializer = new XmlSerializer( typeof( PNPluginParameters ) );
			StringWriter i_textWriter = new StringWriter();
			i_serializer.Serialize( i_textWriter, i_pnPluginParameters );
			output = i_textWriter.ToString();

			return output;
		}
		public void SetParameters(string data)
		{
			// Null or empty input returns early and leaves the current domains as they are.
			if (data == null || data == string.Empty)
			{
				return;
			}
			// Any exception, such as malformed XML, is swallowed. The domains stay unchanged
			// because the assignment runs only after deserialization succeeds.
			try
			{
				StringReader txtreader = new StringReader(data);
				XmlReaderSettings settings = new XmlReaderSettings();
				// DTDs are rejected and no resolver is set, so the reader fetches no external
				// resources.
				settings.DtdProcessing = DtdProcessing.Prohibit;
				settings.XmlResolver = null;
				XmlReader xmlreader = XmlReader.Create(txtreader, settings);
				XmlSerializer serializerobject = new XmlSerializer(typeof(PNPluginParameters));
				Object obj = serializerobject.Deserialize(xmlreader);

				PNPluginParameters pnpluginparameters = obj as PNPluginParameters;

				if (pnpluginparameters != null)
				{
					if (pnpluginparameters.MrpDomains != null)
					{

						// The whole collection is replaced, and the IsDefault flags come from the
						// XML. No device synchronization runs here.
						this.mrpDomains = new ObservableCollection<MrpDomain>
							(pnpluginparameters.MrpDomains);
					}
				}

			}
			catch (Exception)
			{
			}
		}
		#endregion

		#region Private Functions

		/// <summary>
		/// Every editor device that implements IPNDevice gets the current sync domain name; other
		/// devices are skipped.
		/// </summary>
		private void SynchronizeSyncDomainName()
		{
			foreach ( ITopologyDevice device in this.editor.Devices )
			{
				IPNDevice pnDevice = device as IPNDevice;
				if ( pnDevice != null )
				{
					pnDevice.SyncDomainName = this.SyncDomainName;
				}
			}
		}

		private void SynchronizeMrpDomainName()
		{
			foreach ( ITopologyDevice device in this.editor.Devices )
			{
				IPNDevice pndevice = device as IPNDevice;
				// Only devices with a nonzero MRP role mask take part in MRP domains.
				if ( pndevice != null && pndevice.SupportedMrpRolesMask != 0 )
				{
					// Change events are turned on for each device update, then the editor's
					// earlier setting is put back.
					bool disableChangeEvent = this.editor.DisableChangeEvent;
					this.editor.DisableChangeEvent = false;
					// A device whose domain was removed with no default left to fall back on keeps
					// its name.
					IMrpDomain domain = new List<IMrpDomain>( this.MrpDomains ).Find(
												x => x.ID == pndevice.MrpDomainID );
					if ( domain != null )
					{
						pndevice.MrpDomainName = domain.Name;
					}
					this.editor.DisableChangeEvent = disableChangeEvent;
				}
			}
		}

		#endregion
	}


	/// <summary>
	/// XmlSerializer needs the public parameterless constructor and the settable MrpDomains
	/// property to read and write this type.
	/// </summary>
	public class PNPluginParameters
	{
		public MrpDomain[] MrpDomains { get; set; }


		public PNPluginParameters () { }

		public PNPluginParameters ( MrpDomain[] mrpDomains )
		{
			this.MrpDomains = mrpDomains;
		}
	}


}
