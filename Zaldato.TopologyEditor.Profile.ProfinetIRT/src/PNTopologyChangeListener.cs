using System.Collections;
using System.Collections.Specialized;
using Zaldato.TopologyEditor.Interface;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT
{
    /// <summary>
    /// Refreshes the connection info of both ports of every cable that is added to or removed
    /// from the topology, so that the ports' rows show the cable.
    /// </summary>
    internal class PNTopologyChangeListener
    {
        private ITopologyEditor editor;

        public PNTopologyChangeListener(ITopologyEditor editor)
        {
            this.editor = editor;
            ((INotifyCollectionChanged)editor.Connections).CollectionChanged += HandleConnectionsChanged;
        }

        private void HandleConnectionsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ReloadPorts(e.NewItems);
            ReloadPorts(e.OldItems);
        }

        private void ReloadPorts(IList connections)
        {
            if (connections != null)
            {
                // The editor removes a device's cables before the device, so both ports are still
                // found when a cable goes.
                foreach (ITopologyConnection connection in connections)
                {
                    ReloadPort(connection.SourcePortID);
                    ReloadPort(connection.DestinationPortID);
                }
            }
        }

        private void ReloadPort(string portID)
        {
            PNPort port = editor.GetPort(portID) as PNPort;
            if (port != null)
            {
                port.ReloadPortConnection();
            }
        }
    }
}
