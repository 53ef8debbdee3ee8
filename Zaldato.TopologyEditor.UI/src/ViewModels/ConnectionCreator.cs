/*
 * Carries one drag from port to port. Each step checks or casts the node's Content as an
 * ITopologyDevicePort and hands the step to it. A ConnectionInProgressViewModel wraps the started
 * connection and stays in ConnectionsInProgress until it is ended or cancelled. BeginConnection
 * and EndConnection cast without checking, so the matching Can call must come first.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Zaldato.TopologyEditor.Interface;
using Zaldato.TopologyEditor.UI.Interface;

namespace Zaldato.TopologyEditor.UI.ViewModels
{
    /// <summary>
    /// Draws a cable from port to port through the ports' own protocol (Begin, CanEnd, End,
    /// Cancel). An ended connection is handed to the topology source, which asks the host to
    /// create it; the host's new connection then comes back through the editor.
    /// </summary>
    public class ConnectionCreator : IConnectionCreator
    {
        private TopologySource source;
        private ObservableCollection<IConnection> connectionsInProgress = new ObservableCollection<IConnection>();

        public ConnectionCreator(TopologySource source)
        {
            this.source = source;
        }

        public IEnumerable<IConnection> ConnectionsInProgress
        {
            get { return connectionsInProgress; }
        }

        public bool CanBeginConnection(IConnectableNode source)
        {
            ITopologyDevicePort port = source.Content as ITopologyDevicePort;
            return port != null && port.CanBeginConnection();
        }

        /// <summary>
        /// The parameter source is the start node. It hides the field, which is why the topology
        /// source is reached as this.source.
        /// </summary>
        public IConnection BeginConnection(IConnectableNode source)
        {
            ITopologyConnection connection = ((ITopologyDevicePort)source.Content).BeginConnection();
            ConnectionInProgressViewModel inProgress = new ConnectionInProgressViewModel(connection, source) { SelectionManager = this.source.SelectionManager };
            connectionsInProgress.Add(inProgress);
            return inProgress;
        }

        public void MoveConnection(IConnection connection, Point end)
        {
            // Only the loose end moves: its canvas position is set to the pointer point.
            connection.Destination.TopologyCanvasPosition = end;
        }

        public bool CanEndConnection(IConnection connection, IConnectableNode destination)
        {
            ITopologyDevicePort port = destination.Content as ITopologyDevicePort;
            return port != null && port.CanEndConnection(connection.Content as ITopologyConnection);
        }

        public void EndConnection(IConnection connection, IConnectableNode destination)
        {
            ((ITopologyDevicePort)destination.Content).EndConnection((ITopologyConnection)connection.Content);
            // The port ends the connection before the view model leaves the list, so an exception
            // from the port leaves the connection still in progress.
            connectionsInProgress.Remove(connection);
            source.AddConnection(connection);
        }

        public void CancelConnection(IConnection connection)
        {
            ((ITopologyDevicePort)connection.Source.Content).CancelConnection((ITopologyConnection)connection.Content);
            // The start port is told of the cancel, the view model is dropped, and nothing reaches
            // the topology source.
            connectionsInProgress.Remove(connection);
        }
    }
}
