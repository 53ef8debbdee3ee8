using Zaldato.TopologyEditor.UI.Interface;
using System.Windows;

namespace Zaldato.TopologyEditor.UI.ViewModels
{
    /// <summary>
    /// View model of an port.
    /// </summary>
    public class PortViewModel : NodeViewModelBase, IConnectableNode
    {
        #region IConnectableNode members

        /// <summary>
        /// Should give to this node the reference of a connection creator 
        /// to create and delete connections by UI. 
        /// </summary>
        public IConnectionCreator ConnectionCreator
        {
            // Reference used to start and end connections from this port through the UI; it may be
            // null when none is assigned.
            get
            {
                return this.connectionCreator;
            }
            set
            {
                if (this.connectionCreator != value)
                {
                    this.connectionCreator = value;
                    RaisePropertyChanged("ConnectionCreator");
                }
            }
        }
        /// <summary>
        /// This field is storing the connection creator object locally.
        /// </summary>
        private IConnectionCreator connectionCreator = null;

        /// <summary>
        /// Gets or sets the position of a connectable object,
        /// this will be used by the topology to draw the connection.
        /// </summary>
        public Point TopologyCanvasPosition
        {
            // Read by the connection renderer as the line end point, so it must be in topology
            // canvas coordinates. Defaults to (0,0) until set.
            get
            {
                return this.topologyCanvasPosition;
            }
            set
            {
                // Point compares by value, so setting the same coordinates raises no change
                // notification.
                if (this.topologyCanvasPosition != value)
                {
                    this.topologyCanvasPosition = value;
                    RaisePropertyChanged("TopologyCanvasPosition");
                }
            }
        }
        /// <summary>
        /// This field is holding the position of port in his local coorinate system.
        /// </summary>
        private Point topologyCanvasPosition;

        #endregion
    }
}
