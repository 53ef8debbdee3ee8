using System.Collections.Generic;
using System.Linq;
using Zaldato.TopologyEditor.UI.Interface;

namespace Zaldato.TopologyEditor.UI.ViewModels
{
    /// <summary>
    /// Holds saved positions by element ID until the element is created and placed.
    /// </summary>
    public class PositionManager : IPositionManager
    {
        private List<IUIElementPosition> listUIElementPosition = new List<IUIElementPosition>();

        public IList<IUIElementPosition> ListUIElementPosition
        {
            get { return listUIElementPosition; }
        }

        /// <summary>
        /// A position replaces one held for the same ID, so a layout read again wins over the one
        /// read before.
        /// </summary>
        public void AddUIElementPosition(IUIElementPosition position)
        {
            listUIElementPosition.Remove(FindUIElementPositionForElementID(position.ID));
            listUIElementPosition.Add(position);
        }

        public void RemoveUIElementPosition(IUIElementPosition position)
        {
            listUIElementPosition.Remove(position);
        }

        public IUIElementPosition FindUIElementPositionForElementID(string id)
        {
            return listUIElementPosition.FirstOrDefault(p => p.ID == id);
        }
    }
}
