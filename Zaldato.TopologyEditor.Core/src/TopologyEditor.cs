/*
 * Keeps an in-memory topology of devices, their ports and the connections between ports, and
 * builds such objects from MEF exports found in a Profiles folder next to the executing assembly.
 * The constructor builds the container, publishes itself and the invoke object into it, then asks
 * it for a plugin named after the profile. Add methods reject duplicate IDs, and AddConnection
 * also requires both ports to belong to a stored device. Removing a device or port first removes
 * the connections attached to the affected ports.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Collections.ObjectModel;
using System.Linq;

using Zaldato.TopologyEditor.Interface;
using System.Reflection;
using System.IO;

namespace Zaldato.TopologyEditor.Core
{
    [Export(typeof(ITopologyEditor))]
    [Export(typeof(ITopologyFactory))]
    public class TopologyEditor : ITopologyEditor, ITopologyFactory
    {
        /// <summary>
        /// The backing lists are ObservableCollections exposed only as IEnumerable; this class
        /// changes them only through its Add and Remove methods.
        /// </summary>
        private ObservableCollection<ITopologyDevice> devices;
        private ObservableCollection<ITopologyConnection> connections;
        private CompositionContainer compositionContainer;
        private ITopologyEditorInvoke topologyEditorInvoke;
        private ITopologyPlugin topologyPlugin;
        private string lastDroppedDeviceID;
        private E_ONLINE_STATUS status;
        private bool disableChangeEvent;
        /// <summary>
        /// AllowUpdate starts as true, while DisableChangeEvent starts as false.
        /// </summary>
        private bool allowUpdate = true;

        public TopologyEditor(string profileName, ITopologyEditorInvoke topologyEditorInvoke)
        {
            this.topologyEditorInvoke = topologyEditorInvoke;
            devices = new ObservableCollection<ITopologyDevice>();
            connections = new ObservableCollection<ITopologyConnection>();

            compositionContainer = new CompositionContainer();
            // Profile parts are discovered from assemblies in the Profiles subfolder of the folder
            // that holds this assembly.
            string profileFolderLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            profileFolderLocation = Path.Combine(profileFolderLocation, @"Profiles");
            DirectoryCatalog directoryCatalog = new DirectoryCatalog(profileFolderLocation);
            compositionContainer = new CompositionContainer(directoryCatalog);
            // Publishing this instance under both interfaces, and the invoke object under its
            // declared type, lets profile parts import them; this is done before CreatePlugin so a
            // plugin importing them can be composed.
            AttributedModelServices.ComposeExportedValue<ITopologyEditor>(compositionContainer, this);
            AttributedModelServices.ComposeExportedValue<ITopologyFactory>(compositionContainer, this);
            AttributedModelServices.ComposeExportedValue(compositionContainer, this.topologyEditorInvoke);

            // The contract name is the profile name plus "Plugin", so "Demo" gives "DemoPlugin".
            // topologyPlugin stays null when no such export exists, and more than one matching
            // export makes the call throw.
            topologyPlugin = CreatePlugin(profileName + "Plugin");
        }
        #region "ITopologyEditor Implementation"
        /// <summary>
        /// Status and the three properties below only store what is set; nothing in this class
        /// reads them.
        /// </summary>
        public E_ONLINE_STATUS Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
            }
        }

        public bool DisableChangeEvent
        {
            get
            {
                return disableChangeEvent;
            }
            set
            {
                disableChangeEvent = value;
            }
        }

        public bool AllowUpdate
        {
            get
            {
                return allowUpdate;
            }
            set
            {
                allowUpdate = value;
            }
        }

        public string LastDroppedDeviceID
        {
            get
            {
                return lastDroppedDeviceID;
            }
            set
            {
                lastDroppedDeviceID = value;
            }
        }

        public IEnumerable<ITopologyDevice> Devices
        {
            get
            {
                return devices;
            }
        }

        public IEnumerable<ITopologyConnection> Connections
        {
            get
            {
                return connections;
            }
        }

        public ITopologyPlugin TopologyPlugin
        {
            get
            {
                return topologyPlugin;
            }
        }

        public bool AddDevice(ITopologyDevice device)
        {
            if(null == device)
                throw new ArgumentNullException();

            // Uniqueness is checked by ID string, not by object. A different object with an
            // existing ID is refused with an exception, while a device with a free ID is added and
            // true is returned.
            ITopologyDevice existingDevice = GetDevice(device.ID);
            if(null != existingDevice)
                throw new ApplicationException("Device is already exist in this topology");

            devices.Add(device);
            return true;
        }

        public void RemoveDevice(ITopologyDevice device)
        {
            if (null == device)
                throw new ArgumentNullException();

            if (devices.Contains(device))
            {
                // Collects every connection whose source or destination matches any of the
                // device's port IDs. ToArray takes a snapshot, so RemoveConnection can change the
                // collection without breaking the enumeration.
                ITopologyConnection[] foundConnections = Connections.Where(c => device.Ports.Any(p => p.ID == c.SourcePortID || p.ID == c.DestinationPortID)).ToArray(); 
            
                foreach (ITopologyConnection c in foundConnections)
                {
                    RemoveConnection(c);
                }
                
                devices.Remove(device);            
            }
            else
                throw new ApplicationException("Device does not exist in this topology");                
        }

        /// <summary>
        /// Unlike the object overload, an unknown ID is silently ignored.
        /// </summary>
        public void RemoveDevice(string deviceID)
        {
            ITopologyDevice device = GetDevice(deviceID);
            if (null != device)
            {
                RemoveDevice(device);
            }
        }

        public ITopologyDevice GetDevice(string deviceID)
        {
            // Returns the first device with this ID, or null when none matches.
            return Devices.FirstOrDefault(d => d.ID == deviceID);
        }

        public bool AddConnection(ITopologyConnection connection)
        {
            if (null == connection)
                throw new ArgumentNullException();

            // The checks run in order: duplicate connection ID, then source port, then destination
            // port. Each port may sit on any stored device, and nothing stops both IDs from naming
            // the same port.
            ITopologyConnection existingConnection = GetConnection(connection.ID);
            if (null != existingConnection)
                throw new ApplicationException("Connection is already exist in this topology");

            ITopologyDevicePort sourcePort = GetPort(connection.SourcePortID);
            if(null == sourcePort)
                throw new ApplicationException("Source port for connection does not exist in this topology");

            ITopologyDevicePort destPort = GetPort(connection.DestinationPortID);
            if(null == destPort)
                throw new ApplicationException("Destination port for connection does not exist in this topology");

            connections.Add(connection);
            return true;
        }

        public void RemoveConnection(ITopologyConnection connection)
        {
            if (null == connection)
                throw new ArgumentNullException();

            // A connection that is not in the list is ignored rather than reported.
            if (connections.Contains(connection))
            {
                connections.Remove(connection);
            }
        }

        public void RemoveConnection(string connectionID)
        {
            // Searches the backing list directly; an unknown ID does nothing.
            ITopologyConnection connection = connections.FirstOrDefault(d => d.ID == connectionID);
            if (null != connection)
            {
                RemoveConnection(connection);
            }
        }

        public ITopologyConnection GetConnection(string connectionID)
        {
            return Connections.FirstOrDefault(c => c.ID == connectionID);
        }

        public bool AddPort(ITopologyDevicePort port, string deviceID)
        {
            if(null == port)
                throw new ArgumentNullException();

            // Port IDs must be unique across the whole topology, not just within one device: if
            // device A has port "P1", adding "P1" to device B throws. This check runs before the
            // device lookup, so a duplicate port is reported even when deviceID is unknown.
            ITopologyDevice existingDevice = Devices.FirstOrDefault((d) =>
                {
                    return d.Ports.Any(p => p.ID == port.ID);
                });

            if (null != existingDevice)
            {
                throw new ApplicationException("Port is already exist in this topology");
            }

            ITopologyDevice parentDevice = GetDevice(deviceID);
            if (null != parentDevice)
            {
                parentDevice.Ports.Add(port);
            }
            else
                throw new ApplicationException("Device does not exist in this topology");

            return true;
        }

        public void RemovePort(ITopologyDevicePort port)
        {
            if (null == port)
                throw new ArgumentNullException();

            ITopologyDevice device = Devices.FirstOrDefault((d) =>
                {
                    // Finds the owner by object reference, so a different port object with the
                    // same ID does not match and leads to the exception below.
                    return d.Ports.Any(p => p == port);
                });

            if (null != device)
            {
                // Keeps the connections whose source or destination ID equals this port's ID; the
                // snapshot lets them be removed before the port itself.
                ITopologyConnection[] foundConnections = Connections.Where(c => 
                    device.Ports.Any(p => p == port && (p.ID == c.SourcePortID || p.ID == c.DestinationPortID))).ToArray(); 
            
                foreach (ITopologyConnection c in foundConnections)
                {
                    RemoveConnection(c);
                }
                               
                device.Ports.Remove(port);
            }
            else
                throw new ApplicationException("Device does not exist in this topology for this port");
            
        }

        public void RemovePort(string portID)
        {
            // Resolves the ID to a port object first; an unknown ID does nothing.
            ITopologyDevicePort port = GetPort(portID);
            if (null != port)
            {
                RemovePort(port);
            }
        }

        public ITopologyDevicePort GetPort(string portID)
        {
            ITopologyDevicePort port = null;
            // Devices with null Ports are skipped. The first device that owns the ID is searched
            // again to return the matching port, or null if there is none.
            ITopologyDevice device = Devices.Where(d => d.Ports != null)
                .FirstOrDefault((d) => { return d.Ports.Any(p => p.ID == portID); });
            if (null != device)
            {
                port = device.Ports.FirstOrDefault(p => p.ID == portID);
            }
            return port;
        }

        /// <summary>
        /// Same search as GetPort, but it returns the owning device instead of the port.
        /// </summary>
        public ITopologyDevice GetDeviceForPortID(string portID)
        {
            return Devices.Where(d => d.Ports != null)
                .FirstOrDefault((d) => { return d.Ports.Any(p => p.ID == portID); });
        }

        public ITopologyDevice CreateDevice(string profileName, string id)
        {
            // The profile name is used as the MEF contract name. The new ID is assigned only when
            // an export is found; otherwise null is returned. More than one matching export
            // throws.
            ITopologyDevice device = compositionContainer.GetExportedValueOrDefault <ITopologyDevice>(profileName);
            if(null != device)
                device.ID = id;

            return device;
        }

        public ITopologyDevicePort CreateDevicePort(string profileName, string id)
        {
            // Same contract-name lookup and ID assignment as CreateDevice, for ports.
            ITopologyDevicePort port = compositionContainer.GetExportedValueOrDefault <ITopologyDevicePort>(profileName);
            if (null != port)
                port.ID = id;

            return port;
        }

        public ITopologyConnection CreateConnection(string profileName, string id)
        {
            // Same pattern again, for connections.
            ITopologyConnection connection = compositionContainer.GetExportedValueOrDefault < ITopologyConnection>(profileName);
            if (null != connection)
                connection.ID = id;

            return connection;
        }

        public ITopologyPlugin CreatePlugin(string profileName)
        {
            // Called by the constructor with the profile name plus "Plugin"; returns null when no
            // export matches.
            return compositionContainer.GetExportedValueOrDefault<ITopologyPlugin>(profileName);
        }


        #endregion
    }
}
