using Zaldato.TopologyEditor.Interface;
using Zaldato.TopologyEditor.UI.Interface;

namespace Zaldato.TopologyEditor.UI.ViewModels
{
    /// <summary>
    /// A connection still being drawn: from the port it was begun at to a loose end that
    /// follows the mouse. Content is the connection the port began. It is not a
    /// ConnectionViewModel, so views and templates tell the two apart.
    /// </summary>
    public class ConnectionInProgressViewModel : UIElementViewModelBase, IConnection
    {
        public ConnectionInProgressViewModel(ITopologyConnection connection, IConnectableNode source)
        {
            Content = connection;
            Source = source;
            Destination = new PortViewModel { TopologyCanvasPosition = source.TopologyCanvasPosition };
        }

        public IConnectableNode Source { get; private set; }

        /// <summary>
        /// The loose end; it has no content.
        /// </summary>
        public IConnectableNode Destination { get; private set; }
    }
}
