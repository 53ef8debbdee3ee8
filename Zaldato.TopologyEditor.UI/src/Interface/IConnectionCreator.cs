using System.Collections.Generic;
using System.Windows;

namespace Zaldato.TopologyEditor.UI.Interface
{
    /// <summary>
    /// Draws new connections from the UI: a connection is begun at one node, its loose end
    /// follows the mouse, and it is ended at another node or cancelled. Check CanBeginConnection
    /// before BeginConnection and CanEndConnection before EndConnection.
    /// </summary>
    public interface IConnectionCreator
    {
        IEnumerable<IConnection> ConnectionsInProgress { get; }
        bool CanBeginConnection(IConnectableNode source);
        IConnection BeginConnection(IConnectableNode source);
        void MoveConnection(IConnection connection, Point end);
        bool CanEndConnection(IConnection connection, IConnectableNode destination);
        void EndConnection(IConnection connection, IConnectableNode destination);
        void CancelConnection(IConnection connection);
    }
}
