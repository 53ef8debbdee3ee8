// Stand-in for the PNIO controller DTM of the FDT frame (the host, which is not part of this project), as the
// topology editor control sees it through IDtmTopologyEditorCtrl: it keeps its devices, their ports and the
// cables in memory, decides what the editor asks to create, remove or change, and calls the editor's connector back
// as a controller does: the whole topology when the connector is set, and each change the controller makes itself
// (a created device or cable, a device or port the frame adds, changes or deletes). It creates devices of the types
// in its catalog, by ProgId; it hands out the help file the frame names; message boxes are shown as the frame shows them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PNIOControllerInterfaceLib;

namespace Host
{
    public class PnioController : IDtmTopologyEditorCtrl
    {
        /// <summary>
        /// The interface id under which a DTM hands this object out (GetCommonData).
        /// </summary>
        public static readonly Guid InterfaceId = typeof(IDtmTopologyEditorCtrl).GUID;

        /// <summary>
        /// The longest cable of each length class in metres; a cable delays its signal by 5 ns a metre.
        /// </summary>
        private static readonly Dictionary<EnumConnectionDelayLength, uint> Metres = new Dictionary<EnumConnectionDelayLength, uint>
        {
            { EnumConnectionDelayLength.eCableLengthSmallerThen25m, 25 },
            { EnumConnectionDelayLength.eCableLengthSmallerThen50m, 50 },
            { EnumConnectionDelayLength.eCableLengthSmallerThen100m, 100 },
        };

        private const uint NanosecondsPerMetre = 5;

        /// <summary>
        /// A PROFINET name of station (and of an MRP domain): labels of lower-case letters, digits and hyphens.
        /// </summary>
        private static readonly Regex StationName = new Regex(@"^[a-z0-9]([a-z0-9-]*[a-z0-9])?(\.[a-z0-9]([a-z0-9-]*[a-z0-9])?)*$");

        private int lastId;
        private IDtmTopologyEditorInvoke connector;

        public PnioController()
        {
            Devices = new List<Device>();
            Cables = new List<Cable>();
            Catalog = new Dictionary<string, Device>();
        }

        public List<Device> Devices { get; private set; }

        public List<Cable> Cables { get; private set; }

        /// <summary>
        /// The device types the controller can create, by ProgId of their DTM; CreateDevice adds a copy.
        /// </summary>
        public Dictionary<string, Device> Catalog { get; private set; }

        /// <summary>
        /// The editor's layout, saved by the editor and handed back when it connects.
        /// </summary>
        public string UiParameters { get; set; }

        /// <summary>
        /// The help file the frame names; GetHelp hands it to the editor.
        /// </summary>
        public string HelpFile { get; set; }

        public class Device
        {
            public Device()
            {
                Ports = new List<Port>();
            }

            public string Id { get; set; }
            public string Name { get; set; }
            public string Type { get; set; }
            public string Description { get; set; }
            public string NameOfStation { get; set; }
            public string IpAddress { get; set; }
            public string GraphicPath { get; set; }
            public bool IrtSupported { get; set; }
            public ushort SupportedIrtSyncRolesMask { get; set; }
            public EnumIrtSyncRoleTypes ActiveIrtSyncRole { get; set; }
            public string SyncDomainName { get; set; }
            public ushort SupportedMrpRolesMask { get; set; }
            public EnumMrpRoleTypes ActiveMrpRole { get; set; }
            public string MrpDomainName { get; set; }
            public List<Port> Ports { get; private set; }

            public Device Copy()
            {
                Device copy = (Device)MemberwiseClone();
                copy.Ports = Ports.Select(p => p.Copy()).ToList();
                return copy;
            }
        }

        public class Port
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public bool MrpSupported { get; set; }
            public bool MrpPortInRing { get; set; }
            public bool MrpDefaultPort { get; set; }
            public EnumMediaTypes MediaType { get; set; }
            public bool DisablePort { get; set; }
            public bool DisablePortSupported { get; set; }
            public bool PortMonitoring { get; set; }

            public Port Copy()
            {
                return (Port)MemberwiseClone();
            }
        }

        public class Cable
        {
            public string Id { get; set; }
            public Device SourceDevice { get; set; }
            public Port SourcePort { get; set; }
            public Device DestinationDevice { get; set; }
            public Port DestinationPort { get; set; }
            public EnumConnectionDelayLength Length { get; set; }
            public uint DelayTime { get; set; }
        }

