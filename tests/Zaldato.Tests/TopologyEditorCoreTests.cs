/*
 * Checks the core topology editor's own bookkeeping with the test profile's Device, Port and
 * Connection types and no host. IDs must be unique within each kind, a port needs an existing
 * device, and a cable needs both of its ports. Removing a device or a port takes its cables with
 * it. TwoDevicesWithCable builds the starting state that each test changes: d1 with p1, d2 with
 * p2, and cable c1 between them.
 */
using System;
using System.Linq;
using Xunit;
using TopologyTestProfile;
using CoreEditor = Zaldato.TopologyEditor.Core.TopologyEditor;

namespace Zaldato.Tests
{
    public class TopologyEditorCoreTests
    {
        static CoreEditor TwoDevicesWithCable()
        {
            // The host is null. The test profile for PN has no plugin, which the first test
            // checks.
            CoreEditor editor = new CoreEditor("PN", null);
            editor.AddDevice(new Device { ID = "d1" });
            editor.AddDevice(new Device { ID = "d2" });
            editor.AddPort(new Port { ID = "p1" }, "d1");
            editor.AddPort(new Port { ID = "p2" }, "d2");
            editor.AddConnection(new Connection { ID = "c1", SourcePortID = "p1", DestinationPortID = "p2" });
            return editor;
        }

        [Fact]
        public void IdsAreUniqueAndCablesNeedBothPorts()
        {
            CoreEditor editor = TwoDevicesWithCable();
            Assert.Null(editor.TopologyPlugin);
            // Every refusal is an ApplicationException. The cases are a duplicate device, a port
            // ID already used on another device, an unknown device, a duplicate cable, and a cable
            // to a port that doesn't exist.
            Assert.Throws<ApplicationException>(() => editor.AddDevice(new Device { ID = "d1" }));
            Assert.Throws<ApplicationException>(() => editor.AddPort(new Port { ID = "p1" }, "d2"));
            Assert.Throws<ApplicationException>(() => editor.AddPort(new Port { ID = "p9" }, "none"));
            Assert.Throws<ApplicationException>(() => editor.AddConnection(new Connection { ID = "c1", SourcePortID = "p1", DestinationPortID = "p2" }));
            Assert.Throws<ApplicationException>(() => editor.AddConnection(new Connection { ID = "c2", SourcePortID = "p1", DestinationPortID = "none" }));
            Assert.Equal("d2", editor.GetDeviceForPortID("p2").ID);
            Assert.Equal("c1", editor.GetConnection("c1").ID);
        }

        [Fact]
        public void RemovingADeviceOrAPortRemovesItsCables()
        {
            CoreEditor editor = TwoDevicesWithCable();
            // Removing d1 also removes cable c1, which ends at d1's port, and leaves d2.
            editor.RemoveDevice("d1");
            Assert.Empty(editor.Connections);
            Assert.Equal(new[] { "d2" }, editor.Devices.Select(d => d.ID));

            editor = TwoDevicesWithCable();
            editor.RemovePort("p2");
            Assert.Empty(editor.Connections);
            Assert.Null(editor.GetPort("p2"));
            // RemoveDevice also accepts a device object and throws for one that isn't in the
            // editor.
            Assert.Throws<ApplicationException>(() => editor.RemoveDevice(new Device { ID = "x" }));
        }
    }
}
