using Zaldato.TopologyEditor.Common;
using Zaldato.TopologyEditor.Interface;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface;
using System;
using System.ComponentModel.Composition;


namespace Zaldato.TopologyEditor.Profile.ProfinetIRT
{
    /// <summary>
    /// Each import gets its own instance, so every port holds its own settings and connection
    /// state.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export("PNPort", typeof(ITopologyDevicePort))]
    public class PNPort : DataAnnotationsViewModel, ITopologyDevicePort, IPNPort
    {
        #region Private-Members

        /// <summary>
        /// Caches the last wrapped connection; the getter rebuilds it on every read, so this field
        /// never stays stale past one get.
        /// </summary>
        object connconv;
        string connectedTo = string.Empty;
        string description;
        bool disablePort;
        bool disablePortSupported;
        ITopologyEditor editor;
        ITopologyFactory factory;
        string id;
        EnumMediaTypes mediaType;
        string message;
        bool mrpSupported;
        bool mrpDefaultPort;
        bool mrpPortInRing;
        string name;
        bool portMonitoring;
        /// <summary>
        /// Starts true while the other support flags start false, so monitoring is offered unless a
        /// caller turns it off.
        /// </summary>
        bool portMonitoringSupported = true;
        TypeOfState state;
        string stateMessage;
        ITopologyEditorInvoke topologyEditorInvoke;
        string type;
        #endregion
        #region Public-Members
        /// <summary>
        /// MEF supplies all three dependencies; the setters that notify the host reach the editor
        /// and invoke service through these fields.
        /// </summary>
        [ImportingConstructor]
        public PNPort(ITopologyEditor editor, ITopologyFactory factory, ITopologyEditorInvoke topologyEditorInvoke) 
        {
            this.editor = editor;
            this.factory = factory;
            this.topologyEditorInvoke = topologyEditorInvoke;
        }

        /// <summary>
        /// Setters of user-editable settings first raise the local change, then ask the host
        /// through InvokePropertyChanged; the host's answer and message are not used, so the local
        /// value stays even if the host denies it.
        /// </summary>
        public bool DisablePort 
        {
            get { return disablePort; }
            set
            {
                if (disablePort != value)
                {
                    disablePort = value;
                    RaisePropertyChanged("DisablePort");
                    InvokePropertyChanged("DisablePort", disablePort.ToString(), out message);
                }
            }
        }

        /// <summary>
        /// Capability flags like this one only notify bindings and are never reported to the host.
        /// </summary>
        public bool DisablePortSupported 
        {
            get { return disablePortSupported; }
            set
            {
                if (disablePortSupported != value)
                {
                    disablePortSupported = value;
                    RaisePropertyChanged("DisablePortSupported");
                }
            }
        }

        public EnumMediaTypes MediaType
        {
            get { return mediaType; }
            set
            {
                if (mediaType != value)
                {
                    mediaType = value;
                    RaisePropertyChanged("MediaType");
                    InvokePropertyChanged("MediaType", mediaType.ToString(), out message);
                }
            }
        }



        public bool MrpDefaultPort
        {
            get { return mrpDefaultPort; }
            set
            {
                if (mrpDefaultPort != value)
                {
                    mrpDefaultPort = value;
                    RaisePropertyChanged("MrpDefaultPort");
                    InvokePropertyChanged("MrpDefaultPort", mrpDefaultPort.ToString(), out message);
                }
            }

        }

        public bool MrpPortInRing
        {
            get { return mrpPortInRing; }
            set
            {
                if (mrpPortInRing != value)
                {
                    mrpPortInRing = value;
                    RaisePropertyChanged("MrpPortInRing");
                    InvokePropertyChanged("MrpPortInRing", mrpPortInRing.ToString(), out message);
                }
            }
        }

        public bool MrpSupported
        {
            get { return mrpSupported; }
            set 
            {
                if (mrpSupported != value)
                {
                    mrpSupported = value;
                    RaisePropertyChanged("MrpSupported");
                }
            }
        }



        public bool PortMonitoring 
        {
            get { return portMonitoring; }
            set 
            {
                if (portMonitoring != value)
                {
                    portMonitoring = value;
                    RaisePropertyChanged("PortMonitoring");
                    InvokePropertyChanged("PortMonitoring", portMonitoring.ToString(), out message);
                }
            }      
        }

