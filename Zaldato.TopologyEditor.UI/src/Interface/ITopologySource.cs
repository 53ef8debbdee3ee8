using Zaldato.TopologyEditor.Interface;

namespace Zaldato.TopologyEditor.UI.Interface
{
    /// <summary>
    /// The view's access to the topology: selection, removal checks and the host's message box.
    /// </summary>
    public interface ITopologySource
    {
        ISelectionManager SelectionManager { get; }
        bool CanRemoveNode(INode node);
        EnumMessageBoxResult MessageBoxShow(string messageBoxText, string caption, EnumMessageBoxButton button, EnumMessageBoxImage icon);
    }
}
