/*
 * Keeps the UI view models for a topology in step with the topology editor model. The constructor
 * wraps the editor's devices and connections in device, port and connection view models, and the
 * order matters: managers first, then element containers, then the collections, then the change
 * listener. For device-backed nodes and topology connections, adding or removing is handed to the
 * editor or its invoke interface. Other nodes and connections only change the local observable
 * collections. Element positions and plugin parameters are saved as one string and read back
 * through the shared PositionManager, which CreateDeviceViewModel later consumes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Zaldato.TopologyEditor.Interface;
using Zaldato.TopologyEditor.UI.Interface;
using System;
using Zaldato.TopologyEditor.UI.ValueConverter;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Zaldato.TopologyEditor.UI.ViewModels
{
    /// <summary>
    /// View model over one topology editor. It exposes nodes, connections and element containers to
    /// the UI and raises PropertyChanged only when a manager or editor reference is replaced.
    /// </summary>
    public class TopologySource : ITopologySource, INotifyPropertyChanged
    {
        #region PropertyChanged
        /// <summary>
        /// Declare a event handler for the INotifyPropertyChanged interface
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Fields
        /// <summary>
        /// These four are internal rather than private, so other types in the assembly can read and
        /// replace them without raising PropertyChanged.
        /// </summary>
        internal ITopologyEditor topologyEditor;
        internal ITopologyFactory topologyFactory;
        internal ITopologyEditorInvoke topologyEditorInvoke;
        internal IConnectionCreator connectionCreator;
        /// <summary>
        /// The three collections are created once in the constructor and never replaced; callers
        /// see them only as IEnumerable through the properties below.
        /// </summary>
        ObservableCollection<INode> nodes;
        ObservableCollection<IConnection> connections;
        ObservableCollection<ElementContainerViewModel> elementContainers;

        TopologyChangeListener topologyChangeListener;

        #region Managers
        ISelectionManager selectionManager;
        IPositionManager positionManager;
        IViewParametersManager viewParametersManager;
        #endregion
        #endregion

        #region Properties

        /// <summary>
        /// Read straight from the editor on each access; this class never raises PropertyChanged
        /// for Status.
        /// </summary>
        public E_ONLINE_STATUS Status
        {
            get
            {
                return topologyEditor.Status;
            }
        }

        public ITopologyEditor TopologyEditor
        {
            get
            {
                return topologyEditor;
            }
            private set
            {
                // Notification fires only when the reference actually changes, so assigning the
                // same editor again is silent.
                if (topologyEditor != value)
                {
                    topologyEditor = value;
                    RaisePropertyChanged("TopologyEditor");
                }
            }
        }

        public ISelectionManager SelectionManager
        {
            get
            {
                return selectionManager;
            }
            private set
            {
                if (selectionManager != value)
                {
                    selectionManager = value;
                    RaisePropertyChanged("SelectionManager");
                }
            }
        }

        public IConnectionCreator ConnectionCreator
        {
            get
            {
                return connectionCreator;
            }
            private set
            {
                if (connectionCreator != value)
                {
                    connectionCreator = value;
                    RaisePropertyChanged("ConnectionCreator");
                }
            }
        }

        public IPositionManager PositionManager
        {
            get
            {
                return positionManager;
            }
            private set
            {
                if (positionManager != value)
                {
                    positionManager = value;
                    RaisePropertyChanged("PositionManager");
                }
            }
        }

        public IViewParametersManager ViewParametersManager
        {
            get
            {
                return viewParametersManager;
            }
            private set
            {
                if (viewParametersManager != value)
                {
                    viewParametersManager = value;
                    RaisePropertyChanged("ViewParametersManager");
                }
            }
        }

        /// <summary>
        /// Returns the live ObservableCollection, not a snapshot. Enumerating it while AddNode,
        /// RemoveNode or CreateAndAddNode change it throws, which is why RemoveNode copies
        /// Connections first.
        /// </summary>
        public IEnumerable<INode> Nodes
        {
            get
            {
                return this.nodes;
            }
        }

        public IEnumerable<IConnection> Connections
        {
            get
            {
                return this.connections;
            }
        }

        /// <summary>
        /// Read only container collection, use <see cref="ChangeContainers"/> to change the collection.
        /// </summary>
        public IEnumerable<ElementContainerViewModel> ElementContainers
        {
            get
            {
                return elementContainers;
            }
        }
        #endregion

        /// <summary>
        /// The order matters: FillCollections needs SelectionManager and PositionManager because
        /// CreateDeviceViewModel uses both. ChangeContainers needs elementContainers and
        /// ViewParametersManager to exist. ConnectionCreator and ViewParametersManager receive this
        /// instance before it is fully built.
        /// </summary>
        public TopologySource(ITopologyEditor topologyEditor, ITopologyFactory topologyFactory, ITopologyEditorInvoke topologyEditorInvoke)
        {
            TopologyEditor = topologyEditor;
            this.topologyFactory = topologyFactory;
            this.topologyEditorInvoke = topologyEditorInvoke;

            ConnectionCreator = new ConnectionCreator(this);
            SelectionManager = new SelectionManager();
            PositionManager = new PositionManager();
            ViewParametersManager = new ViewParametersManager(this);

            nodes = new ObservableCollection<INode>();
            connections = new ObservableCollection<IConnection>();
            elementContainers = new ObservableCollection<ElementContainerViewModel>();
            // With the collection still empty, a ContainerCount of 3 adds containers with indices
            // 0, 1 and 2.
            ChangeContainers(this.ViewParametersManager.ContainerCount);

            FillCollections();

            // Created last, after both collections are filled from the editor.
            this.topologyChangeListener = new TopologyChangeListener(this);
        }

        #region Public Interface

        /// <summary>
        /// A null node throws. A device-backed node is not added locally: only its device goes to
        /// the editor, and the node object itself is dropped here.
        /// </summary>
        public void AddNode(INode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException();
            }

            if (node.Content is ITopologyDevice)
            {
                topologyEditor.AddDevice(node.Content as ITopologyDevice);
            }
            else
            {
                nodes.Add(node);
            }
        }

        public void RemoveNode(INode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException();
            }

            // CanRemoveNode refuses every node that holds no device; such a node is removed below.
            if (node.Content is ITopologyDevice && !CanRemoveNode(node))
            {
                return;
            }

            // Connections touching the device are removed before the device itself. For topology
            // connections that removal goes through the invoke interface.
            if (node.Content is ITopologyDevice)
            {
                ITopologyDevice device = node.Content as ITopologyDevice;

                // CanRemoveDevice is checked again here even though CanRemoveNode already returned
                // true. If it now refuses, nothing is removed.
                if (this.topologyEditorInvoke.CanRemoveDevice(device.ID))
                {
                    List<IConnection> conns = new List<IConnection>(Connections);   // needs a copy, because RemoveConnection(IConnection connection) changes this.Connections
                    foreach (IConnection connection in conns)
                    {
                        ITopologyConnection conn = connection.Content as ITopologyConnection;

                        if (conn != null)
                        {
                            ITopologyDevice sourceDevice = topologyEditor.GetDeviceForPortID(conn.SourcePortID);
                            ITopologyDevice destinationDevice = topologyEditor.GetDeviceForPortID(conn.DestinationPortID);
                            // A connection counts as attached when either port resolves to a
                            // device with the same ID. Ports whose device cannot be resolved are
                            // ignored.
                            if ((sourceDevice != null && sourceDevice.ID == device.ID) || (destinationDevice != null && destinationDevice.ID == device.ID))
                            {
                                this.RemoveConnection(connection);
                            }
                        }
                    }

                    // For devices the local nodes collection is not changed in this method; only
                    // the editor is asked to remove the device.
                    this.topologyEditorInvoke.RemoveDevice(device.ID);
                }
            }

            else
            {
                nodes.Remove(node);
            }
        }

        /// <summary>
        /// Returns true only for a device-backed node whose every attached topology connection
        /// passes CanRemoveConnection, and whose device passes CanRemoveDevice. Any other node
        /// returns false. Example: a device with two connections, one of them refused, returns
        /// false without asking CanRemoveDevice.
        /// </summary>
        public bool CanRemoveNode(INode node)
        {
            bool retValue = false;

            if (node == null)
            {
                throw new ArgumentNullException();
            }

            if (node.Content is ITopologyDevice)
            {
                ITopologyDevice device = node.Content as ITopologyDevice;
                List<IConnection> conns = new List<IConnection>(Connections);
                foreach (IConnection connection in conns)
                {
                    ITopologyConnection conn = connection.Content as ITopologyConnection;

                    if (conn != null)
                    {
                        ITopologyDevice sourceDevice = topologyEditor.GetDeviceForPortID(conn.SourcePortID);
                        ITopologyDevice destinationDevice = topologyEditor.GetDeviceForPortID(conn.DestinationPortID);
                        if ((sourceDevice != null && sourceDevice.ID == device.ID) || (destinationDevice != null && destinationDevice.ID == device.ID))
                        {
                            if (!this.CanRemoveConnection(connection))
                            {
                                // retValue is still false here, so this is an early refusal.
                                return retValue;
                            }
                        }
                    }
                }

                if (this.topologyEditorInvoke.CanRemoveDevice(device.ID))
                {
                    return true;
                }
            }

            return retValue;
        }

        public void AddConnection(IConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException();
            }

            // Falls das Content schon ein TopologyConnection ist muss die Methode create des Transfers aufgerufen werden:
            if (connection.Content is ITopologyConnection)
            {
                // Both port IDs must resolve to devices, otherwise ArgumentNullException is
                // thrown. If CanCreateConnection refuses, the call simply does nothing, and the
                // local connections collection is not touched either way.
                ITopologyConnection topologyConnection = connection.Content as ITopologyConnection;
                ITopologyDevice sourceDevice = topologyEditor.GetDeviceForPortID(topologyConnection.SourcePortID);
                ITopologyDevice destinationDevice = topologyEditor.GetDeviceForPortID(topologyConnection.DestinationPortID);

                if (sourceDevice != null && destinationDevice != null)
                {
                    if (this.topologyEditorInvoke.CanCreateConnection(sourceDevice.ID, topologyConnection.SourcePortID, destinationDevice.ID, topologyConnection.DestinationPortID))
                    {
                        this.topologyEditorInvoke.CreateConnection(sourceDevice.ID, topologyConnection.SourcePortID, destinationDevice.ID, topologyConnection.DestinationPortID);
                    }
                }
                else
                {
                    throw new ArgumentNullException();
                }
            }
            // sonst wird sie zumindestens in die ObservableCollection hinzugefuegt:
            else
            {
                connections.Add(connection);
            }
        }

        /// <summary>
        /// A refused removal of a topology connection is ignored silently; callers that need to
        /// know should call CanRemoveConnection first.
        /// </summary>
        public void RemoveConnection(IConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException();
            }

            // Falls das Content schon ein TopologyConnection ist muss die Methode delete des Transfers aufgerufen werden:
            if (connection.Content is ITopologyConnection)
            {
                ITopologyConnection topologyConnection = connection.Content as ITopologyConnection;
                if (this.topologyEditorInvoke.CanRemoveConnection(topologyConnection.ID))
                {
                    this.topologyEditorInvoke.RemoveConnection(topologyConnection.ID);
                }
            }
            // sonst wird sie zumindestens in die ObservableCollection entfernt:
            else
            {
                connections.Remove(connection);
            }
        }

        /// <summary>
        /// Returns false for any connection that is not topology-backed, even though
        /// RemoveConnection would still remove such a connection from the local collection.
        /// </summary>
        public bool CanRemoveConnection(IConnection connection)
        {
            bool retValue = false;

            if (connection == null)
            {
                throw new ArgumentNullException();
            }

            if (connection.Content is ITopologyConnection)
            {
                ITopologyConnection topologyConnection = connection.Content as ITopologyConnection;

                return this.topologyEditorInvoke.CanRemoveConnection(topologyConnection.ID);
            }

            return retValue;
        }

        /// <summary>
        /// Skipped entirely when no invoke interface was supplied. Otherwise the combined positions
        /// and plugin string from GetUIParameters is handed over.
        /// </summary>
        public void SaveUIParameters()
        {
            if (this.topologyEditorInvoke != null)
            {
                string s = GetUIParameters();
                this.topologyEditorInvoke.SetUIParameters(s);
            }
        }

        public void SetUIParameters(string data)
        {
            // es gibt nichts zum Einlesen vorhanden
            if (data == null || data == string.Empty)
            {
                return;
            }

            // Expected layout is position XML, the separator, then plugin parameters. Example:
            // "<xml/>###PARAMETERS###abc" gives "<xml/>" to the UI and "abc" to the plugin. The
            // split uses the first separator found, so later occurrences stay in the plugin part.
            string uiParameters = string.Empty;
            string plugInParameters = string.Empty;

            // bestimme Daten fuer den Plugin und die UI 
            if (data.Contains("###PARAMETERS###"))
            {
                uiParameters = data.Substring(0, data.IndexOf("###PARAMETERS###"));
                plugInParameters = data.Substring(data.IndexOf("###PARAMETERS###") + "###PARAMETERS###".Length);
            }
            else
            {
                // Without a separator the whole string is treated as UI data, and the plugin
                // receives the empty string.
                uiParameters = data;
            }

            // This runs before the XML is parsed, so the plugin gets its parameters even when the
            // position data turns out to be unreadable.
            topologyEditor.TopologyPlugin.SetParameters(plugInParameters);

            try
            {
                StringReader positionsReader = new StringReader(uiParameters);
                // The reader refuses DTDs and resolves no external resources while reading the
                // stored positions.
                XmlReaderSettings readerSettings = new XmlReaderSettings
                {
                    DtdProcessing = DtdProcessing.Prohibit,
                    XmlResolver = null
                };
                XmlReader positionsXmlReader = XmlReader.Create(positionsReader, readerSettings);
                XmlSerializer positionsSerializer = new XmlSerializer(typeof(List<UIElementPosition>));
                // When data begins with the separator, as GetUIParameters produces when there are
                // no positions, uiParameters is empty. Deserialize then throws, the catch below
                // absorbs it, and no positions are loaded.
                List<UIElementPosition> uiElementPositionList = (List<UIElementPosition>)positionsSerializer.Deserialize(positionsXmlReader);

                // Positions only go into PositionManager; nodes that already exist are not moved
                // here. They are applied when CreateDeviceViewModel later builds a device with a
                // matching ID.
                if (uiElementPositionList != null && uiElementPositionList.Count > 0)
                {
                    foreach (UIElementPosition uiElement in uiElementPositionList)
                    {
                        this.PositionManager.AddUIElementPosition(uiElement);
                    }
                }
            }
            catch (Exception)
            {
                // Fehler wird bewusst abgefangen
                // es soll nicht gestoppt werden beim Lesen der UIParameter
                // Falls Daten defekt oder fehlen uebernehmen wir die Defaultwerte (also bleibt die UI so stehen)
            }

        }

        public void UpdateViewParameters()
        {
            this.ViewParametersManager.UpdateViewParameters();
        }

        /// <summary>
        /// Growing appends containers whose Index continues from the current count. Shrinking
        /// removes every container with Index &gt;= countContainer. Example: 3 containers and
        /// countContainer 1 removes indices 1 and 2. An equal count removes nothing, and 0 removes
        /// all. Nodes keep their ElementContainerIndex either way.
        /// </summary>
        public void ChangeContainers(int countContainer)
        {
            if (this.ElementContainers.Count() < countContainer)
            {
                for (int i = this.ElementContainers.Count(); i < countContainer; i++)
                {
                    this.elementContainers.Add(new ElementContainerViewModel(this, i));
                }
            }
            else
            {
                var removeList = this.elementContainers.Where(x => x.Index >= countContainer).ToList();
                foreach (var x in removeList)
                {
                    this.elementContainers.Remove(x);
                }
            }
        }

        /// <summary>
        /// Pure pass-through to the invoke interface, with no handling of its result.
        /// </summary>
        public EnumMessageBoxResult MessageBoxShow(string messageBoxText, string caption, EnumMessageBoxButton button, EnumMessageBoxImage icon)
        {
            return this.topologyEditorInvoke.MessageBoxShow(messageBoxText, caption, button, icon);
        }

        public void CallHelp()
        {
            this.topologyEditorInvoke.CallHelp();
        }

        /// <summary>
        /// Empties only the local node and connection collections; the editor's model and the
        /// element containers are left unchanged.
        /// </summary>
        public void TopologySourceClear()
        {
            nodes.Clear();
            connections.Clear();
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Devices must be added before connections, because CreateConnectionViewModel finds its
        /// port view models by searching nodes. In the reverse order Source and Destination would
        /// stay null.
        /// </summary>
        void FillCollections()
        {
            foreach (ITopologyDevice device in topologyEditor.Devices)
            {
                CreateAndAddNode(device);
            }

            foreach (ITopologyConnection connection in topologyEditor.Connections)
            {
                CreateAddConnection(connection);
            }
        }

        /// <summary>
        /// Appends without checking whether a view model for the same connection already exists.
        /// </summary>
        internal void CreateAddConnection(ITopologyConnection connection)
        {
            ConnectionViewModel connectionNode = CreateConnectionViewModel(connection);
            this.connections.Add(connectionNode);
        }

        internal void CreateAndAddNode(ITopologyDevice device)
        {
            DeviceViewModel deviceNode = CreateDeviceViewModel(device);
            this.nodes.Add(deviceNode);
        }

        internal ConnectionViewModel CreateConnectionViewModel(ITopologyConnection connection)
        {
            // The connection view model shares this source's SelectionManager, like the device and
            // port view models below.
            ConnectionViewModel newConnNode = new ConnectionViewModel
            {
                Content = connection,
                SelectionManager = SelectionManager,
            };
            FillConnectionViewModelPorts(connection, newConnNode);

            return newConnNode;
        }

        internal DeviceViewModel CreateDeviceViewModel(ITopologyDevice device)
        {
            DeviceViewModel newDeviceNode = new DeviceViewModel
            {
                Content = device,
                SelectionManager = SelectionManager
            };

            // First case: a saved position for this device ID is applied and then removed from
            // PositionManager, so each stored position is used at most once.
            IUIElementPosition uiElementPosition = this.PositionManager.FindUIElementPositionForElementID(device.ID);
            if (uiElementPosition != null)
            {
                newDeviceNode.X = uiElementPosition.X;
                newDeviceNode.Y = uiElementPosition.Y;
                newDeviceNode.ElementContainerIndex = (int)uiElementPosition.Index;

                this.PositionManager.RemoveUIElementPosition(uiElementPosition);
            }
            else if (device.ID == this.topologyEditor.LastDroppedDeviceID)
            {
                // Second case: the newest dropped device takes the position stored under the fixed
                // key "DroppedRefID". That entry and LastDroppedDeviceID are then cleared. If the
                // entry is missing, no position is assigned at all and the automatic placement
                // below is skipped.
                IUIElementPosition lastDropped = this.PositionManager.FindUIElementPositionForElementID("DroppedRefID");
                if (lastDropped != null)
                {
                    newDeviceNode.X = lastDropped.X;
                    newDeviceNode.Y = lastDropped.Y;
                    newDeviceNode.ElementContainerIndex = (int)lastDropped.Index;

                    this.PositionManager.RemoveUIElementPosition(lastDropped);
                    this.topologyEditor.LastDroppedDeviceID = null;
                }
            }
            else   // die beiden obigen if's tun die Werte der gespeicherten Parameter zuweisen, fallse der else ausgeloest wird, hat man neue Devices, die geaddet wurden, die noch keine Parameter besitzen oder die Info des letzten Devices des Drop's
            {
                int posCount = 10;    // maximale Anzahl von Devices nebeneinader (wenn man hoeher einstellt gehen sie dem Container verloren)
                double newPosX = 0.0;  // die Anfangskoordinate des letzten Devices
                int containerIndex = 0;  // erster Container
                // Third case: automatic placement. Y is never set here. With no existing nodes the
                // device lands at X 0 in container 0. Otherwise containers are tried in order 0,
                // 1, 2 and so on until one fits.
                if (this.nodes != null && this.nodes.Count > 0)
                {
                    bool fertig = false;
                    while (!fertig)
                    {
                        List<INode> sortList = this.nodes.Where(n => n.ElementContainerIndex == containerIndex).OrderByDescending(n => n.X).ToList(); // sortiere nach Containsreigenfolge und dann nach X-Koordinate 
                        // An index with no nodes ends the search, so the loop always stops: with
                        // finitely many nodes some index is always empty. The new device gets X 0
                        // there.
                        if (sortList.Count == 0)   // hat das Plugin diesem Device einen Container zugewiesen, unter den bisherigen Devices jedoch nicht vorhanden, wir uebernehmen ihn (ich glaube das ist ehere im Sinne des Plugin-Erstellers)
                        {
                            fertig = true;
                            break;
                        }
                        else if (sortList.Count > 0 && sortList.Count <= posCount - 1)  // kann im ersten Container sich befinden
                        {
                            bool hasConnections = false;
                            if (this.connections != null && this.connections.Count > 0)
                            {
                                // Checks, by reference, whether any port child of any node in this
                                // container is the Source or Destination of any existing
                                // connection.
                                hasConnections = sortList.Exists(n => ((n as IContainerNode).Children).ToList().Exists(
                             p => this.connections.ToList().Exists(c => c.Source == p || c.Destination == p)));
                            }
                            // falls man die Connection implementiert ergeben sich Ueberlappungen dieses Devices mit denen der Vorhandenen, also sucht man einen freien Container
                            if (!hasConnections) // im ersten Container sind noch Devices ohne Connection
                            {
                                INode lastRight = sortList[0];    // das Device mit der groesste X-Koordinate
                                // sortList is ordered by descending X, so index 0 is the rightmost
                                // node. Example: nodes at X 0 width 100 and X 101 width 80 give
                                // newPosX = 101 + 80 + 1 = 182 in the same container.
                                newPosX = lastRight.X + lastRight.Width + 1;   // wir setzen die Anfangskoordinaten setzen es mit 1 versetzt ein
                                fertig = true;
                                break;
                            }
                        }
                        // Reached when the container is full or has connected devices; the search
                        // moves on to the next index.
                        containerIndex += 1;  // nichts gefunden, also gehen wir im naechsten Container suche
                    }
                }
                newDeviceNode.X = newPosX;
                newDeviceNode.ElementContainerIndex = containerIndex;
            }

            // One port view model per device port, added as a child so that FindPort and
            // FindPortInDevice can locate it by port ID. It also carries the shared
            // ConnectionCreator.
            foreach (ITopologyDevicePort port in device.Ports)
            {
                PortViewModel newPortNode = new PortViewModel
                {
                    Content = port,
                    SelectionManager = SelectionManager,
                    ConnectionCreator = this.connectionCreator,
                };
                newDeviceNode.AddChild(newPortNode);
            }

            return newDeviceNode;
        }
        internal void FillConnectionViewModelPorts(ITopologyConnection connection, ConnectionViewModel newConnNode)
        {
            // Either end stays null when no port with that ID exists yet among the current nodes.
            newConnNode.Source = FindPort(connection.SourcePortID);
            newConnNode.Destination = FindPort(connection.DestinationPortID);
        }

        internal DeviceViewModel FindDeviceNodeForPortID(string id)
        {
            // Returns the first device view model, in node order, that owns a port with this ID,
            // or null.
            return this.nodes.OfType<DeviceViewModel>().FirstOrDefault(d => FindPortInDevice(id, d) != null);
        }

        internal PortViewModel FindPort(string id)
        {
            // Searches every port of every device view model and returns the first match by port
            // ID, or null. With duplicate port IDs the earlier node in the collection wins.
            return this.nodes.OfType<DeviceViewModel>().SelectMany(d => d.Children).OfType<PortViewModel>().
                FirstOrDefault(p =>
                {
                    ITopologyDevicePort port = p.Content as ITopologyDevicePort;
                    if (port != null && port.ID == id)
                    {
                        return true;
                    }
                    return false;
                });
        }

        internal PortViewModel FindPortInDevice(string id, DeviceViewModel d)
        {
            return d.Children.OfType<PortViewModel>().
                    FirstOrDefault(p =>
                    {
                        ITopologyDevicePort port = p.Content as ITopologyDevicePort;
                        if (port != null && port.ID == id)
                        {
                            return true;
                        }
                        return false;
                    });
        }

        internal DeviceViewModel FindDeviceNodeForDeviceID(string id)
        {
            // Matches by device ID, whereas the next two lookups compare the Content object by
            // reference.
            return this.nodes.OfType<DeviceViewModel>().FirstOrDefault(d => (d.Content as ITopologyDevice).ID == id);
        }

        internal DeviceViewModel FindDeviceViewModelForDevice(ITopologyDevice device)
        {
            return this.nodes.OfType<DeviceViewModel>().FirstOrDefault(d => d.Content == device);
        }

        internal ConnectionViewModel FindConnectionViewModelForConnection(ITopologyConnection connection)
        {
            return this.connections.OfType<ConnectionViewModel>().FirstOrDefault(c => c.Content == connection);
        }

        /// <summary>
        /// Stellt ein String her, in dem die Element-Positionen als XML serialisiert sind, gefolgt vom Trenner und den Parametern des Plugins
        /// </summary>
        /// <returns>Den gesamten UIParameter-String</returns>
        string GetUIParameters()
        {
            string uiParameters = string.Empty;
            string pos = string.Empty;
            string plugInParameters = string.Empty;

            // Nodes record ID, X, Y and container index. Connections record only ID, X and Y, so
            // their Index keeps its default value.
            List<UIElementPosition> positions = new List<UIElementPosition>();

            // Collect positions of devices
            if (Nodes != null)
            {
                foreach (INode node in Nodes)
                {
                    if (node.Content != null && node.Content is ITopologyElement)
                    {
                        ITopologyElement nodeContent = node.Content as ITopologyElement;

                        UIElementPosition uiElement = new UIElementPosition();
                        uiElement.ID = nodeContent.ID;
                        uiElement.X = node.X;
                        uiElement.Y = node.Y;
                        uiElement.Index = node.ElementContainerIndex;

                        positions.Add(uiElement);
                    }
                }
            }

            // Collect positions of connections
            if (Connections != null)
            {
                foreach (IConnection connection in Connections)
                {
                    if (connection.Content != null && connection.Content is ITopologyElement)
                    {
                        ITopologyElement nodeContent = connection.Content as ITopologyElement;

                        UIElementPosition uiElement = new UIElementPosition();
                        uiElement.ID = nodeContent.ID;
                        uiElement.X = connection.X;
                        uiElement.Y = connection.Y;

                        positions.Add(uiElement);
                    }
                }
            }

            // serialisiert die Koordinaten der UI-Elemente
            if (positions.Count > 0)
            {
                // Only serialized when at least one position exists; otherwise pos stays empty and
                // the result begins with the separator.
                XmlSerializer positionsSerializer = new XmlSerializer(typeof(List<UIElementPosition>));
                StringWriter positionsWriter = new StringWriter();
                positionsSerializer.Serialize(positionsWriter, positions);
                pos = positionsWriter.ToString();
            }

            // holt die Parameter vom Plugin
            plugInParameters = this.topologyEditor.TopologyPlugin.GetParameters();
            // The separator is always written, even when both parts are empty. This keeps the
            // string splittable by SetUIParameters, which cuts at the first separator.
            uiParameters = pos + "###PARAMETERS###" + plugInParameters;
            return uiParameters;
        }

        /// <summary>
        /// Raise the specified <see cref="E:PropertyChanged">PropertyChanged</see> on this object instance.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            // Copying the handler first means an unsubscribe between the null check and the call
            // cannot leave a null delegate being invoked.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        #endregion
    }
}
