using System.Collections.Generic;

namespace Zaldato.TopologyEditor.UI.Interface
{
    /// <summary>
    /// Keeps the selected elements of the diagram and the one selected last.
    /// </summary>
    public interface ISelectionManager
    {
        IEnumerable<ISelectable> SelectedItems { get; }
        ISelectable LastSelectedItem { get; set; }
        bool IsSelected(ISelectable element);
        void Select(ISelectable element);
        void Unselect(ISelectable element);
        void UnselectAll();
    }
}
