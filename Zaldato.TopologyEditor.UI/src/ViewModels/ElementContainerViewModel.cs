using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Zaldato.TopologyEditor.Common;
using Zaldato.TopologyEditor.UI.Interface;

namespace Zaldato.TopologyEditor.UI.ViewModels
{
    /// <summary>
    /// One row of the diagram: the nodes whose ElementContainerIndex is Index, and below them
    /// the lanes (connection slots) in which connections run sideways.
    /// </summary>
    public class ElementContainerViewModel
    {
        private ObservableCollection<ConnectionSlotViewModel> connectionSlots = new ObservableCollection<ConnectionSlotViewModel>();
        private ICollectionView nodes;

        public ElementContainerViewModel(TopologySource source, int index)
        {
            Source = source;
            Index = index;
        }

        public TopologySource Source { get; private set; }

        public int Index { get; private set; }

        public IEnumerable<ConnectionSlotViewModel> ConnectionSlots
        {
            get { return connectionSlots; }
        }

        /// <summary>
        /// The source's nodes in this row. The view follows changes of a node's row and X, so a
        /// moved node is shown again in its row at its X. It is made on first use by the view.
        /// </summary>
        public ICollectionView Nodes
        {
            get
            {
                if (nodes == null)
                {
                    nodes = CreateNodesView();
                }
                return nodes;
            }
        }

        private ICollectionView CreateNodesView()
        {
            LiveShapingListCollectionView view = new LiveShapingListCollectionView((IList)Source.Nodes);
            view.Filter = node => ((INode)node).ElementContainerIndex == Index;
            view.LiveShapingProperties.Add("ElementContainerIndex");
            view.LiveShapingProperties.Add("X");
            return view;
        }

        /// <summary>
        /// Keeps one lane more than the count in use, so a new connection finds a free lane.
        /// </summary>
        public void SetCountConnectionSlots(int count)
        {
            while (connectionSlots.Count < count + 1)
            {
                connectionSlots.Add(new ConnectionSlotViewModel());
            }
            while (connectionSlots.Count > count + 1)
            {
                connectionSlots.RemoveAt(connectionSlots.Count - 1);
            }
        }

        public void RequestAdditionalConnectionSlots()
        {
            connectionSlots.Add(new ConnectionSlotViewModel());
        }
    }
}
