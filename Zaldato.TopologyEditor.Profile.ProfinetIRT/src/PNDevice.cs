using Zaldato.TopologyEditor.Common;
using Zaldato.TopologyEditor.Interface;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Converters;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;


namespace Zaldato.TopologyEditor.Profile.ProfinetIRT
{
    /// <summary>
    /// A PROFINET device with its ports. Each import gets its own instance. User edits of the
    /// device settings are reported to the host, as PNPort does for its settings.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export("PNDevice", typeof(ITopologyDevice))]
    public class PNDevice : DataAnnotationsViewModel, ITopologyDevice, IPNDevice
    {
        #region Private-Members

        EnumIrtSyncRoleTypes activeIrtSyncRole;
        EnumMrpRoleTypes activeMrpRole;
        string description;
        ITopologyEditor editor;
        string graphicPath;
        string id;
        string ipAddress;
        bool irtSupported;
        string message;
        string mrpDomainID;
        string mrpDomainName;
        string name;
        string nameOfStation;
        IList<ITopologyDevicePort> ports = new ObservableCollection<ITopologyDevicePort>();
        TypeOfState state;
        string stateMessage;
        ushort supportedIrtSyncRulesMask;
        ushort supportedMrpRolesMask;
        string syncDomainName;
        ITopologyEditorInvoke topologyEditorInvoke;
        string type;
        #endregion
        #region Public-Members

        [ImportingConstructor]
        public PNDevice(ITopologyEditor editor, ITopologyEditorInvoke topologyEditorInvoke)
        {
            this.editor = editor;
            this.topologyEditorInvoke = topologyEditorInvoke;
        }

        /// <summary>
        /// The ID keys every lookup in the editor; it must be set before any reporting setter runs.
        /// </summary>
        public string ID
        {
            get { return id; }
            set
            {
                if (id != value)
                {
                    id = value;
                    RaisePropertyChanged("ID");
                }
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    RaisePropertyChanged("Name");
                    InvokePropertyChanged("Name", name, out message);
                }
            }
        }

        /// <summary>
        /// Type, GraphicPath, State and StateMessage are display values and are not reported to the host.
        /// </summary>
        public string Type
        {
            get { return type; }
            set
            {
                if (type != value)
                {
                    type = value;
                    RaisePropertyChanged("Type");
                }
            }
        }

        public string Description
        {
            get { return description; }
            set
            {
                if (description != value)
                {
                    description = value;
                    RaisePropertyChanged("Description");
                    InvokePropertyChanged("Description", description, out message);
                }
            }
        }

        public string GraphicPath
        {
            get { return graphicPath; }
            set
            {
                if (graphicPath != value)
                {
                    graphicPath = value;
                    RaisePropertyChanged("GraphicPath");
                }
            }
        }

        public TypeOfState State
        {
            get { return state; }
            set
            {
                if (state != value)
                {
                    state = value;
                    RaisePropertyChanged("State");
                }
            }
        }

        public string StateMessage
        {
            get { return stateMessage; }
            set
            {
                if (stateMessage != value)
                {
                    stateMessage = value;
                    RaisePropertyChanged("StateMessage");
                }
            }
        }

        public string NameOfStation
        {
            get { return nameOfStation; }
            set
            {
                if (nameOfStation != value)
                {
                    nameOfStation = value;
                    RaisePropertyChanged("NameOfStation");
                    InvokePropertyChanged("NameOfStation", nameOfStation, out message);
                }
            }
        }

        public string IpAddress
        {
            get { return ipAddress; }
            set
            {
                if (ipAddress != value)
                {
                    ipAddress = value;
                    RaisePropertyChanged("IpAddress");
                    InvokePropertyChanged("IpAddress", ipAddress, out message);
                }
            }
        }

        /// <summary>
        /// Capabilities like this one and the two role masks only notify bindings and are never
        /// reported to the host.
        /// </summary>
        public bool IrtSupported
        {
            get { return irtSupported; }
            set
            {
                if (irtSupported != value)
                {
                    irtSupported = value;
                    RaisePropertyChanged("IrtSupported");
                }
            }
        }

        public ushort SupportedIrtSyncRulesMask
        {
            get { return supportedIrtSyncRulesMask; }
            set
            {
                if (supportedIrtSyncRulesMask != value)
                {
                    supportedIrtSyncRulesMask = value;
                    RaisePropertyChanged("SupportedIrtSyncRulesMask");
                }
            }
        }

        /// <summary>
        /// Roles are reported by their names, which the host parses.
        /// </summary>
        public EnumIrtSyncRoleTypes ActiveIrtSyncRole
        {
            get { return activeIrtSyncRole; }
            set
            {
                if (activeIrtSyncRole != value)
                {
                    activeIrtSyncRole = value;
                    RaisePropertyChanged("ActiveIrtSyncRole");
                    InvokePropertyChanged("ActiveIrtSyncRole", activeIrtSyncRole.ToString(), out message);
                }
            }
        }

        public string SyncDomainName
        {
            get { return syncDomainName; }
            set
            {
                if (syncDomainName != value)
                {
                    syncDomainName = value;
                    RaisePropertyChanged("SyncDomainName");
                    InvokePropertyChanged("SyncDomainName", syncDomainName, out message);
                }
            }
        }

        public ushort SupportedMrpRolesMask
        {
            get { return supportedMrpRolesMask; }
            set
            {
                if (supportedMrpRolesMask != value)
                {
                    supportedMrpRolesMask = value;
                    RaisePropertyChanged("SupportedMrpRolesMask");
                }
            }
        }