        #region The frame's changes, mirrored into a connected editor

        /// <summary>
        /// Adds a device and gives it and its ports their ids.
        /// </summary>
        public Device Add(Device device)
        {
            return Add(device, false);
        }

        private Device Add(Device device, bool dropped)
        {
            device.Id = NewId("device");
            device.Ports.ForEach(p => p.Id = NewId("port"));
            Devices.Add(device);
            if (connector != null)
            {
                connector.AddDevice(device.Id, PortIds(device), dropped);
            }
            return device;
        }

        public Port AddPort(Device device, Port port)
        {
            port.Id = NewId("port");
            device.Ports.Add(port);
            if (connector != null)
            {
                connector.AddPort(device.Id, port.Id);
            }
            return port;
        }

        public Cable Connect(Device sourceDevice, Port sourcePort, Device destinationDevice, Port destinationPort)
        {
            Cable cable = new Cable { Id = NewId("cable"), SourceDevice = sourceDevice, SourcePort = sourcePort, DestinationDevice = destinationDevice, DestinationPort = destinationPort };
            Cables.Add(cable);
            if (connector != null)
            {
                connector.AddConnection(cable.Id);
            }
            return cable;
        }

        /// <summary>
        /// Tells a connected editor that the device's data (not its ports) changed.
        /// </summary>
        public void Changed(Device device)
        {
            if (connector != null)
            {
                connector.UpdateDevice(device.Id);
            }
        }

        public void Changed(Device device, Port port)
        {
            if (connector != null)
            {
                connector.UpdatePort(device.Id, port.Id);
            }
        }

        /// <summary>
        /// Deletes the device with its cables.
        /// </summary>
        public void Delete(Device device)
        {
            Remove(device);
            if (connector != null)
            {
                connector.DeleteDevice(device.Id);
            }
        }

        public void Delete(Cable cable)
        {
            Cables.Remove(cable);
            if (connector != null)
            {
                connector.DeleteConnection(cable.Id);
            }
        }

        public void RemovePort(Device device, Port port)
        {
            Cables.RemoveAll(c => c.SourcePort == port || c.DestinationPort == port);
            device.Ports.Remove(port);
            if (connector != null)
            {
                connector.RemovePort(device.Id, port.Id);
            }
        }

        #endregion

        #region IDtmTopologyEditorCtrl

        /// <summary>
        /// Hands the whole topology and the saved layout to the editor that connects.
        /// </summary>
        public void SetTopologyEditorConnector(IDtmTopologyEditorInvoke connector)
        {
            this.connector = connector;
            connector.EventBeforeGUIConnected();
            // The editor places only the devices it creates after the layout, so the layout comes first.
            connector.SetUiParameters(UiParameters);
            Devices.ForEach(d => connector.AddDevice(d.Id, PortIds(d), false));
            Cables.ForEach(c => connector.AddConnection(c.Id));
            connector.EventAfterGUIConnected();
        }

        public void GetDeviceInfo(string deviceId, out string name, out string type, out string description, out string nameOfStation,
            out string ipAddress, out string graphicPath, out bool irtSupported, out ushort supportedIrtSyncRolesMask,
            out EnumIrtSyncRoleTypes activeIrtSyncRole, out string syncDomainName, out ushort supportedMrpRolesMask,
            out EnumMrpRoleTypes activeMrpRole, out string mrpDomainName)
        {
            Device device = FindDevice(deviceId);
            name = device.Name;
            type = device.Type;
            description = device.Description;
            nameOfStation = device.NameOfStation;
            ipAddress = device.IpAddress;
            graphicPath = device.GraphicPath;
            irtSupported = device.IrtSupported;
            supportedIrtSyncRolesMask = device.SupportedIrtSyncRolesMask;
            activeIrtSyncRole = device.ActiveIrtSyncRole;
            syncDomainName = device.SyncDomainName;
            supportedMrpRolesMask = device.SupportedMrpRolesMask;
            activeMrpRole = device.ActiveMrpRole;
            mrpDomainName = device.MrpDomainName;
        }

        public void GetDevicePorts(string deviceId, out string commaSeparatedPortIds)
        {
            commaSeparatedPortIds = PortIds(FindDevice(deviceId));
        }

