/*
 * Control that shows a device node on a TopologyCanvas and offers a delete command. A mouse press
 * selects the device's view model alone unless it is already selected. DeleteElementCommand is
 * enabled only when the selection manager's last selected item is a node the topology allows
 * removing. Its CanExecute is re-raised on every layout pass. Deleting asks for confirmation
 * through the topology's message box, then runs the model's DeleteElementCommand under a wait
 * cursor.
 */
using System.Windows;
using System.Windows.Controls;
using Zaldato.TopologyEditor.Interface;
using Zaldato.TopologyEditor.UI.Interface;
using Zaldato.TopologyEditor.Common;
using Zaldato.TopologyEditor.UI.Properties;

namespace Zaldato.TopologyEditor.UI.Views
{
    /// <summary>
    /// Control for drawing device elements.
    /// </summary>
    public class DeviceNodeView : Control
    {
        static DeviceNodeView()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DeviceNodeView), new FrameworkPropertyMetadata((typeof(DeviceNodeView))));

            // Defaults to null. Both delete paths need it set, because the model and topology are
            // reached only through this canvas.
            ParentCanvasProperty = DependencyProperty.Register("ParentCanvas", typeof(TopologyCanvas), typeof(DeviceNodeView), new PropertyMetadata(null));
        }


        public DeviceNodeView()
        {
            this.MouseDown += DeviceElement_MouseDown;
            // LayoutUpdated fires often, so bound controls re-query whether deletion is allowed
            // soon after the selection changes.
            this.LayoutUpdated += delegate { DeleteElementCommand.RaiseCanExecuteChanged(); };
            this.DeleteElementCommand = new DelegateCommand(this.DeleteDevice, this.CanDeleteDevice);
        }


        #region Dependency Properties

        /// <summary>
        /// The DependencyProperty of ParentCanvas
        /// </summary>
        public static DependencyProperty ParentCanvasProperty;

        /// <summary>
        /// Gets or sets ParentCanvas
        /// </summary>
        public TopologyCanvas ParentCanvas
        {
            get { return (TopologyCanvas)GetValue(ParentCanvasProperty); }
            set { SetValue(ParentCanvasProperty, value); }
        }

        #endregion


        #region Commands

        /// <summary>
        /// Gets the Delete element command.
        /// </summary>
        public DelegateCommand DeleteElementCommand { get; private set; }
        #endregion

        #region Private Methods        

        private void DeviceElement_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ISelectable selectableElement = this.DataContext as ISelectable;
            // A press on an already selected element keeps the current selection, including a
            // multi-selection. Otherwise all items are unselected and only this one is selected.
            if (selectableElement != null && !selectableElement.IsSelected)
            {
                selectableElement.SelectionManager.UnselectAll();
                selectableElement.IsSelected = true;
            }
        }

        private void DeleteDevice()
        {
            ITopologySource source = null;
            // The topology's topologyEditorInvoke must also be set, or the method returns without
            // showing any prompt.
            if (this.ParentCanvas != null && this.ParentCanvas.Model != null && this.ParentCanvas.Model.Topology != null && this.ParentCanvas.Model.Topology.topologyEditorInvoke != null)
            {
                source = this.ParentCanvas.Model.Topology;
            }
            if (source == null)
            {
                return;
            }

            // Only Yes leads to deletion. No and Cancel both leave everything unchanged.
            var result = source.MessageBoxShow(Zaldato.TopologyEditor.UI.Properties.Resources.AskRemoveDeviceMessage, Zaldato.TopologyEditor.UI.Properties.Resources.AskRemoveDeviceTitel, EnumMessageBoxButton.YesNoCancel, EnumMessageBoxImage.Question);

            switch (result)
            {
                case EnumMessageBoxResult.Yes:
                    // If the model has no DeleteElementCommand, answering Yes does nothing, and
                    // the cursor is left untouched.
                    if (ParentCanvas.Model.DeleteElementCommand != null)
                    {
                        // The wait cursor is set through Mouse.OverrideCursor and the previous
                        // override is restored, also when the check or Execute throws.
                        var currentCursor = System.Windows.Input.Mouse.OverrideCursor;
                        System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                        try
                        {
                            // The node removed is the selection manager's last selected item, not
                            // necessarily this control's DataContext. A non-node selection is
                            // ignored silently.
                            ISelectable selectedItem = source.SelectionManager.LastSelectedItem;
                            if (selectedItem != null && selectedItem is INode)
                            {
                                var node = selectedItem as INode;
                                // Removability is checked again after the dialog. A refusal shows
                                // a warning instead of executing the command.
                                if (source.CanRemoveNode(node))
                                {
                                    this.ParentCanvas.Model.DeleteElementCommand.Execute(node);
                                }
                                else
                                {
                                    source.MessageBoxShow(Zaldato.TopologyEditor.UI.Properties.Resources.CanNotRemoveDevice, Zaldato.TopologyEditor.UI.Properties.Resources.AskRemoveDeviceTitel, EnumMessageBoxButton.OK, EnumMessageBoxImage.Warning);
                                }
                            }
                        }
                        finally
                        {
                            System.Windows.Input.Mouse.OverrideCursor = currentCursor;
                        }
                    }
                    break;
                case EnumMessageBoxResult.No:
                    break;
                case EnumMessageBoxResult.Cancel:
                    break;
            }
        }

        /// <summary>
        /// Returns true only when the canvas, model, topology and the model's DeleteElementCommand
        /// are all present and the last selected item is an INode that the topology allows
        /// removing. Every other case returns false.
        /// </summary>
        private bool CanDeleteDevice()
        {
            bool bResult = false;
            if (this.ParentCanvas != null && this.ParentCanvas.Model != null && this.ParentCanvas.Model.Topology != null && this.ParentCanvas.Model.DeleteElementCommand != null)
            {
                var topologySource = this.ParentCanvas.Model.Topology;

                var selectedItem = topologySource.SelectionManager.LastSelectedItem;
                if (selectedItem != null && selectedItem is INode)
                {
                    var node = selectedItem as INode;
                    return topologySource.CanRemoveNode(node);
                }
            }
            return bResult;
        }

        #endregion
    }
}
