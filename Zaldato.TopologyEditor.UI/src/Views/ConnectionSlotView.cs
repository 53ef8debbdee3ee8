/*
 * Keeps the ConnectionSlotViewModel found in the DataContext informed of where its slot view sits
 * and how large it is, which ConnectionRenderer reads to route connections along the slot's
 * vertical middle. Position is measured relative to ParentCanvas and recomputed after every layout
 * pass and whenever ParentCanvas changes; size is copied when the control's size changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Zaldato.TopologyEditor.UI.ViewModels;
using Zaldato.TopologyEditor.UI.Interface;

namespace Zaldato.TopologyEditor.UI.Views
{
    public class ConnectionSlotView : Control
    {
        public static DependencyProperty ParentCanvasProperty;

        /// <summary>
        /// Registers ParentCanvas with a null default and a callback that recomputes the model
        /// position.
        /// </summary>
        static ConnectionSlotView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ConnectionSlotView), new FrameworkPropertyMetadata(typeof(ConnectionSlotView)));

            ConnectionSlotView.ParentCanvasProperty = DependencyProperty.Register("ParentCanvas", typeof(TopologyCanvas), typeof(ConnectionSlotView), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(parentCanvas_PropertyChanged)));            
        }

        public TopologyCanvas ParentCanvas
        {
            get { return (TopologyCanvas)GetValue(ParentCanvasProperty); }            
            set { SetValue(ParentCanvasProperty, value); }
        }

        public ConnectionSlotView()
        {
            SizeChanged += new SizeChangedEventHandler(ConnectionSlotView_SizeChanged);
            LayoutUpdated += new EventHandler(ConnectionSlotView_LayoutUpdated);
        }

        private void UpdateModelPosition()
        {
            ConnectionSlotViewModel viewModel = this.DataContext as ConnectionSlotViewModel;

            // TransformToAncestor throws if ParentCanvas is not an ancestor of this view, as while
            // the slot is detached or moved out of the canvas.
            if (ParentCanvas == null || viewModel == null || !ParentCanvas.IsAncestorOf(this))
            {
                return;
            }

            // The view's own origin is transformed into ParentCanvas coordinates, so the stored
            // position is the slot's top-left corner in canvas space.
            Point canvasPos = new Point(0, 0);
            viewModel.TopologyCanvasPosition = this.TransformToAncestor(this.ParentCanvas).Transform(canvasPos);
        }

        private void UpdateModelSize()
        {
            ConnectionSlotViewModel viewModel = this.DataContext as ConnectionSlotViewModel;
            if (viewModel != null)
            {
                // Width is written only together with a height change, so a change in width alone
                // leaves the view model's Width as it was.
                if (this.ActualHeight != viewModel.Height)
                {
                    viewModel.Height = this.ActualHeight;
                    viewModel.Width = this.ActualWidth;
                }
            }
        }

        private static void parentCanvas_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ConnectionSlotView view = d as ConnectionSlotView;

            if (view != null)
            {
                view.UpdateModelPosition();
            }
        }

        private void ConnectionSlotView_LayoutUpdated(object sender, EventArgs e)
        {
            UpdateModelPosition();
        }

        private void ConnectionSlotView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateModelSize();
        }
    }
}
