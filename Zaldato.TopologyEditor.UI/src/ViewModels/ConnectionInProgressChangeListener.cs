namespace Zaldato.TopologyEditor.UI.ViewModels
{
    /// <summary>
    /// Raises TopologySourceChanged when a connection is begun, ended or cancelled, or when the
    /// loose end of one in progress moves.
    /// </summary>
    public class ConnectionInProgressChangeListener : TopologySourceChangeListener
    {
        public ConnectionInProgressChangeListener(TopologySource source)
        {
            Observe(source.ConnectionCreator.ConnectionsInProgress);
        }
    }
}