        public void GetPortInfo(string deviceId, string portId, out string portName, out bool mrpSupported, out bool mrpPortInRing,
            out string description, out bool mrpDefaultPort, out EnumMediaTypes mediaType, out bool disablePort,
            out bool disablePortSupported, out bool portMonitoring)
        {
            Port port = FindPort(deviceId, portId);
            portName = port.Name;
            mrpSupported = port.MrpSupported;
            mrpPortInRing = port.MrpPortInRing;
            description = port.Description;
            mrpDefaultPort = port.MrpDefaultPort;
            mediaType = port.MediaType;
            disablePort = port.DisablePort;
            disablePortSupported = port.DisablePortSupported;
            portMonitoring = port.PortMonitoring;
        }

        public void GetConnectionEndpoints(string connectionId, out string sourceDeviceId, out string sourcePortId,
            out string destinationDeviceId, out string destinationPortId)
        {
            Cable cable = Cables.First(c => c.Id == connectionId);
            sourceDeviceId = cable.SourceDevice.Id;
            sourcePortId = cable.SourcePort.Id;
            destinationDeviceId = cable.DestinationDevice.Id;
            destinationPortId = cable.DestinationPort.Id;
        }

        public void GetConnectionInfo(string connectionId, out EnumConnectionDelayLength[] possibleValues,
            out EnumConnectionDelayLength length, out uint delayTime)
        {
            Cable cable = Cables.First(c => c.Id == connectionId);
            possibleValues = Metres.Keys.ToArray();
            length = cable.Length;
            delayTime = cable.DelayTime;
        }

        public void CanCreateDevice(string progId, string version, out bool result)
        {
            result = Catalog.ContainsKey(progId);
        }

        /// <summary>
        /// Adds a copy of the catalog's device type, named after it and numbered, as a dropped device.
        /// </summary>
        public void CreateDevice(string progId, string version, out bool result)
        {
            Device type;
            result = Catalog.TryGetValue(progId, out type);
            if (result)
            {
                Device device = type.Copy();
                int number = Devices.Count(d => d.Type == type.Type) + 1;
                device.Name = type.Name + " " + number;
                device.NameOfStation = type.NameOfStation + "-" + number;
                Add(device, true);
            }
        }

        public void CanRemoveDevice(string deviceId, out bool result)
        {
            result = Devices.Any(d => d.Id == deviceId);
        }

        /// <summary>
        /// The editor removes the device from its model itself once the controller confirms.
        /// </summary>
        public void RemoveDevice(string deviceId, out bool result)
        {
            Device device = Devices.FirstOrDefault(d => d.Id == deviceId);
            result = device != null;
            if (result)
            {
                Remove(device);
            }
        }

        /// <summary>
        /// A cable joins two ports of different devices that are enabled and not yet cabled.
        /// </summary>
        public void CanCreateConnection(string sourceDeviceId, string sourcePortId, string destinationDeviceId,
            string destinationPortId, out bool result)
        {
            Port source = Devices.Where(d => d.Id == sourceDeviceId).SelectMany(d => d.Ports).FirstOrDefault(p => p.Id == sourcePortId);
            Port destination = Devices.Where(d => d.Id == destinationDeviceId).SelectMany(d => d.Ports).FirstOrDefault(p => p.Id == destinationPortId);
            result = source != null && destination != null && sourceDeviceId != destinationDeviceId
                && !source.DisablePort && !destination.DisablePort
                && !Cables.Any(c => c.SourcePort == source || c.DestinationPort == source || c.SourcePort == destination || c.DestinationPort == destination);
        }

        public void CreateConnection(string sourceDeviceId, string sourcePortId, string destinationDeviceId,
            string destinationPortId, out bool result)
        {
            CanCreateConnection(sourceDeviceId, sourcePortId, destinationDeviceId, destinationPortId, out result);
            if (result)
            {
                Connect(FindDevice(sourceDeviceId), FindPort(sourceDeviceId, sourcePortId),
                    FindDevice(destinationDeviceId), FindPort(destinationDeviceId, destinationPortId));
            }
        }

        public void CanRemoveConnection(string connectionId, out bool result)
        {
            result = Cables.Any(c => c.Id == connectionId);
        }

        public void RemoveConnection(string connectionId, out bool result)
        {
            result = Cables.RemoveAll(c => c.Id == connectionId) > 0;
        }

        public bool SetNameOfStation(string deviceId, string nameOfStation)
        {
            return Set(StationName.IsMatch(nameOfStation) && nameOfStation.Length <= 240, () => FindDevice(deviceId).NameOfStation = nameOfStation);
        }

