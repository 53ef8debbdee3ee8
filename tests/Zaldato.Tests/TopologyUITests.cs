/*
 * Tests the topology editor's view models without a window. Small doubles for device, cable, port,
 * plugin and host stand in for a profile and a controller. Editor builds a core editor from port
 * IDs, and Source builds a TopologySource by reflection. The tests cover selection, saving and
 * restoring the layout through the host, the view growing with its nodes, drawing a cable from
 * port to port, and deletion through the view model's command. Host records every change it is
 * asked for in Calls and refuses the IDs put in Refused, so each test checks which calls the view
 * models made and in what order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows;
using Xunit;
using Zaldato.TopologyEditor.Interface;
using Zaldato.TopologyEditor.UI.Interface;
using Zaldato.TopologyEditor.UI.ViewModels;
using CoreEditor = Zaldato.TopologyEditor.Core.TopologyEditor;

namespace Zaldato.Tests
{
    public class TopologyUITests
    {
        /// <summary>
        /// Device and cable carry only what their interfaces ask for; ID and Name come from
        /// TopologyElementBase.
        /// </summary>
        class Device : TopologyElementBase, ITopologyDevice
        {
            public IList<ITopologyDevicePort> Ports { get; set; } = new List<ITopologyDevicePort>();
            public string GraphicPath { get; set; }
        }

        class Cable : TopologyElementBase, ITopologyConnection
        {
            public string SourcePortID { get; set; }
            public string DestinationPortID { get; set; }
        }

        /// <summary>
        /// Follows the PN port's protocol: one cable a port, the host decides the end.
        /// </summary>
        class Port : TopologyElementBase, ITopologyDevicePort
        {
            public CoreEditor Editor;
            public Host Host;

            /// <summary>
            /// A port can start a cable only when no cable in the editor ends at it on either side.
            /// </summary>
            public bool CanBeginConnection() { return !Editor.Connections.Any(c => c.SourcePortID == ID || c.DestinationPortID == ID); }
            /// <summary>
            /// The new cable gets a fresh Guid ID and only its source. EndConnection fills in the
            /// destination later.
            /// </summary>
            public ITopologyConnection BeginConnection() { return new Cable { ID = Guid.NewGuid().ToString(), SourcePortID = ID }; }
            public bool CanEndConnection(ITopologyConnection connection)
            {
                // Both devices are looked up through the editor, so the host is asked with the
                // same device and port IDs it later receives in CreateConnection.
                return Host.CanCreateConnection(Editor.GetDeviceForPortID(connection.SourcePortID).ID, connection.SourcePortID, Editor.GetDeviceForPortID(ID).ID, ID);
            }
            public void EndConnection(ITopologyConnection connection) { connection.DestinationPortID = ID; }
            /// <summary>
            /// A cancel is recorded so the test can see that the creator passed it on to the source
            /// port.
            /// </summary>
            public void CancelConnection(ITopologyConnection connection) { Host.Calls.Add("CancelConnection " + connection.SourcePortID); }
        }

        /// <summary>
        /// These are the sizes the view models read: at least 500 wide, two containers of height
        /// 50, and growth of 200 in width and 3 containers.
        /// </summary>
        class Plugin : ITopologyPlugin
        {
            public double MinWidthOfView { get { return 500; } }
            public double MinHeightOfView { get { return 100; } }
            public int MinContainerCount { get { return 2; } }
            public double MinWidthElement { get { return 100; } }
            public double HeightContainer { get { return 50; } }
            public double AddedWidth { get { return 200; } }
            public double AddedHeight { get { return 20; } }
            public int AddedContainerCount { get { return 3; } }
            /// <summary>
            /// The plugin's own data, saved after the layout and handed back through SetParameters
            /// when the layout is restored.
            /// </summary>
            public string Parameters = "plugin data";
            public string GetParameters() { return Parameters; }
            public void SetParameters(string data) { Parameters = data; }
        }

        /// <summary>
        /// The controller: refuses what is named in Refused (by element or destination port ID)
        /// and records the changes asked for.
        /// </summary>
        class Host : ITopologyEditorInvoke
        {
            public HashSet<string> Refused = new HashSet<string>();
            public List<string> Calls = new List<string>();
            public string UIParameters;

            public bool CanCreateDevice(string xmlData) { return true; }
            public bool CreateDevice(string xmlData) { return true; }
            /// <summary>
            /// Cables are refused by the destination port's ID alone.
            /// </summary>
            public bool CanCreateConnection(string sourceDevice, string sourcePort, string destinationDevice, string destinationPort) { return !Refused.Contains(destinationPort); }
            public bool CreateConnection(string sourceDevice, string sourcePort, string destinationDevice, string destinationPort)
            {
                Calls.Add(string.Join(" ", "CreateConnection", sourceDevice, sourcePort, destinationDevice, destinationPort));
                return true;
            }
            public bool ChangedDeviceParameter(string refID, string name, object value, out string message) { message = null; return true; }
            public bool ChangedPortParameter(string refID, string deviceRefID, string name, object value, out string message) { message = null; return true; }
            public bool ChangedConnectionParameter(string refID, string name, object value, out string message) { message = null; return true; }
            public bool CanRemoveDevice(string refID) { return !Refused.Contains(refID); }
            public void RemoveDevice(string refID) { Calls.Add("RemoveDevice " + refID); }
            public bool CanRemoveConnection(string refID) { return !Refused.Contains(refID); }
            public void RemoveConnection(string refID) { Calls.Add("RemoveConnection " + refID); }
            public void SetUIParameters(string data) { UIParameters = data; }
            /// <summary>
            /// Every message box is answered Yes, so any question the view models ask goes ahead.
            /// </summary>
            public EnumMessageBoxResult MessageBoxShow(string text, string caption, EnumMessageBoxButton button, EnumMessageBoxImage icon) { return EnumMessageBoxResult.Yes; }
            public void CallHelp() { }
            public void OpenDTMConfiguration(string deviceID) { }
        }

        static void Set(object target, string field, object value)
        {
            // Sets a non-public instance field. GetField returns null for an unknown name, so a
            // renamed field fails here with a NullReferenceException.
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        /// <summary>
        /// A core editor with the plugin and one device a port ID, each device with its port.
        /// </summary>
        static CoreEditor Editor(Host host, Plugin plugin, params string[] portIDs)
        {
            CoreEditor editor = new CoreEditor("PN", host);
            // The PN test profile provides no plugin, so the test plugin is written straight into
            // the private field.
            Set(editor, "topologyPlugin", plugin);
            foreach (string portID in portIDs)
            {
                // Device IDs follow the port IDs: p1 gets device d1, and p3 gets device d3.
                string deviceID = "d" + portID.Substring(1);
                editor.AddDevice(new Device { ID = deviceID, Name = deviceID });
                editor.AddPort(new Port { ID = portID, Editor = editor, Host = host }, deviceID);
            }
            return editor;
        }

        /// <summary>
        /// The TopologySource constructor ends by registering its TopologyChangeListener with WPF's
        /// weak event managers, which Mono does not implement. So the source is built here the
        /// way the constructor builds it, without that listener.
        /// </summary>
        static TopologySource Source(CoreEditor editor, Host host)
        {
            // GetUninitializedObject runs no constructor, so any field not set below stays null or
            // zero.
            TopologySource source = (TopologySource)FormatterServices.GetUninitializedObject(typeof(TopologySource));
            Set(source, "topologyEditor", editor);
            Set(source, "topologyEditorInvoke", host);
            Set(source, "connectionCreator", new ConnectionCreator(source));
            Set(source, "selectionManager", new SelectionManager());
            Set(source, "positionManager", new PositionManager());
            Set(source, "viewParametersManager", new ViewParametersManager(source));
            Set(source, "nodes", new ObservableCollection<INode>());
            Set(source, "connections", new ObservableCollection<IConnection>());
            Set(source, "elementContainers", new ObservableCollection<ElementContainerViewModel>());
            source.ChangeContainers(source.ViewParametersManager.ContainerCount);
            // The private FillCollections builds the node and connection view models from the
            // editor's devices and cables.
            typeof(TopologySource).GetMethod("FillCollections", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(source, null);
            return source;
        }

        static INode Node(TopologySource source, string deviceID)
        {
            // Each device node's Content is the core device, matched here by ID.
            return source.Nodes.Single(n => ((ITopologyDevice)n.Content).ID == deviceID);
        }

        static PortViewModel PortNode(TopologySource source, string portID)
        {
            // Port view models are children of device view models, not nodes of the source.
            return source.Nodes.OfType<DeviceViewModel>().SelectMany(d => d.Children).OfType<PortViewModel>().Single(p => ((ITopologyDevicePort)p.Content).ID == portID);
        }

        [Fact]
        public void SelectionKeepsTheSelectedElementsAndTheLastOne()
        {
            SelectionManager manager = new SelectionManager();
            // Both view models report their IsSelected changes to one shared SelectionManager.
            DeviceViewModel device = new DeviceViewModel { SelectionManager = manager };
            ConnectionViewModel cable = new ConnectionViewModel { SelectionManager = manager };

            device.IsSelected = true;
            cable.IsSelected = true;
            Assert.Equal(new ISelectable[] { device, cable }, manager.SelectedItems);
            // SelectedItems keeps selection order, and LastSelectedItem is the most recent
            // selection.
            Assert.Same(cable, manager.LastSelectedItem);

            device.IsSelected = false;
            Assert.False(manager.IsSelected(device));
            // Unselecting another item keeps the last one. Once nothing is selected,
            // LastSelectedItem is null.
            Assert.Same(cable, manager.LastSelectedItem);
            cable.IsSelected = false;
            Assert.Null(manager.LastSelectedItem);

            device.IsSelected = true;
            cable.IsSelected = true;
            // UnselectAll clears each item's IsSelected flag as well as the manager's list.
            manager.UnselectAll();
            Assert.Empty(manager.SelectedItems);
            Assert.False(device.IsSelected || cable.IsSelected);
            Assert.Null(manager.LastSelectedItem);
        }

        [Fact]
        public void LayoutIsSavedToTheHostAndRestoredForNewDevices()
        {
            Host host = new Host();
            TopologySource source = Source(Editor(host, new Plugin(), "p1", "p2"), host);
            INode moved = Node(source, "d2");
            moved.X = 300;
            moved.ElementContainerIndex = 2;

            // The host receives XML positions for each element ID, followed by the marker and the
            // plugin's parameters at the end.
            source.SaveUIParameters();
            // Line breaks and spaces are stripped before matching, so the XML's formatting is not
            // tested. Y stays 0, and Index is the container index.
            Assert.Contains("<UIElementPosition><ID>d2</ID><X>300</X><Y>0</Y><Index>2</Index></UIElementPosition>", host.UIParameters.Replace("\r", "").Replace("\n", "").Replace(" ", ""));
            Assert.EndsWith("###PARAMETERS###plugin data", host.UIParameters);

            Plugin plugin = new Plugin { Parameters = null };
            // The editor has no devices, so the positions read are held for devices that are added
            // later.
            TopologySource restored = Source(Editor(host, plugin), host);
            // The text after the marker goes back to the plugin, and the positions of d1 and d2
            // are kept.
            restored.SetUIParameters(host.UIParameters);
            Assert.Equal("plugin data", plugin.Parameters);
            Assert.Equal(new[] { "d1", "d2" }, restored.PositionManager.ListUIElementPosition.Select(p => p.ID));

            // A layout read again replaces the positions held for the same IDs.
            restored.SetUIParameters(host.UIParameters.Replace("<X>300</X>", "<X>320</X>"));
            // Both IDs were read again, yet only two positions remain, so the new entries replaced
            // the old ones.
            Assert.Equal(2, restored.PositionManager.ListUIElementPosition.Count);

            // As the editor's change listener does for a device the host adds.
            typeof(TopologySource).GetMethod("CreateAndAddNode", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(restored, new object[] { new Device { ID = "d2" } });
            INode placed = restored.Nodes.Single();
            Assert.Equal(320, placed.X);
            Assert.Equal(2, placed.ElementContainerIndex);
            Assert.Null(restored.PositionManager.FindUIElementPositionForElementID("d2"));
        }

        [Fact]
        public void ViewGrowsAndShrinksWithTheNodes()
        {
            Host host = new Host();
            TopologySource source = Source(Editor(host, new Plugin(), "p1"), host);
            ViewParametersManager view = (ViewParametersManager)source.ViewParametersManager;
            view.UpdateViewParameters();
            Assert.Equal(2, view.ContainerCount);
            Assert.Equal(500, view.Width);
            // With one node at the start, the view stays at the minimum: two containers, width
            // 500, and height 2 × 50 + 20 = 120.
            Assert.Equal(120, view.Height);

            // A node in the last row adds rows; one near the right edge widens the view.
            INode node = Node(source, "d1");
            // Index 1 is the last of the two containers, and X 450 + width 80 = 530 passes the
            // width of 500.
            node.ElementContainerIndex = 1;
            node.X = 450;
            node.Width = 80;
            ElementContainerViewModel firstRow = source.ElementContainers.First();
            firstRow.SetCountConnectionSlots(1);
            firstRow.RequestAdditionalConnectionSlots();
            // The expected counts record that a request for more slots turns one slot into three,
            // and that setting the count to 1 afterwards leaves two.
            Assert.Equal(3, firstRow.ConnectionSlots.Count());
            firstRow.SetCountConnectionSlots(1);
            Assert.Equal(2, firstRow.ConnectionSlots.Count());
            foreach (ConnectionSlotViewModel slot in firstRow.ConnectionSlots)
            {
                slot.Height = 10;
            }
            view.UpdateViewParameters();
            // The update adds 3 containers to 2 and adds 200 to the width of 500. The height sums
            // 5 × 50, the first row's two slots of 10, and 20, which gives 290.
            Assert.Equal(5, view.ContainerCount);
            // After growing, the container indexes run from 0 to 4 in order.
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, source.ElementContainers.Select(c => c.Index));
            Assert.Equal(700, view.Width);
            Assert.Equal(5 * 50 + 2 * 10 + 20, view.Height);

            // Moving the node back to the first container and the left edge shrinks the view to
            // its minimum again.
            node.ElementContainerIndex = 0;
            node.X = 0;
            view.UpdateViewParameters();
            Assert.Equal(2, source.ElementContainers.Count());
            Assert.Equal(500, view.Width);
        }

        [Fact]
        public void CableIsDrawnFromPortToPortAndCreatedByTheHost()
        {
            Host host = new Host();
            TopologySource source = Source(Editor(host, new Plugin(), "p1", "p2", "p3"), host);
            PortViewModel p1 = PortNode(source, "p1");
            IConnectionCreator creator = p1.ConnectionCreator;
            Assert.Same(source.ConnectionCreator, creator);
            // A port view model without port content cannot start a cable.
            Assert.False(creator.CanBeginConnection(new PortViewModel()));

            Assert.True(creator.CanBeginConnection(p1));
            // The drawn cable starts at p1. MoveConnection moves its free end, and the cable stays
            // in ConnectionsInProgress until it is ended or cancelled.
            IConnection drawing = creator.BeginConnection(p1);
            Assert.Same(p1, drawing.Source);
            creator.MoveConnection(drawing, new Point(40, 60));
            Assert.Equal(new Point(40, 60), drawing.Destination.TopologyCanvasPosition);
            Assert.Equal(new[] { drawing }, creator.ConnectionsInProgress);

            host.Refused.Add("p3");
            // The creator asks the target port, and the port asks the host, which refuses p3 as a
            // destination.
            Assert.False(creator.CanEndConnection(drawing, PortNode(source, "p3")));
            Assert.True(creator.CanEndConnection(drawing, PortNode(source, "p2")));
            // Ending the cable passes both device and port IDs to the host's CreateConnection and
            // removes the drawing from the list in progress.
            creator.EndConnection(drawing, PortNode(source, "p2"));
            Assert.Empty(creator.ConnectionsInProgress);
            Assert.Equal(new[] { "CreateConnection d1 p1 d2 p2" }, host.Calls);

            // p3 has no cable, so it can start one. Cancelling removes the drawing and reaches the
            // port's CancelConnection.
            drawing = creator.BeginConnection(PortNode(source, "p3"));
            creator.CancelConnection(drawing);
            Assert.Empty(creator.ConnectionsInProgress);
            Assert.Equal("CancelConnection p3", host.Calls.Last());
        }

        [Fact]
        public void DeleteCommandFollowsTheSelectionAndAsksTheHost()
        {
            Host host = new Host();
            CoreEditor editor = Editor(host, new Plugin(), "p1", "p2");
            // The cable is added to the core before the source is built, so FillCollections
            // creates its view model.
            editor.AddConnection(new Cable { ID = "c1", SourcePortID = "p1", DestinationPortID = "p2" });
            TopologySource source = Source(editor, host);
            TopologyEditorViewModel model = new TopologyEditorViewModel(source);
            IConnection cable = source.Connections.Single();
            INode device = Node(source, "d1");

            // With nothing selected and no parameter, delete is disabled. Selecting the cable
            // enables it.
            Assert.False(model.DeleteElementCommand.CanExecute(null));
            cable.IsSelected = true;
            Assert.True(model.DeleteElementCommand.CanExecute(null));
            host.Refused.Add("c1");
            // While c1 is refused and still selected, deleting device d1 is refused as well.
            Assert.False(model.DeleteElementCommand.CanExecute(null));
            Assert.False(model.DeleteElementCommand.CanExecute(device));
            host.Refused.Clear();
            Assert.True(model.DeleteElementCommand.CanExecute(device));
            // A node whose device is not in the editor cannot be deleted.
            Assert.False(model.DeleteElementCommand.CanExecute(new DeviceViewModel { Content = new Device { ID = "d9" } }));

            model.DeleteElementCommand.Execute(device);
            // The host is asked to remove c1 before d1.
            Assert.Equal(new[] { "RemoveConnection c1", "RemoveDevice d1" }, host.Calls);

            // A node that holds no device lives in the source's own collection alone.
            INode loose = new DeviceViewModel { Content = "note" };
            source.AddNode(loose);
            source.RemoveNode(loose);
            Assert.DoesNotContain(loose, source.Nodes);
        }
    }
}
