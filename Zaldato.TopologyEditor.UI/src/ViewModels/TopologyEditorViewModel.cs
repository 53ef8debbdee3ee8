/*
 * Holds the editor's TopologySource, a slider value limited to 0.2–2.0, a localized context-menu
 * text and a delete command. The delete command and its can-execute check resolve their target the
 * same way: the command parameter, or else the selection manager's last selected item. Either one
 * acts only if the target is still in Topology's Connections or Nodes and the topology allows
 * removing it, so command availability matches what DeleteElement would do.
 */
using Zaldato.TopologyEditor.Common;
using Zaldato.TopologyEditor.UI.Interface;
using Zaldato.TopologyEditor.UI.Properties;
using System;
using System.Linq;
using System.Text;
using System.Windows;

namespace Zaldato.TopologyEditor.UI.ViewModels
{
    /// <summary>
    /// This is the class which will be exposed as the property "Model" of the TopologyEditorControl; the control's XAML
    /// binds to "Model" through the control's name (Root), not through a DataContext
    /// 
    /// Inherit the class from DataAnnotationsViewModel to get simple propagation (RaisePropertyChanged) of properties to the
    /// UI (which is set via DataBindings).
    /// Each property which needs this refresh raises the change notification in its setter.
    /// </summary>
    public class TopologyEditorViewModel : DataAnnotationsViewModel
    {
        /// <summary>
        /// Values outside this range are rejected, not clamped; setting 2.5 keeps the previous
        /// value and raises no change.
        /// </summary>
        private const double minSliderValue = 0.2, maxSliderValue = 2.0;

        private TopologySource topologySource;
        private double sliderValue;
        private string contextMenuRemoveConnection;

        public double SliderValue
        {
            get
            {
                return this.sliderValue;
            }
            set
            {
                if (value >= minSliderValue && value <= maxSliderValue)
                {
                    if (sliderValue != value)
                    {
                        this.sliderValue = value;
                        this.RaisePropertyChanged("SliderValue");
                    }
                }
            }
        }

        /// <summary>
        /// The setter is private, so the source given to the constructor stays for the view model's
        /// lifetime.
        /// </summary>
        public TopologySource Topology
        {
            get { return this.topologySource; }
            private set
            {
                if (this.topologySource != value)
                {
                    this.topologySource = value;
                    this.RaisePropertyChanged("Topology");
                }
            }
        }

        public DelegateCommand<ISelectable> DeleteElementCommand { get; private set; }

        public string ContextMenuRemoveConnection
        {
            get { return contextMenuRemoveConnection; }
            set
            {
                if (contextMenuRemoveConnection != value)
                {
                    this.contextMenuRemoveConnection = value;
                    this.RaisePropertyChanged("ContextMenuRemoveConnection");
                }
            }
        }

        /// <summary>
        /// GetString looks up the text for the current UI culture; the setter raises a change only
        /// when the text differs.
        /// </summary>
        public void UpdateResources()
        {
            this.ContextMenuRemoveConnection = Zaldato.TopologyEditor.UI.Properties.Resources.ResourceManager.GetString("ContextMenuRemoveConnection");
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public TopologyEditorViewModel(TopologySource source)
        {
            // A null source is rejected before any property or command is set.
            if (source == null)
            {
                throw new ArgumentNullException();
            }

            // Topology is assigned before the command is created because both command delegates
            // dereference Topology.
            this.Topology = source;

            this.InitializeCommands();
        }

        private void InitializeCommands()
        {
            // Set through the property so the initial 1.0 passes the range check and raises a
            // change notification.
            this.SliderValue = 1.0;
            this.DeleteElementCommand = new DelegateCommand<ISelectable>(
                this.DeleteElement,
                this.CanDeleteElement);
        }

        private void DeleteElement(ISelectable element)
        {
            ISelectable elementToDelete = null;

            if (element != null)
            {
                elementToDelete = element;
            }
            else
            {
                elementToDelete = Topology.SelectionManager.LastSelectedItem;
            }

            if (elementToDelete != null)
            {
                // Connections are tested before nodes, so an element implementing both interfaces
                // is handled as a connection.
                if (elementToDelete is IConnection)
                {
                    IConnection connection = elementToDelete as IConnection;
                    // The membership check keeps stale references, such as an item already
                    // removed, from being passed to RemoveConnection.
                    if (Topology.Connections.Contains(connection))
                    {
                        if (Topology.CanRemoveConnection(connection))
                        {
                            this.Topology.RemoveConnection(connection);
                        }
                    }
                }
                else if (elementToDelete is INode)
                {
                    INode node = elementToDelete as INode;
                    if (Topology.Nodes.Contains(node))
                    {
                        if (Topology.CanRemoveNode(node))
                        {
                            this.Topology.RemoveNode(node);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for a null target with no selection, for a target that is neither
        /// connection nor node, and for one no longer in the topology's lists.
        /// </summary>
        private bool CanDeleteElement(ISelectable element)
        {
            bool result = false;

            ISelectable elementToDelete = null;

            if (element != null)
            {
                elementToDelete = element;
            }
            else
            {
                elementToDelete = Topology.SelectionManager.LastSelectedItem;
            }

            if (elementToDelete != null)
            {
                if (elementToDelete is IConnection)
                {
                    IConnection connection = elementToDelete as IConnection;
                    if (Topology.Connections.Contains(connection))
                    {
                        // Returns at once with the topology's verdict, so result stays false only
                        // on the paths that find nothing to delete.
                        return Topology.CanRemoveConnection(connection);
                    }
                }
                else if (elementToDelete is INode)
                {
                    INode node = elementToDelete as INode;
                    if (Topology.Nodes.Contains(node))
                    {
                        return Topology.CanRemoveNode(node);
                    }
                }
            }
            return result;
        }
    }
}
