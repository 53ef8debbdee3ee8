/*
 * Draws connections that are still being created as straight lines on a canvas. Setting Model
 * attaches a ConnectionInProgressChangeListener to the model's topology. Each change it reports
 * schedules a Refresh, which discards every child and builds one ConnectionInProgressView per
 * pending connection from the topology's connection creator. Replacing or clearing Model detaches
 * the old listener first, so only the current topology drives redraws.
 */
using System;
using Zaldato.TopologyEditor.UI.ViewModels;
using System.Windows;
using System.Windows.Controls;
using Zaldato.TopologyEditor.UI.Interface;
using System.Windows.Shapes;
using System.Windows.Media;



namespace Zaldato.TopologyEditor.UI.Views
{
    public class ConnectionInProgressRenderer : Canvas
    {
        static ConnectionInProgressRenderer()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ConnectionInProgressRenderer), new FrameworkPropertyMetadata((typeof(ConnectionInProgressRenderer))));

            // The change callback is what connects a newly bound model to the listener, so
            // removing it leaves the canvas empty.
            ModelProperty = DependencyProperty.Register("Model", typeof(TopologyEditorViewModel), typeof(ConnectionInProgressRenderer),
                new FrameworkPropertyMetadata(model_PropertyChanged));
        }


        /// <summary>
        /// The DependencyProperty of Model
        /// </summary>
        public static DependencyProperty ModelProperty;

        /// <summary>
        /// Gets or sets Model
        /// </summary>
        public TopologyEditorViewModel Model
        {
            get { return (TopologyEditorViewModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        /// <summary>
        /// Runs on every Model change, a null Model included, so the listener from an earlier
        /// Model is detached.
        /// </summary>
        private static void model_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ConnectionInProgressRenderer renderer = d as ConnectionInProgressRenderer;
            if (renderer != null)
            {
                renderer.InitTopologySourceListener();
            }
        }


        /// <summary>
        /// An event listener to detect changes in the Topology Container collections.
        /// </summary>
        private ConnectionInProgressChangeListener topologySourceListener;


        /// <summary>
        /// Each call unsubscribes the previous listener and creates a fresh one for the current
        /// topology.
        /// </summary>
        private void InitTopologySourceListener()
        {
            // Unsubscribing before dropping the reference stops the old topology from still
            // triggering Refresh on this renderer.
            if (this.topologySourceListener != null)
            {
                this.topologySourceListener.TopologySourceChanged -= new EventHandler(topologySourceListener_TopologySourceChanged);
                this.topologySourceListener = null;
            }

            // With no model or no topology, no listener is created and the canvas is not redrawn
            // until a later Model change.
            if (Model != null && Model.Topology != null)
            {
                this.topologySourceListener = new ConnectionInProgressChangeListener(Model.Topology);
                this.topologySourceListener.TopologySourceChanged += new EventHandler(topologySourceListener_TopologySourceChanged);
            }
        }

        void topologySourceListener_TopologySourceChanged(object sender, EventArgs e)
        {
            if (Application.Current != null)
            {
                // Queues the rebuild on the application's dispatcher at Input priority, so the
                // Children collection is changed on that dispatcher. Without an Application it
                // runs at once on the calling thread.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { Refresh(); }), System.Windows.Threading.DispatcherPriority.Input);
            }
            else
            {
                Refresh();
            }
        }

        private void Refresh()
        {
            // Every change rebuilds the canvas from scratch, so a connection no longer in progress
            // disappears on the next refresh.
            this.Children.Clear();
            if (Model != null && Model.Topology != null && Model.Topology.ConnectionCreator != null && Model.Topology.ConnectionCreator.ConnectionsInProgress != null)
            {
                foreach (var connInProgress in Model.Topology.ConnectionCreator.ConnectionsInProgress)
                {
                    // Null entries are skipped. Each remaining connection gets its own view with
                    // the connection as DataContext.
                    if (connInProgress != null)
                    {
                        ConnectionInProgressView connView = new ConnectionInProgressView()
                        {

                            DataContext = connInProgress,
                            Path = CreatePathForConnectionInProgress(connInProgress)
                        };
                        this.Children.Add(connView);
                    }
                }
            }
        }

        private Path CreatePathForConnectionInProgress(IConnection connInProgress)
        {
            // Both Source and Destination must be set. For example, a source at (10,20) and a
            // destination at (110,70) give a single straight segment from (10,20) to (110,70).
            var startPoint = connInProgress.Source.TopologyCanvasPosition;
            var endPoint = connInProgress.Destination.TopologyCanvasPosition;

            Path path = new Path();

            PathFigure figure = new PathFigure();
            figure.StartPoint = startPoint;

            LineSegment segment = new LineSegment();
            segment.Point = endPoint;

            figure.Segments.Add(segment);

            PathGeometry geometry = new PathGeometry();
            geometry.Figures = new PathFigureCollection();
            geometry.Figures.Add(figure);

            path.Data = geometry;

            return path;
        }
    }
}
