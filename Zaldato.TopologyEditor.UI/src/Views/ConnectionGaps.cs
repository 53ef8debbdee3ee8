using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Zaldato.TopologyEditor.UI.Interface;
using Zaldato.TopologyEditor.UI.ViewModels;

namespace Zaldato.TopologyEditor.UI.Views
{
    /// <summary>
    /// Finds where a connection may run down through a row: beside the row's device boxes and
    /// apart from the runs that already leave the lanes above it.
    /// </summary>
    public class ConnectionGaps
    {
        /// <summary>
        /// Least distance of a run from a box and from another run.
        /// </summary>
        private const double distance = 5;

        private ConnectionRenderer renderer;

        public ConnectionGaps(ConnectionRenderer renderer)
        {
            this.renderer = renderer;
        }

        /// <summary>
        /// Returns the least X at or right of x at which a vertical run passes the row
        /// containerIndex without crossing a device box or running on another run.
        /// </summary>
        public double GetMinFreeGapX(double x, int containerIndex)
        {
            List<Rect> blocked = new List<Rect>();
            TopologyCanvas canvas = UIHelper.FindParent<TopologyCanvas>(renderer);
            if (canvas != null)
            {
                foreach (ElementContainerItem item in UIHelper.FindVisualChildren<ElementContainerItem>(canvas))
                {
                    INode node = item.DataContext as INode;
                    if (node != null && node.ElementContainerIndex == containerIndex)
                    {
                        Rect bounds = item.TransformToAncestor(canvas).TransformBounds(new Rect(item.RenderSize));
                        blocked.Add(new Rect(bounds.Left - distance, 0, bounds.Width + 2 * distance, 1));
                    }
                }
            }

            // The runs into this row end the sideways runs in the lanes of the row above.
            ElementContainerViewModel rowAbove = renderer.Model.Topology.ElementContainers.FirstOrDefault(c => c.Index == containerIndex - 1);
            if (rowAbove != null)
            {
                foreach (ConnectionSlotViewModel slot in rowAbove.ConnectionSlots.Where(s => renderer.ConnectionSlotUsage.ContainsKey(s)))
                {
                    foreach (Rect used in renderer.ConnectionSlotUsage[slot])
                    {
                        blocked.Add(new Rect(used.Left - distance, 0, 2 * distance, 1));
                        blocked.Add(new Rect(used.Right - distance, 0, 2 * distance, 1));
                    }
                }
            }

            double result = x;
            bool moved = true;
            while (moved)
            {
                moved = false;
                foreach (Rect r in blocked)
                {
                    if (result > r.Left && result < r.Right)
                    {
                        result = r.Right;
                        moved = true;
                    }
                }
            }
            return result;
        }
    }
}
