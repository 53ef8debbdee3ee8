namespace Zaldato.TopologyEditor.UI.Interface
{
    /// <summary>
    /// The saved place of one element: its ID, its coordinates and the index of its row.
    /// </summary>
    public interface IUIElementPosition
    {
        string ID { get; set; }
        double X { get; set; }
        double Y { get; set; }
        double Index { get; set; }
    }
}
