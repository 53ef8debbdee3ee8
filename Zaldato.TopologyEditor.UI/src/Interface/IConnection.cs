namespace Zaldato.TopologyEditor.UI.Interface
{
    /// <summary>
    /// A connection between two connectable nodes; Content is the topology connection it shows.
    /// </summary>
    public interface IConnection : ISelectable
    {
        object Content { get; }
        IConnectableNode Source { get; }
        IConnectableNode Destination { get; }
        double X { get; }
        double Y { get; }
    }
}
