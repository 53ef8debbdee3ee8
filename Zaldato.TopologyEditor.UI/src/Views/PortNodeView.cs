using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zaldato.TopologyEditor.UI.Interface;

namespace Zaldato.TopologyEditor.UI.Views
{
    /// <summary>
    /// Control for drawing a port at the bottom edge of its device. It reports the middle of its
    /// bottom edge, where connections start and end, to its node, selects the port on a click,
    /// and draws a new connection when the mouse is dragged from it to another port.
    /// </summary>
    public class PortNodeView : Control
    {
        public static DependencyProperty ParentCanvasProperty;

        /// <summary>
        /// The connection being drawn from this port, or null.
        /// </summary>
        private IConnection connectionInProgress;

        static PortNodeView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PortNodeView), new FrameworkPropertyMetadata(typeof(PortNodeView)));

            ParentCanvasProperty = DependencyProperty.Register("ParentCanvas", typeof(TopologyCanvas), typeof(PortNodeView), new PropertyMetadata(null));
        }

        public TopologyCanvas ParentCanvas
        {
            get { return (TopologyCanvas)GetValue(ParentCanvasProperty); }
            set { SetValue(ParentCanvasProperty, value); }
        }

        public PortNodeView()
        {
            LayoutUpdated += PortNodeView_LayoutUpdated;
            MouseDown += PortNodeView_MouseDown;
            MouseMove += PortNodeView_MouseMove;
            MouseUp += PortNodeView_MouseUp;
        }

        private void PortNodeView_LayoutUpdated(object sender, EventArgs e)
        {
            IConnectableNode port = DataContext as IConnectableNode;
            if (port != null && ParentCanvas != null && ParentCanvas.IsAncestorOf(this))
            {
                port.TopologyCanvasPosition = TransformToAncestor(ParentCanvas).Transform(new Point(ActualWidth / 2, ActualHeight));
            }
        }

        /// <summary>
        /// Selects the port alone. The click is handled here, so the device is not dragged.
        /// </summary>
        private void PortNodeView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ISelectable port = DataContext as ISelectable;
            if (port != null && e.ChangedButton == MouseButton.Left)
            {
                port.SelectionManager.UnselectAll();
                port.IsSelected = true;
                CaptureMouse();
                e.Handled = true;
            }
        }

        /// <summary>
        /// The first move with the button pressed begins the connection, if the port allows it;
        /// every move takes its loose end along.
        /// </summary>
        private void PortNodeView_MouseMove(object sender, MouseEventArgs e)
        {
            IConnectableNode port = DataContext as IConnectableNode;
            if (port == null || port.ConnectionCreator == null || ParentCanvas == null || !IsMouseCaptured)
            {
                return;
            }
            if (connectionInProgress == null && port.ConnectionCreator.CanBeginConnection(port))
            {
                connectionInProgress = port.ConnectionCreator.BeginConnection(port);
            }
            if (connectionInProgress != null)
            {
                port.ConnectionCreator.MoveConnection(connectionInProgress, e.GetPosition(ParentCanvas));
            }
        }

        /// <summary>
        /// Ends the connection at the port under the mouse if that port accepts it, else cancels it.
        /// </summary>
        private void PortNodeView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ReleaseMouseCapture();
            IConnectableNode port = DataContext as IConnectableNode;
            if (connectionInProgress == null || port == null)
            {
                return;
            }

            DependencyObject hit = ParentCanvas.InputHitTest(e.GetPosition(ParentCanvas)) as DependencyObject;
            PortNodeView target = hit as PortNodeView ?? UIHelper.FindParent<PortNodeView>(hit);
            IConnectableNode destination = target != null ? target.DataContext as IConnectableNode : null;
            if (destination != null && port.ConnectionCreator.CanEndConnection(connectionInProgress, destination))
            {
                port.ConnectionCreator.EndConnection(connectionInProgress, destination);
            }
            else
            {
                port.ConnectionCreator.CancelConnection(connectionInProgress);
            }
            connectionInProgress = null;
            e.Handled = true;
        }
    }
}
