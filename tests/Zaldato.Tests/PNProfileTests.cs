/*
 * Tests the ProfinetIRT profile inside the Core topology editor. The areas covered are MRP domain
 * lists, how edits of devices, ports and cables reach the host, how cables are joined at ports,
 * and which property rows the wrappers show. Editor composes the profile's parts by hand and
 * writes the container and plugin into the editor's private fields. AddDevice and AddCable then
 * build a topology on top of it. FakeInvoke plays the host: each change or connection check
 * becomes a text line in Reports, and Accept decides the answer. This lets tests assert both the
 * order of the reports and what happens on a refusal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xunit;
using Zaldato.TopologyEditor.Interface;
using Zaldato.TopologyEditor.Profile.ProfinetIRT;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Converters;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface;
using CoreEditor = Zaldato.TopologyEditor.Core.TopologyEditor;

namespace Zaldato.Tests
{
    public class PNProfileTests
    {
        /// <summary>
        /// The host: records what the editor reports and accepts or refuses as told.
        /// </summary>
        class FakeInvoke : ITopologyEditorInvoke
        {
            /// <summary>
            /// Keeps every reported line in call order; tests compare the list as a whole, so any
            /// extra report from the editor fails them.
            /// </summary>
            public List<string> Reports = new List<string>();
            /// <summary>
            /// Answers every Report call; when false the out message is refused, which the editor
            /// passes on to its caller.
            /// </summary>
            public bool Accept = true;

            /// <summary>
            /// Turns each host callback into one comparable line: d1 changing NameOfStation to
            /// station-1 becomes d1 NameOfStation=station-1.
            /// </summary>
            bool Report(string text, out string message)
            {
                Reports.Add(text);
                message = Accept ? null : "refused";
                return Accept;
            }

            public bool CanCreateConnection(string sourceDevice, string sourcePort, string destinationDevice, string destinationPort)
            {
                string message;
                return Report("Can " + sourceDevice + "/" + sourcePort + "-" + destinationDevice + "/" + destinationPort, out message);
            }

            public bool ChangedDeviceParameter(string refID, string name, object value, out string message) { return Report(refID + " " + name + "=" + value, out message); }
            /// <summary>
            /// Port lines are prefixed with the owning device, giving lines such as d1/p1
            /// DisablePort=True.
            /// </summary>
            public bool ChangedPortParameter(string refID, string deviceRefID, string name, object value, out string message) { return Report(deviceRefID + "/" + refID + " " + name + "=" + value, out message); }
            public bool ChangedConnectionParameter(string refID, string name, object value, out string message) { return Report(refID + " " + name + "=" + value, out message); }
            /// <summary>
            /// The creating, removing and message-box callbacks are not exercised here and always
            /// answer false, None or nothing.
            /// </summary>
            public bool CanCreateDevice(string xmlData) { return false; }
            public bool CreateDevice(string xmlData) { return false; }
            public bool CreateConnection(string sourceDevice, string sourcePort, string destinationDevice, string destinationPort) { return false; }
            public bool CanRemoveDevice(string refID) { return false; }
            public void RemoveDevice(string refID) { }
            public bool CanRemoveConnection(string refID) { return false; }
            public void RemoveConnection(string refID) { }
            public void SetUIParameters(string data) { }
            public EnumMessageBoxResult MessageBoxShow(string text, string caption, EnumMessageBoxButton button, EnumMessageBoxImage icon) { return EnumMessageBoxResult.None; }
            public void CallHelp() { }
            public void OpenDTMConfiguration(string deviceID) { }
        }

        /// <summary>
        /// The Core editor composed as its constructor does, with the profile's parts from a type
        /// catalog in place of the Profiles folder, which MEF cannot catalogue under Mono.
        /// </summary>
        static CoreEditor Editor(FakeInvoke host)
        {
            // The editor exists before the container, so this same instance can be added to it
            // under both ITopologyEditor and ITopologyFactory, next to the host.
            CoreEditor editor = new CoreEditor("PN", host);
            CompositionContainer container = new CompositionContainer(
                new TypeCatalog(typeof(PNDevice), typeof(PNPort), typeof(PNConnection), typeof(PNPlugin)));
            container.ComposeExportedValue<ITopologyEditor>(editor);
            container.ComposeExportedValue<ITopologyFactory>(editor);
            container.ComposeExportedValue<ITopologyEditorInvoke>(host);
            // Both fields are private and written by reflection; the container is set before
            // CreatePlugin is called.
            SetField(editor, "compositionContainer", container);
            SetField(editor, "topologyPlugin", editor.CreatePlugin("PNPlugin"));
            return editor;
        }

        static void SetField(CoreEditor editor, string name, object value)
        {
            // GetField returns null for an unknown name, so SetValue then throws a
            // NullReferenceException and a wrong field name stops the setup at once.
            typeof(CoreEditor).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(editor, value);
        }

        /// <summary>
        /// Adds a device and its ports as the host mirrors them: with change events off.
        /// </summary>
        static PNDevice AddDevice(CoreEditor editor, string id, params string[] portIDs)
        {
            // The previous DisableChangeEvent value is restored at the end, so a caller that had
            // already disabled events keeps them disabled.
            bool disabled = editor.DisableChangeEvent;
            editor.DisableChangeEvent = true;
            PNDevice device = (PNDevice)editor.CreateDevice("PNDevice", id);
            editor.AddDevice(device);
            // Names are set after the objects are added, while events are off, so none of these
            // steps reach the host's Reports.
            device.Name = id;
            foreach (string portID in portIDs)
            {
                ITopologyDevicePort port = editor.CreateDevicePort("PNPort", portID);
                // AddPort ties the port to its device through the device id.
                editor.AddPort(port, id);
                port.Name = portID;
            }
            editor.DisableChangeEvent = disabled;
            return device;
        }

        static PNConnection AddCable(CoreEditor editor, string id, string sourcePortID, string destinationPortID)
        {
            PNConnection cable = (PNConnection)editor.CreateConnection("PNConnection", id);
            // Both ends are set before AddConnection, so the editor receives a cable that is
            // already complete.
            cable.SourcePortID = sourcePortID;
            cable.DestinationPortID = destinationPortID;
            editor.AddConnection(cable);
            return cable;
        }

        static string[] Names(IEnumerable<PropertyDescriptor> rows)
        {
            return rows.Select(r => r.Name).ToArray();
        }

        [Fact]
        public void MrpDomainsKeepUniqueNamesAndOneDefaultAndAreSavedAndRestored()
        {
            CoreEditor editor = Editor(new FakeInvoke());
            PNPlugin plugin = (PNPlugin)editor.TopologyPlugin;
            string message;
            // A fresh plugin holds one domain, DEFAULT_MRP_DOMAIN, and it is the default.
            Assert.Equal("DEFAULT_MRP_DOMAIN", plugin.MrpDomains.Single(d => d.IsDefault).Name);
            Assert.True(plugin.AddMrpDomain("Ring", out message));
            // Adding a name that already exists is refused with the message checked below.
            Assert.False(plugin.AddMrpDomain("Ring", out message));
            Assert.Equal("MRP domain with this name Ring already exists.", message);
            // Rename is keyed by ID, while set-default and remove are keyed by name, as these
            // calls show.
            string ringID = plugin.MrpDomains.Single(d => d.Name == "Ring").ID;
            // Renaming onto an existing name fails like adding it does; unknown names fail both
            // removing and setting the default.
            Assert.False(plugin.RenameMrpDomain(ringID, "DEFAULT_MRP_DOMAIN", out message));
            Assert.False(plugin.RemoveMrpDomain("None", out message));
            Assert.False(plugin.SetDefaultMrpDomain("None", out message));
            Assert.True(plugin.SetDefaultMrpDomain("Ring", out message));
            Assert.Equal("Ring", plugin.MrpDomains.Single(d => d.IsDefault).Name);
            // Once Ring is the default, the old default can be removed, leaving Ring as the only
            // domain.
            Assert.True(plugin.RemoveMrpDomain("DEFAULT_MRP_DOMAIN", out message));

            // GetParameters returns a string that SetParameters reads back into a new plugin.
            string saved = plugin.GetParameters();
            PNPlugin restored = new PNPlugin(editor);
            // Broken XML and null are both tolerated and leave the new plugin with just the
            // default domain.
            restored.SetParameters("<broken");
            restored.SetParameters(null);
            Assert.Equal("DEFAULT_MRP_DOMAIN", restored.MrpDomains.Single().Name);
            restored.SetParameters(saved);
            IMrpDomain ring = restored.MrpDomains.Single();
            // The restored domain keeps its ID, its name and its default flag.
            Assert.Equal(new object[] { ringID, "Ring", true }, new object[] { ring.ID, ring.Name, ring.IsDefault });
        }

        [Fact]
        public void DomainNamesReachTheDevicesAndARenameReachesTheHost()
        {
            FakeInvoke host = new FakeInvoke();
            CoreEditor editor = Editor(host);
            PNPlugin plugin = (PNPlugin)editor.TopologyPlugin;
            string message;
            plugin.AddMrpDomain("Ring", out message);
            // Change events are off during setup, yet the rename below still reports to the host.
            editor.DisableChangeEvent = true;
            PNDevice inRing = AddDevice(editor, "d1");
            // The mask is set on d1 and d2 only; d3 keeps a null MrpDomainName and the rename
            // skips it.
            inRing.SupportedMrpRolesMask = 6;
            inRing.MrpDomainName = "Ring";
            PNDevice unknownDomain = AddDevice(editor, "d2");
            unknownDomain.SupportedMrpRolesMask = 6;
            unknownDomain.MrpDomainName = "Other";
            PNDevice noMrp = AddDevice(editor, "d3");

            // Renaming Ring to Ring A updates d1 and moves d2, whose domain Other is unknown, to
            // the default domain. Each change reaches the host even with events disabled, and the
            // flag is still true afterwards.
            Assert.True(plugin.RenameMrpDomain(plugin.MrpDomains.Single(d => d.Name == "Ring").ID, "Ring A", out message));
            Assert.Equal(new[] { "Ring A", "DEFAULT_MRP_DOMAIN", null }, new[] { inRing.MrpDomainName, unknownDomain.MrpDomainName, noMrp.MrpDomainName });
            Assert.Equal(new[] { "d1 MrpDomainName=Ring A", "d2 MrpDomainName=DEFAULT_MRP_DOMAIN" }, host.Reports);
            Assert.True(editor.DisableChangeEvent);

            // d2's domain, the default, is removed: a rename skips d2 and leaves events as they were.
            Assert.True(plugin.RemoveMrpDomain("DEFAULT_MRP_DOMAIN", out message));
            Assert.True(plugin.RenameMrpDomain(plugin.MrpDomains.Single().ID, "Ring B", out message));
            Assert.Equal(new[] { "Ring B", "DEFAULT_MRP_DOMAIN" }, new[] { inRing.MrpDomainName, unknownDomain.MrpDomainName });
            Assert.True(editor.DisableChangeEvent);

            // Setting SyncDomainName on the plugin copies it to every device, d3 included.
            plugin.SyncDomainName = "Sync";
            Assert.All(editor.Devices.Cast<IPNDevice>(), d => Assert.Equal("Sync", d.SyncDomainName));
        }

        [Fact]
        public void UserEditsReachTheHostUnlessChangeEventsAreDisabled()
        {
            FakeInvoke host = new FakeInvoke();
            CoreEditor editor = Editor(host);
            PNDevice device = AddDevice(editor, "d1", "p1");
            AddDevice(editor, "d2", "p2");
            PNConnection cable = AddCable(editor, "c1", "p1", "p2");
            PNPort port = (PNPort)editor.GetPort("p1");

            ProfinetDeviceWrapper wrapper = new ProfinetDeviceWrapper(device);
            // Setting NameOfStation through the wrapper's property descriptor reports it just as a
            // direct property set does.
            TypeDescriptor.GetProperties(wrapper)["NameOfStation"].SetValue(wrapper, "station-1");
            device.ActiveIrtSyncRole = EnumIrtSyncRoleTypes.IrtSyncSlave;
            port.DisablePort = true;
            cable.ConnectionDelayLengthValue = EnumConnectionDelayLength.SmallerThen50m;
            cable.ConnectionDelayTimeValue = 2;
            // Reports arrive in the order of the assignments; enum values appear by name and the
            // bool as True.
            Assert.Equal(new[] { "d1 NameOfStation=station-1", "d1 ActiveIrtSyncRole=IrtSyncSlave", "d1/p1 DisablePort=True",
                "c1 ConnectionDelayLengthValue=SmallerThen50m", "c1 ConnectionDelayTimeValue=2" }, host.Reports);

            host.Accept = false;
            string message;
            // InvokePropertyChanged passes on the host's answer: false, with the refused message.
            Assert.False(device.InvokePropertyChanged("NameOfStation", "station 2", out message));
            Assert.Equal("refused", message);

            host.Reports.Clear();
            // With events disabled, device, port and cable edits report nothing.
            editor.DisableChangeEvent = true;
            device.NameOfStation = "station-3";
            port.DisablePort = false;
            cable.ConnectionDelayTimeValue = 3;
            Assert.Empty(host.Reports);
        }

        [Fact]
        public void APortTakesOneCableAndTheHostDecidesWhereItEnds()
        {
            FakeInvoke host = new FakeInvoke();
            CoreEditor editor = Editor(host);
            AddDevice(editor, "d1", "p1");
            AddDevice(editor, "d2", "p2", "p3");
            PNPort source = (PNPort)editor.GetPort("p1");
            PNPort destination = (PNPort)editor.GetPort("p2");
            List<string> refreshed = new List<string>();
            destination.PropertyChanged += (s, e) => refreshed.Add(e.PropertyName);

            Assert.True(source.CanBeginConnection());
            // BeginConnection returns a new cable whose source is this port.
            ITopologyConnection cable = source.BeginConnection();
            Assert.Equal("p1", cable.SourcePortID);
            host.Accept = false;
            // CanEndConnection asks the host through CanCreateConnection, so a refusal blocks the
            // end; the report line names the device and port on each side.
            Assert.False(destination.CanEndConnection(cable));
            host.Accept = true;
            Assert.True(destination.CanEndConnection(cable));
            Assert.Equal("Can d1/p1-d2/p2", host.Reports.Last());
            // EndConnection alone does not register the cable; AddConnection adds it to the
            // editor.
            destination.EndConnection(cable);
            editor.AddConnection(cable);

            // p1 and p2 each hold a cable now and cannot begin another; p3 is still free.
            Assert.Equal(new[] { false, false, true }, new[] { "p1", "p2", "p3" }.Select(p => editor.GetPort(p).CanBeginConnection()));
            // The destination port raised ConnectionWrapped and then ConnectionConnectedTo; the
            // latter names the far end as device-port, here d1-p1.
            Assert.Equal(new[] { "ConnectionWrapped", "ConnectionConnectedTo" }, refreshed);
            Assert.Equal("d1-p1", destination.ConnectionConnectedTo);
            Assert.IsType<ProfinetConnectionWrapper>(destination.ConnectionWrapped);

            // Removing d1 also frees p2: it can begin a connection again, wraps no connection, and
            // raised two more events, four in total.
            editor.RemoveDevice("d1");
            Assert.True(destination.CanBeginConnection());
            Assert.Equal(4, refreshed.Count);
            Assert.Null(destination.ConnectionWrapped);
        }

        [Fact]
        public void WrappersShowTheirRowsWithTheirReadOnlyAndBrowsableRules()
        {
            CoreEditor editor = Editor(new FakeInvoke());
            editor.DisableChangeEvent = true;
            PNDevice device = AddDevice(editor, "d1", "p1", "p2");
            AddDevice(editor, "d2", "p3");
            device.SupportedMrpRolesMask = 2;
            // The converter turns the device into the wrapper object whose descriptors a property
            // grid reads.
            PropertyDescriptorCollection rows = TypeDescriptor.GetProperties(new TypeToCustomTypeConverter().ConvertTo(device, null));
            PropertyDescriptor[] all = rows.Cast<PropertyDescriptor>().ToArray();
            Assert.Equal(new[] { "Name", "Description", "Type", "NameOfStation", "IpAddress", "ActiveIrtSyncRole", "SyncDomainName",
                "ActiveMrpRole", "MrpDomainName", "PortCollection" }, Names(all));
            // SyncDomainName is present but hidden.
            Assert.Equal(new[] { "SyncDomainName" }, Names(all.Where(r => !r.IsBrowsable)));
            Assert.Equal(new[] { "Name", "ActiveIrtSyncRole", "ActiveMrpRole" }, Names(all.Where(r => r.IsReadOnly)));
            // The rows were fetched before this set, yet ActiveIrtSyncRole turns editable, so the
            // read-only rule is checked each time against the current role.
            device.ActiveIrtSyncRole = EnumIrtSyncRoleTypes.IRT_SYNC_SLAVE_OPTION;
            Assert.False(rows["ActiveIrtSyncRole"].IsReadOnly);
            Assert.Equal("Name of station", rows["NameOfStation"].DisplayName);

            // PortCollection yields one row per port of this device, named by port id; d2's p3 is
            // not listed.
            PropertyDescriptorCollection ports = TypeDescriptor.GetProperties(rows["PortCollection"].GetValue(null));
            Assert.Equal(new[] { "p1", "p2" }, Names(ports.Cast<PropertyDescriptor>()));
            // These six rows are the read-only ones of a port.
            PropertyDescriptor[] portRows = TypeDescriptor.GetProperties(ports["p1"].GetValue(null)).Cast<PropertyDescriptor>().ToArray();
            Assert.Equal(new[] { "Name", "MediaType", "DisablePort", "MrpPortInRing", "ConnectionConnectedTo", "ConnectionWrapped" },
                Names(portRows.Where(r => r.IsReadOnly)));

            PNConnection cable = AddCable(editor, "c1", "p1", "p3");
            ProfinetConnectionWrapper cableWrapper = new ProfinetConnectionWrapper(cable);
            // Only the two delay rows of a cable are both visible and editable.
            Assert.Equal(new[] { "ConnectionDelayLengthValue", "ConnectionDelayTimeValue" },
                Names(TypeDescriptor.GetProperties(cableWrapper).Cast<PropertyDescriptor>().Where(r => r.IsBrowsable && !r.IsReadOnly)));
            bool cableRefreshed = false;
            cableWrapper.PropertyChanged += (s, e) => cableRefreshed = true;
            // A change on the cable raises PropertyChanged on its wrapper, so an open grid can
            // refresh.
            cable.ConnectionDelayTimeValue = 1.5;
            Assert.True(cableRefreshed);

            // Display names follow CurrentUICulture; the previous culture is restored in finally
            // so that later tests keep their language.
            CultureInfo language = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("de");
            try
            {
                Assert.Equal("Gerätename", rows["NameOfStation"].DisplayName);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = language;
            }
        }
    }
}
