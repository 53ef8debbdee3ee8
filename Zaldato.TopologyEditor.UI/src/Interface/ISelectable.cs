namespace Zaldato.TopologyEditor.UI.Interface
{
    /// <summary>
    /// An element of the diagram that can be selected. Setting IsSelected selects or unselects
    /// the element in its SelectionManager.
    /// </summary>
    public interface ISelectable
    {
        bool IsSelected { get; set; }
        ISelectionManager SelectionManager { get; }
    }
}