        public bool SetSymbolicName(string deviceId, string name)
        {
            return Set(name.Trim().Length > 0, () => FindDevice(deviceId).Name = name);
        }

        public bool SetActiveIrtSyncRole(string deviceId, EnumIrtSyncRoleTypes role)
        {
            Device device = FindDevice(deviceId);
            return Set((device.SupportedIrtSyncRolesMask & (int)role) != 0, () => device.ActiveIrtSyncRole = role);
        }

        public bool SetSyncDomainName(string deviceId, string syncDomainName)
        {
            return Set(syncDomainName.Trim().Length > 0, () => FindDevice(deviceId).SyncDomainName = syncDomainName);
        }

        public bool SetActiveMrpRole(string deviceId, EnumMrpRoleTypes role)
        {
            Device device = FindDevice(deviceId);
            return Set((device.SupportedMrpRolesMask & (int)role) != 0, () => device.ActiveMrpRole = role);
        }

        public bool SetMrpDomainName(string deviceId, string mrpDomainName)
        {
            return Set(StationName.IsMatch(mrpDomainName), () => FindDevice(deviceId).MrpDomainName = mrpDomainName);
        }

        public bool SetDisablePort(string deviceId, string portId, bool disablePort)
        {
            Port port = FindPort(deviceId, portId);
            return Set(!disablePort || port.DisablePortSupported, () => port.DisablePort = disablePort);
        }

        public bool SetMrpPortInRing(string deviceId, string portId, bool mrpPortInRing)
        {
            Port port = FindPort(deviceId, portId);
            return Set(!mrpPortInRing || port.MrpSupported, () => port.MrpPortInRing = mrpPortInRing);
        }

        public bool SetPortMonitoring(string deviceId, string portId, bool portMonitoring)
        {
            FindPort(deviceId, portId).PortMonitoring = portMonitoring;
            return true;
        }

        /// <summary>
        /// A length class gives the cable the delay of its longest cable; Undefined gives none.
        /// </summary>
        public bool SetConnectionDelayLengthValue(string connectionId, EnumConnectionDelayLength length)
        {
            Cable cable = Cables.First(c => c.Id == connectionId);
            uint metres = 0;
            if (length != EnumConnectionDelayLength.eCableLengthUndefined && !Metres.TryGetValue(length, out metres))
            {
                return false;
            }
            cable.Length = length;
            cable.DelayTime = metres * NanosecondsPerMetre;
            return true;
        }

        public bool SetConnectionDelayTime(string connectionId, uint delayTime)
        {
            Cable cable = Cables.First(c => c.Id == connectionId);
            cable.DelayTime = delayTime;
            cable.Length = EnumConnectionDelayLength.eCableLengthByTime;
            return true;
        }

        public void SetUiParameters(string data)
        {
            UiParameters = data;
        }

        public string GetHelp()
        {
            return HelpFile ?? string.Empty;
        }

        /// <summary>
        /// The enums carry the numbers of the Windows message box; OK and Yes are the first button of their box.
        /// </summary>
        public ENUM_MSG_RESULT MessageBoxShow(string text, string caption, ENUM_MSG_BUTTON button, ENUM_MSG_DEFAULT defaultButton,
            ENUM_MSG_ICON icon)
        {
            return (ENUM_MSG_RESULT)MessageBox.Show(text, caption, (MessageBoxButtons)button, (MessageBoxIcon)icon);
        }

        /// <summary>
        /// The frame has no device DTMs; it names the device whose configuration it would open.
        /// </summary>
        public void OpenDTMConfiguration(string deviceId)
        {
            Console.WriteLine("OpenDTMConfiguration: " + FindDevice(deviceId).Name);
        }

        #endregion

        private string NewId(string kind)
        {
            return kind + ++lastId;
        }

        private static string PortIds(Device device)
        {
            return string.Join(",", device.Ports.Select(p => p.Id));
        }

        private Device FindDevice(string deviceId)
        {
            return Devices.First(d => d.Id == deviceId);
        }

        private Port FindPort(string deviceId, string portId)
        {
            return FindDevice(deviceId).Ports.First(p => p.Id == portId);
        }

        private void Remove(Device device)
        {
            Cables.RemoveAll(c => c.SourceDevice == device || c.DestinationDevice == device);
            Devices.Remove(device);
        }

        private static bool Set(bool accepted, Action set)
        {
            if (accepted)
            {
                set();
            }
            return accepted;
        }
    }
}
