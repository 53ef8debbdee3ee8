using System.Collections.Generic;

namespace Zaldato.TopologyEditor.UI.Interface
{
    /// <summary>
    /// Holds saved element positions until the elements they belong to are created.
    /// </summary>
    public interface IPositionManager
    {
        IList<IUIElementPosition> ListUIElementPosition { get; }
        void AddUIElementPosition(IUIElementPosition position);
        void RemoveUIElementPosition(IUIElementPosition position);
        IUIElementPosition FindUIElementPositionForElementID(string id);
    }
}