        public bool PortMonitoringSupported
        {
            get { return portMonitoringSupported; }
            set 
            {
                if (portMonitoringSupported != value)
                {
                    portMonitoringSupported = value;
                    RaisePropertyChanged("PortMonitoringSupported");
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
        /// <summary>
        /// The ID keys every lookup in the editor and every connection match, so it must be set
        /// before any notifying setter runs, or InvokePropertyChanged throws.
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
        /// State, StateMessage and Type are display values and are not reported to the host.
        /// </summary>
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
        #endregion


        /// <summary>
        /// Returns true if the device that is the owner of this port supports MRP
        /// </summary>
        public bool MrpSupportedInDevice 
        {
            // A device with an all-zero role mask, or a port whose device the editor cannot find,
            // counts as not supporting MRP.
            get 
            {
                bool supportsMrp = false;
                IPNDevice dev = editor.GetDeviceForPortID(ID) as IPNDevice;
                if (dev != null)
                {
                    supportsMrp = dev.SupportedMrpRolesMask != 0;
                }

                return supportsMrp;
            }
        
        }
        
        

        /// <summary>
        /// Returns the structured name of the element that is connected by this port
        /// </summary>
        public string ConnectionConnectedTo 
        {
            // The getter rebuilds the value from the editor's connections on every read, so a
            // value set through the setter lasts only until the next get.
            get
            {
                connectedTo = GetConnectedTo();
                return connectedTo;
            }
            set
            {
                if (connectedTo != value)
                {
                    connectedTo = value;
                    RaisePropertyChanged("ConnectionConnectedTo");
                }   
            }    
        }
        
        

        /// <summary>
        /// Returns an wrapped instance of the connection object that is wrapped with TypeWrapper to create a custom property view in the property editor
        /// </summary>
        public object ConnectionWrapped 
        {
            // Rebuilds the wrapper on each read so the property grid sees the current connection;
            // with no connection this returns null.
            get 
            {
                connconv = GetWrappedConnection();
                return connconv;
            }
            set 
            {
                if (connconv != value)
                {
                    connconv = value;
                    RaisePropertyChanged("ConnectionWrapped");
                }   
            }   
        }

        
        
        /// <summary>
        /// Invokes an update of the connection related parameters (ConnectionConnectedTo and ConnectionWrapped) 
        /// </summary>
        public void ReloadPortConnection() 
        {
            // Assigning through the setters raises change events only when the value differs,
            // which makes bound views refresh after a link is added or removed.
            ConnectionWrapped = this.GetWrappedConnection();
            ConnectionConnectedTo = this.GetConnectedTo();
        }

        
        
        /// <summary>
        /// Ends a connection by setting this port as its destination.
        /// </summary>
        /// <param name="connection">The connection to end</param>
        public void EndConnection(ITopologyConnection connection)
        {
            // Only sets the destination; adding the connection to the topology is left to the
            // caller.
            connection.DestinationPortID = this.ID;
        }

        

        /// <summary>
        /// Marks a new value for a property in the topology that can be fetched by the invoke call of the topologyEditorInvoke.ChangedPortParameter implementation
        /// </summary>
        /// <param name="propertyName">The name of the property</param>
        /// <param name="value">The value of the property</param>
        /// <param name="message">An optional message</param>
        /// <returns>Boolean if the value was successfully set</returns>
        public bool InvokePropertyChanged(string propertyName, object value, out string message)
        {
            // Null ID, property name or missing services are reported as ArgumentNullException
            // with no parameter name.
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
                ITopologyDevice device = editor.GetDeviceForPortID(this.ID);
                // A port not yet attached to a device, or whose device has no ID, is not reported
                // and returns false.
                if (device != null && device.ID != null)
                {
                    return this.topologyEditorInvoke.ChangedPortParameter(this.ID, device.ID, propertyName, value, out message);
                }
            }
            return false;
        }

        

        /// <summary>
        /// Starts a connection with this port. A temporary connection is created by calling factory.CreateConnection
        /// </summary>
        /// <returns>The newly created instance of a connection that have already the SourcePortID set to this port</returns>
        public ITopologyConnection BeginConnection()
        {
            // The connection gets a new GUID as its ID, and the factory resolves its type by the
            // export name "PNConnection".
            ITopologyConnection connection = this.factory.CreateConnection("PNConnection", Guid.NewGuid().ToString());
            connection.SourcePortID = this.ID;
            return connection;
        }


        
        /// <summary>
        /// Checks whether a connection can be started at this port
        /// </summary>
        /// <returns>True if it is currently allowed to connect with this port otherwise false</returns>
        public bool CanBeginConnection()
        {
            // A port takes part in at most one connection, either end counting; a missing editor
            // or connection list blocks starting one.
            if (this.editor != null && this.editor.Connections != null)
            {
                return
                    !new System.Collections.Generic.List<ITopologyConnection>(this.editor.Connections).Exists(
                        (c => c.SourcePortID == ID || c.DestinationPortID == ID));
            }
            return false;
        }

        

        /// <summary>
        /// Cancels the connection. This method is called everytime if the EndConnection method is not called successfully as well.
        /// </summary>
        /// <param name="connection">The connection to cancel</param>
        public void CancelConnection(ITopologyConnection connection)
        {
            
        }

        

        /// <summary>
        /// Can be called if an new connection is currently on the way to create. SourcePortID is already set by calling BeginConnection.
        /// </summary>
        /// <param name="connection">The connection to end</param>
        /// <returns>True if a connection to THIS port from the SourcePort is allowed.</returns>
        public bool CanEndConnection(ITopologyConnection connection)
        {
            // The host decides whether the link is allowed, given both device IDs and port IDs.
            if (connection != null && connection.SourcePortID != null
                && this.topologyEditorInvoke != null && this.editor != null)
            {
                // Throws NullReferenceException if either port has no owning device in the editor.
                return this.topologyEditorInvoke.CanCreateConnection(editor.GetDeviceForPortID(connection.SourcePortID).ID,
                    connection.SourcePortID, this.editor.GetDeviceForPortID(this.ID).ID, this.ID);
            }
            return false;
        }



        /// <summary>
        /// Return the name formated of the connected element in the following format 
        /// (NameOfDevice)-(NameOfPort)
        /// </summary>
        /// <returns>The name of the element that is connected to/by this port</returns>
        private string GetConnectedTo()
        {
            string ret = string.Empty;
            ITopologyConnection conn = this.GetConnection();
            if (conn != null && this.editor != null)
            {
                // The other end is whichever side is not this port, so the result is the same
                // whichever port began the link.
                string otpID = (conn.SourcePortID == this.ID) ? conn.DestinationPortID : conn.SourcePortID;
                ITopologyDevicePort otp = this.editor.GetPort(otpID);
                ITopologyDevice dev = this.editor.GetDeviceForPortID(otpID);

                if (dev != null && otp != null)
                {
                    // Example: device "D1" with port "P2" gives "D1-P2"; if either end cannot be
                    // resolved the result is empty.
                    ret = ret + dev.Name + "-" + otp.Name;
                }
            }
            return ret;
        }



        /// <summary>
        /// Gets the connected of this port or null
        /// </summary>
        /// <returns>The connection object for this port or null</returns>
        private ITopologyConnection GetConnection() 
        {
            ITopologyConnection conn = null;
            if (this.editor != null && this.editor.Connections != null)
            {
                // Find returns the first match; the rule in CanBeginConnection keeps that to one
                // connection per port.
                conn = new System.Collections.Generic.List<ITopologyConnection>(this.editor.Connections).Find(
                    (c => c.SourcePortID == ID || c.DestinationPortID == ID));
            }
            return conn;
        }
        
        
      

        /// <summary>
        /// Returns the wrapped connection using the TypeToCustomTypeConverter class
        /// </summary>
        /// <returns>The wrapped connection or null</returns>
        private object GetWrappedConnection() 
        {
            object wrap = null;
            ITopologyConnection conn = this.GetConnection();
            if (conn != null)
            {
                Zaldato.TopologyEditor.Profile.ProfinetIRT.Converters.TypeToCustomTypeConverter conv = 
                    new Zaldato.TopologyEditor.Profile.ProfinetIRT.Converters.TypeToCustomTypeConverter();
                // Passes no target type; the converter alone picks the wrapper type.
                wrap = conv.ConvertTo(conn, null);
            }
            return wrap;        
        }

    }
}
