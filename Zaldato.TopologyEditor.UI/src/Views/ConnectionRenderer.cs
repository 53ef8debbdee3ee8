/*
 * Draws every topology connection as an orthogonal WPF path on a canvas, routing each one through
 * horizontal connection slots of the element containers it passes. A listener on the model's
 * topology triggers Refresh, which clears the drawn paths, the per-slot record of claimed
 * horizontal spans and the per-container slot counts. For each connection it then computes corner
 * points, claims a slot span in each container and builds a path with small arcs where a vertical
 * run crosses a claimed span. Afterwards it pushes the number of slots each container needed to
 * its view model and lays out the parent TopologyCanvas again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Zaldato.TopologyEditor.UI.ViewModels;
using Zaldato.TopologyEditor.UI.Interface;
using System.Windows.Threading;

namespace Zaldato.TopologyEditor.UI.Views
{
    /// <summary>
    /// Children hold only ConnectionView elements, one per drawable connection, and are replaced
    /// wholesale on every Refresh.
    /// </summary>
    public class ConnectionRenderer : Canvas
    {
        /// <summary>
        /// Registered in the static constructor; its change callback rebuilds the topology
        /// listener.
        /// </summary>
        public static DependencyProperty ModelProperty;

        private TopologySourceChangeListener topologySourceListener;

        /// <summary>
        /// Maps each claimed slot to the horizontal spans routed through it, each a zero-height
        /// Rect at the slot's center Y; a slot absent from the map counts as unused. It is filled
        /// while points are computed in Refresh and read both to pick free slots and to place
        /// crossing arcs.
        /// </summary>
        private Dictionary<ConnectionSlotViewModel, List<Rect>> connectionSlotUsage = new Dictionary<ConnectionSlotViewModel, List<Rect>>();
        /// <summary>
        /// Per container index, the largest number of slots examined by any slot search in the
        /// current Refresh, applied to the containers once all connections are routed.
        /// </summary>
        private Dictionary<int, int> containerSlotCount = new Dictionary<int, int>();
        private ConnectionGaps connectionGaps = null;

        /// <summary>
        /// Returns the same dictionary instance the renderer works on, so readers see it cleared
        /// and refilled on each Refresh.
        /// </summary>
        public Dictionary<ConnectionSlotViewModel, List<Rect>> ConnectionSlotUsage
        {
            get
            {
                return connectionSlotUsage;
            }
        }

        /// <summary>
        /// Points the default style lookup at this type and registers the Model property together
        /// with its change callback.
        /// </summary>
        static ConnectionRenderer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ConnectionRenderer), new FrameworkPropertyMetadata(typeof(ConnectionRenderer)));
            ConnectionRenderer.ModelProperty = DependencyProperty.Register("Model", typeof(TopologyEditorViewModel), typeof(ConnectionRenderer), new FrameworkPropertyMetadata(new PropertyChangedCallback(model_PropertyChanged)));
        }

        public TopologyEditorViewModel Model
        {
            get { return (TopologyEditorViewModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        public ConnectionRenderer()
        {
            connectionGaps = new ConnectionGaps(this);

            // Raising CanExecuteChanged after each layout pass lets the delete command re-evaluate
            // whenever the view lays out again; nothing happens until a Model with that command is
            // set.
            LayoutUpdated += delegate(object s, EventArgs e)
            {                
                if (Model != null && Model.DeleteElementCommand != null)
                {
                    Model.DeleteElementCommand.RaiseCanExecuteChanged();
                }
            };
        }

        /// <summary>
        /// Detaches the previous listener on every Model change and starts a new one only when a
        /// non-null Model is set.
        /// </summary>
        private static void model_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ConnectionRenderer renderer = d as ConnectionRenderer;

            if (renderer != null)
            {
                renderer.InitTopologySourceListener();
            }
        }

        /// <summary>
        /// Unhooks the previous listener first, so a replaced topology no longer triggers refreshes
        /// of this renderer; a Model without a Topology leaves no listener at all.
        /// </summary>
        private void InitTopologySourceListener()
        {
            if (topologySourceListener != null)
            {
                topologySourceListener.TopologySourceChanged -= new EventHandler(topologySourceListener_TopologySourceChanged);
                topologySourceListener = null;
            }

            if (this.Model != null && this.Model.Topology != null)
            {
                topologySourceListener = new TopologySourceChangeListener(this.Model.Topology);
                topologySourceListener.TopologySourceChanged += new EventHandler(topologySourceListener_TopologySourceChanged);
            }
        }

        /// <summary>
        /// With a WPF Application present, Refresh is queued on its dispatcher at Input priority
        /// instead of running inside the change notification, and each notification queues its own
        /// Refresh. Without an Application it runs synchronously on the calling thread.
        /// </summary>
        private void topologySourceListener_TopologySourceChanged(object sender, EventArgs e)
        {
            if (System.Windows.Application.Current != null)
            {
                Action refreshAction = delegate()
                {
                    Refresh(sender, e);
                };
                System.Windows.Application.Current.Dispatcher.BeginInvoke(refreshAction, DispatcherPriority.Input, new Object[] { });
                return;
            }

            Refresh(sender, e);
        }

        private void Refresh(object sender, EventArgs e)
        {
            // A change raised by a port while nothing is selected redraws only when that port is
            // the last child of the last topology node; every other such port change returns
            // without touching the drawn paths.
            if (sender is PortViewModel)
            {
                PortViewModel tempport = sender as PortViewModel;                
                if (tempport.SelectionManager.LastSelectedItem == null)
                {
                    bool tempBoolIsLastPort = false;                    
                    INode tempLeafDevice = this.Model.Topology.Nodes.LastOrDefault<INode>();
                    if (tempLeafDevice != null)
                    {
                        // A last node that is not a DeviceViewModel has no last port to match.
                        DeviceViewModel tempDevice = tempLeafDevice as DeviceViewModel;
                        if (tempDevice != null && tempDevice.Children.Count() > 0
                            && tempDevice.Children.Last<INode>() == sender)
                        {
                            tempBoolIsLastPort = true;
                        }

                    }

                    if (!tempBoolIsLastPort)
                    {
                        return;
                    }
                    
                }
            }
            // (re)draw connection paths
            this.Children.Clear();
            // Usage and counts start empty each time, so connections re-claim slots in
            // Topology.Connections order and earlier connections get the lower slots.
            connectionSlotUsage.Clear();
            containerSlotCount.Clear();
            if (this.Model != null && this.Model.Topology != null)
            {
                IEnumerable<IConnection> tempConnections = this.Model.Topology.Connections;

                foreach (IConnection tempConnection in tempConnections)
                {
                    List<Dictionary<Point, int>> points = GetPointsForConnection(tempConnection);
                                                                                
                    // Null means some container had no fitting slot, and an empty list means an
                    // endpoint has no enclosing container; either way no view is added for that
                    // connection.
                    if (points != null && points.Count > 0)
                    {
                        ConnectionView path = new ConnectionView() { DataContext = tempConnection, Path = CreatePathForConnection(points) };
                        this.Children.Add(path);
                    }
                }

                // Runs after all connections, so each container receives the maximum slot count
                // any search needed during this pass.
                UpdateContainerSlotCount();
                
                // Forces an immediate layout pass of the enclosing TopologyCanvas, if there is
                // one, after the slot counts have changed.
                TopologyCanvas topoCanvas = UIHelper.FindParent<TopologyCanvas>(this);
                if (topoCanvas != null)
                {
                    topoCanvas.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// For a recorded index whose container is missing, the topology is asked for index + 1
        /// containers until a container with that index exists.
        /// </summary>
        private void UpdateContainerSlotCount()
        {
            foreach (int containerIndex in containerSlotCount.Keys)
            {              
                ElementContainerViewModel container = this.Model.Topology.ElementContainers.FirstOrDefault(ec => ec.Index == containerIndex);
                do
                {
                    if (container == null)
                    {
                        this.Model.Topology.ChangeContainers(containerIndex + 1);
                        container = this.Model.Topology.ElementContainers.FirstOrDefault(ec => ec.Index == containerIndex);
                    }
                }
                while (container == null);

                container.SetCountConnectionSlots(containerSlotCount[containerIndex]);
            }
        }

        /// <summary>
        /// Builds one figure of straight segments through the points, where each entry holds a
        /// single point mapped to its container index. Only vertical runs (equal X, distinct
        /// points) are checked for crossings, against slots of the target point's container and of
        /// the container before it. Each crossing becomes a line stopping 3 units short of the
        /// crossing Y plus an arc to 3 units beyond it, so the path hops over the span. Example:
        /// going down from Y 10 to 50 past a span at Y 30 gives a line to 27, an arc to 33, then a
        /// line to 50.
        /// </summary>
        private Path CreatePathForConnection(List<Dictionary<Point, int>> points)
        {

            Path tempPath = new Path();
            PathFigure tempFigure = new PathFigure();
            tempFigure.StartPoint = points[0].First().Key;
            for (int i = 1; i < points.Count; i++)
            {
                Point tempPoint1 = points[i - 1].First().Key;
                Point tempPoint2 = points[i].First().Key;
                int tempPoint2Container = points[i].First().Value;

                if (tempPoint2.X == tempPoint1.X)
                {
                    if (tempPoint2 != tempPoint1)
                    {
                        List<Point> intersectPoints = FindIntersectPoints(tempPoint1, tempPoint2, tempPoint2Container);

                        // At the later point of connection (Input)
                        if (tempPoint2Container > 0) 
                        {
                            intersectPoints.AddRange(FindIntersectPoints(tempPoint1, tempPoint2, tempPoint2Container - 1));
                        }

                        if (intersectPoints.Count > 0)
                        {                            
                            double tempArcLength = 3;

                            // Upward runs negate the offset and visit crossings from highest Y to
                            // lowest, so each hop starts on the side the path arrives from; going
                            // up from 50 to 10 past 30 draws a line to 33 and an arc to 27.
                            if (tempPoint2.Y < tempPoint1.Y)
                            {
                                // get arcs increasing
                                tempArcLength = tempArcLength * -1;

                                //sort by y desc
                                intersectPoints = intersectPoints.OrderByDescending(p => p.Y).ToList();
                            }
                            else
                            {
                                // sort by y
                                intersectPoints = intersectPoints.OrderBy(p => p.Y).ToList();
                            }

                            foreach (Point tempIntersectPoint in intersectPoints)
                            {
                                LineSegment tempMiddle = new LineSegment();
                                tempMiddle.Point = new Point(tempPoint2.X, tempIntersectPoint.Y - tempArcLength);
                                tempFigure.Segments.Add(tempMiddle);

                                // Every hop uses the same radius and sweep direction; its
                                // endpoints lie 6 units apart, so WPF enlarges the 2 by 2 radius
                                // until the arc spans them.
                                ArcSegment temparc = new ArcSegment(new Point(tempPoint2.X, tempIntersectPoint.Y + tempArcLength), new Size(2,2), 0, true, SweepDirection.Counterclockwise,false);
                                tempFigure.Segments.Add(temparc);
                            }
                           
                        }
                    }
                    // The straight segment to the target point follows any hops and is also added
                    // when both points are equal.
                    LineSegment tempSegment = new LineSegment();
                    tempSegment.Point = tempPoint2;
                    tempFigure.Segments.Add(tempSegment);

                }
                else
                {
                    LineSegment tempSegment = new LineSegment();
                    tempSegment.Point = tempPoint2;
                    tempFigure.Segments.Add(tempSegment);
                }
            }

            PathGeometry tempGeometry = new PathGeometry();
            tempGeometry.Figures = new PathFigureCollection();
            tempGeometry.Figures.Add(tempFigure);

            tempPath.Data = tempGeometry;

            return tempPath;
        }

        /// <summary>
        /// Returns the corner points of a connection's route, each wrapped in a one-entry
        /// dictionary holding the point and the container index it belongs to. An empty list means
        /// the source or destination port lies in no container node. Null means a container on the
        /// way had no fitting slot; spans already claimed in earlier containers stay recorded in
        /// that case.
        /// </summary>
        private List<Dictionary<Point, int>> GetPointsForConnection(IConnection connection)
        {
            List<Dictionary<Point, int>> listPoints = new List<Dictionary<Point, int>>();

            // The owning container is the first IContainerNode among the topology's nodes whose
            // children include the port.
            IContainerNode tempSourceContainer = this.Model.Topology.Nodes.OfType<IContainerNode>().FirstOrDefault(n => n.Children.Contains(connection.Source));
            IContainerNode tempDestinationContainer = this.Model.Topology.Nodes.OfType<IContainerNode>().FirstOrDefault(n => n.Children.Contains(connection.Destination));

            if (tempSourceContainer != null && tempDestinationContainer != null)
            {
                IContainerNode startContainer;
                Point startPoint;
                IContainerNode endContainer;
                Point endPoint;

                // With equal container indexes the source stays the start point.
                if (tempSourceContainer.ElementContainerIndex <= tempDestinationContainer.ElementContainerIndex)
                {
                    startContainer = tempSourceContainer;
                    startPoint = connection.Source.TopologyCanvasPosition;
                    endContainer = tempDestinationContainer;
                    endPoint = connection.Destination.TopologyCanvasPosition;
                }
                else
                {
                    // Verbindung geht entgegen des Pfeils - am besten immer Source links, Destination rechts
                    startContainer = tempDestinationContainer;
                    startPoint = connection.Destination.TopologyCanvasPosition;
                    endContainer = tempSourceContainer;
                    endPoint = connection.Source.TopologyCanvasPosition;
                }

                // Die Verbindung soll in möglichst schlichten Segmenten von einem Container 
                // zum nächsten laufen. Die Y-Position des oberen Segments liegt dabei immer unter
                // dem horizontal ausgerichteten Endpunkt der Verbindung. Das untere Segment liegt
                // dagegen immer genau auf dem horizontal verlaufenden Endpunkt.
                // Hat die Verbindung Hinweg-Charakter, bekommen wir auch nur ein Segment zurück.
                int startContainerIndex = startContainer.ElementContainerIndex;
                int endContainerIndex = endContainer.ElementContainerIndex;

                // For a route from container 0 to container 1 the list becomes start, (start X,
                // slot Y in 0), (gap X, slot Y in 0), (gap X, slot Y in 1), (end X, slot Y in 1),
                // end, giving alternating vertical and horizontal runs.
                double cornerX = startPoint.X;
                listPoints.Add(new Dictionary<Point, int>() { { startPoint, startContainerIndex } });

                for (int containerIndex = startContainerIndex; containerIndex <= endContainerIndex; containerIndex++)
                {
                    double currentX;

                    // Hinweg
                    if (endContainerIndex == containerIndex)
                    {                        
                        currentX = endPoint.X;
                    }
                    // Artikulation
                    else
                    {
                        // Between containers the route turns at the gap X that connectionGaps
                        // reports for the next container, searched from the current corner X.
                        currentX = connectionGaps.GetMinFreeGapX(cornerX, containerIndex + 1);
                    }

                    // Claims a slot none of whose recorded spans intersects the span from cornerX
                    // to currentX at that slot's center Y.
                    ConnectionSlotViewModel connectionSlot = FindFreeConnectionSlotTemp(cornerX, currentX, containerIndex);

                    // Zielcontainer unter aktuellem Container wird duch Größenbeschränkungen verdeckt, Zieleingang ist nicht sichtbar
                    if (connectionSlot == null)
                    {
                        return null;
                    }

                    // Routing follows the vertical middle of the slot, using the position and
                    // height that ConnectionSlotView writes into the slot's view model.
                    double routingY = connectionSlot.TopologyCanvasPosition.Y + (connectionSlot.Height / 2);
                    Point startToConnectionSlotPosition = new Point(cornerX, routingY);
                    Point connectionSlotPositionToNext = new Point(currentX, routingY);

                    listPoints.Add(new Dictionary<Point, int>() { { startToConnectionSlotPosition, containerIndex } });
                    listPoints.Add(new Dictionary<Point, int>() { { connectionSlotPositionToNext, containerIndex } });

                    // The span is stored as a zero-height Rect from this corner to the next turn;
                    // later slot searches and crossing checks test against it.
                    Rect newUsedRect = new Rect(startToConnectionSlotPosition, connectionSlotPositionToNext);
                    AddUsedRectangle(connectionSlot, newUsedRect);


                    if (endContainerIndex == containerIndex)
                    {
                        listPoints.Add(new Dictionary<Point, int>() { { endPoint, containerIndex } });
                    }
                    cornerX = currentX;
                }
            }

            return listPoints;
        }

        /// <summary>
        /// Creates the list on the first claim of a slot, so being a key is what marks a slot as
        /// used.
        /// </summary>
        private void AddUsedRectangle(ConnectionSlotViewModel freeConnectionSlot, Rect usedRect)
        {
            if (!connectionSlotUsage.ContainsKey(freeConnectionSlot))
            {
                connectionSlotUsage[freeConnectionSlot] = new List<Rect>();
            }

            connectionSlotUsage[freeConnectionSlot].Add(usedRect);
        }

        /// <summary>
        /// Looks up a slot for a direct run from source X to destination X within the source's
        /// container, returning null when the source has no container or no slot fits.
        /// </summary>
        private ConnectionSlotViewModel FindFreeConnectionSlot(IConnection connection)
        {
            // Aus Container oben (Source) in Container unten (Dest)
            IContainerNode tempContainer = this.Model.Topology.Nodes.OfType<IContainerNode>().FirstOrDefault(n => n.Children.Contains(connection.Source));
            if (tempContainer != null)
            {
                ConnectionSlotViewModel freeSlot = FindFreeConnectionSlotTemp(connection.Source.TopologyCanvasPosition.X, connection.Destination.TopologyCanvasPosition.X, tempContainer.ElementContainerIndex);
                if (freeSlot != null)
                {
                    return freeSlot;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first slot in ConnectionSlots order that is unused or whose recorded spans
        /// all miss the requested span at its center Y, or null when none fits. A missing container
        /// is created first by asking the topology for containerIndex + 1 containers until one with
        /// that index appears.
        /// </summary>
        private ConnectionSlotViewModel FindFreeConnectionSlotTemp(double x1, double x2, int containerIndex)
        {
            ElementContainerViewModel container = null;
            do
            {
                container = this.Model.Topology.ElementContainers.FirstOrDefault(ec => ec.Index == containerIndex);
                if (container == null)
                {
                    this.Model.Topology.ChangeContainers(containerIndex + 1);
                }
            }
            while (container == null);

            ConnectionSlotViewModel result = null;
            // Counts the slots examined including the chosen one; with three slots where the
            // second fits, the count ends at 2.
            int scannedSlots = 0;

            foreach (ConnectionSlotViewModel viewModel in container.ConnectionSlots)
            {
                scannedSlots++;

                if (!connectionSlotUsage.ContainsKey(viewModel))
                {
                    result = viewModel; break;
                }
                else
                {
                    double usedConnSlotY = viewModel.TopologyCanvasPosition.Y + (viewModel.Height / 2);
                    Rect requestedRect = new Rect(new Point(x1, usedConnSlotY), new Point(x2, usedConnSlotY));

                    if (!connectionSlotUsage[viewModel].Any(r => r.IntersectsWith(requestedRect)))
                    {
                        result = viewModel;
                        break;
                    }
                }
            }

            // Reaching the last slot requests more slots whether it fit or not; with three slots
            // and the third chosen, or none fitting, scannedSlots is 3 and the request is made.
            if (scannedSlots == container.ConnectionSlots.Count())
            {
                container.RequestAdditionalConnectionSlots();
            }

            if (!containerSlotCount.ContainsKey(containerIndex))
            {
                containerSlotCount.Add(containerIndex, 0);
            }

            // Keeps the maximum per container across all searches of the current Refresh for
            // UpdateContainerSlotCount to apply.
            if (containerSlotCount[containerIndex] < scannedSlots)
            {
                containerSlotCount[containerIndex] = scannedSlots;
            }

            return result;
        }

        /// <summary>
        /// Returns a point at pointNext.X for each used slot of the container whose center Y
        /// differs from both endpoints' Y and one of whose spans intersects the rectangle spanned
        /// by the two points. Only spans recorded so far count, which are those of connections
        /// routed earlier in this Refresh plus the current connection's own.
        /// </summary>
        private List<Point> FindIntersectPoints(Point pointPrior, Point pointNext, int containerIndex)
        {
            List<Point> intersectPoints = new List<Point>();
            ElementContainerViewModel container = this.Model.Topology.ElementContainers.FirstOrDefault(ec => ec.Index == containerIndex);
            do
            {
                if (container == null)
                {
                    this.Model.Topology.ChangeContainers(containerIndex + 1);
                    container = this.Model.Topology.ElementContainers.FirstOrDefault(ec => ec.Index == containerIndex);
                }
            }
            while (container == null);

            foreach (ConnectionSlotViewModel viewModel in container.ConnectionSlots)
            {
                // used connection slots only
                if (connectionSlotUsage.ContainsKey(viewModel))
                {
                    double usedConnSlotY = viewModel.TopologyCanvasPosition.Y + (viewModel.Height / 2);

                    // Rectangle between given Points
                    Rect requestedRect = new Rect(pointPrior, pointNext);        

                    // usedConnSlotY is Exclusive 
                    if (usedConnSlotY != pointNext.Y && usedConnSlotY != pointPrior.Y)
                    {
                        List<Rect> usedSlotRectangles = connectionSlotUsage[viewModel];

                        // Check rectangle of taken connection slot with the current Path
                        if (usedSlotRectangles.Any(r => r.IntersectsWith(requestedRect)))
                        {
                            Point tempIntersectPoint = new Point(pointNext.X, usedConnSlotY);
                            intersectPoints.Add(tempIntersectPoint);
                        }
                    }
                }
            }
            return intersectPoints;
        }
    }
}
