namespace Zaldato.TopologyEditor.UI.Interface
{
    /// <summary>
    /// An element placed in a row (element container) of the diagram; Content is the topology
    /// element it shows.
    /// </summary>
    public interface INode : ISelectable
    {
        object Content { get; }
        double X { get; set; }
        double Y { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        int ElementContainerIndex { get; set; }

        /// <summary>
        /// Sets X without a change notification.
        /// </summary>
        void UpdateX(double x);
    }
}