        public EnumMrpRoleTypes ActiveMrpRole
        {
            get { return activeMrpRole; }
            set
            {
                if (activeMrpRole != value)
                {
                    activeMrpRole = value;
                    RaisePropertyChanged("ActiveMrpRole");
                    InvokePropertyChanged("ActiveMrpRole", activeMrpRole.ToString(), out message);
                }
            }
        }

        /// <summary>
        /// A new name also takes the device into the MRP domain of that name (see MrpDomainID).
        /// </summary>
        public string MrpDomainName
        {
            get { return mrpDomainName; }
            set
            {
                if (mrpDomainName != value)
                {
                    mrpDomainName = value;
                    mrpDomainID = FindMrpDomainID();
                    RaisePropertyChanged("MrpDomainName");
                    InvokePropertyChanged("MrpDomainName", mrpDomainName, out message);
                }
            }
        }

        /// <summary>
        /// The ID of the device's MRP domain, kept when the domain is renamed. Once the domain is
        /// gone, for example after the plugin's domains were restored, it is found again by name.
        /// </summary>
        public string MrpDomainID
        {
            get
            {
                if (!new List<IMrpDomain>(MrpDomains).Exists(x => x.ID == mrpDomainID))
                {
                    mrpDomainID = FindMrpDomainID();
                }
                return mrpDomainID;
            }
        }

        /// <summary>
        /// The MRP domains of the editor's PN plugin, from which the device's domain is chosen
        /// </summary>
        public IEnumerable<IMrpDomain> MrpDomains
        {
            get
            {
                PNPlugin plugin = editor.TopologyPlugin as PNPlugin;
                return plugin != null ? plugin.MrpDomains : new IMrpDomain[0];
            }
        }

        /// <summary>
        /// The list is never null and reports added and removed ports.
        /// </summary>
        public IList<ITopologyDevicePort> Ports
        {
            get { return ports; }
            set
            {
                if (ports != value)
                {
                    ports = value;
                    RaisePropertyChanged("Ports");
                }
            }
        }

        /// <summary>
        /// The ports for the property grid: an object with one read-only row a port, whose value
        /// is the port wrapped by the TypeToCustomTypeConverter class
        /// </summary>
        public object PortCollection
        {
            get { return new PortCollectionDescriptor(ports); }
        }
        #endregion

        /// <summary>
        /// The MRP domain named like the device's MrpDomainName, else the default domain.
        /// </summary>
        private string FindMrpDomainID()
        {
            List<IMrpDomain> domains = new List<IMrpDomain>(MrpDomains);
            IMrpDomain domain = domains.Find(x => x.Name == mrpDomainName) ?? domains.Find(x => x.IsDefault);
            return domain != null ? domain.ID : null;
        }

        /// <summary>
        /// Reports a new value of a property to the host through topologyEditorInvoke.ChangedDeviceParameter
        /// </summary>
        /// <param name="propertyName">The name of the property</param>
        /// <param name="value">The value of the property</param>
        /// <param name="message">The host's message</param>
        /// <returns>True if the host accepted the value</returns>
        public bool InvokePropertyChanged(string propertyName, object value, out string message)
        {
            message = null;
            if (this.ID == null || propertyName == null
                || this.topologyEditorInvoke == null || this.editor == null)
            {
                throw new ArgumentNullException();
            }

            // While the editor suppresses change events, nothing reaches the host and the change
            // is reported as not approved.
            if (!editor.DisableChangeEvent)
            {
                return this.topologyEditorInvoke.ChangedDeviceParameter(this.ID, propertyName, value, out message);
            }
            return false;
        }

        /// <summary>
        /// Shows the ports as its properties, one a port, named by the port's ID.
        /// </summary>
        private class PortCollectionDescriptor : CustomTypeDescriptor
        {
            private IList<ITopologyDevicePort> ports;

            public PortCollectionDescriptor(IList<ITopologyDevicePort> ports)
            {
                this.ports = ports;
            }

            public override PropertyDescriptorCollection GetProperties()
            {
                return new PropertyDescriptorCollection(
                    ports.Select(p => (PropertyDescriptor)new PortPropertyDescriptor(p)).ToArray());
            }

            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                return GetProperties();
            }

            public override object GetPropertyOwner(PropertyDescriptor pd)
            {
                return this;
            }
        }

        /// <summary>
        /// A read-only row of a port, expandable to the port's own rows.
        /// </summary>
        private class PortPropertyDescriptor : PropertyDescriptor
        {
            private ITopologyDevicePort port;

            public PortPropertyDescriptor(ITopologyDevicePort port)
                : base(port.ID, new Attribute[] { new ExpandableObjectAttribute(),
                    new EditorAttribute(typeof(EmptyTextBlockEditor), typeof(EmptyTextBlockEditor)) })
            {
                this.port = port;
            }

            public override string DisplayName
            {
                get { return port.Name; }
            }

            public override bool IsReadOnly
            {
                get { return true; }
            }

            public override Type ComponentType
            {
                get { return typeof(PortCollectionDescriptor); }
            }

            public override Type PropertyType
            {
                get { return typeof(object); }
            }

            public override object GetValue(object component)
            {
                return new TypeToCustomTypeConverter().ConvertTo(port, null);
            }

            public override void SetValue(object component, object value)
            {
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override void ResetValue(object component)
            {
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }
        }
    }
}
