using System;
using System.Linq;
using Zaldato.TopologyEditor.Common;
using Zaldato.TopologyEditor.Interface;
using Zaldato.TopologyEditor.UI.Interface;

namespace Zaldato.TopologyEditor.UI.ViewModels
{
    /// <summary>
    /// Sizes the view from the topology plugin's layout figures. There are at least
    /// MinContainerCount rows, and AddedContainerCount more whenever a node sits in the last row,
    /// so a free row is always left below. The view is at least MinWidthOfView wide, and
    /// AddedWidth wider whenever less than MinWidthElement is left right of the rightmost node.
    /// Its height is that of the rows and their lanes plus AddedHeight, at least MinHeightOfView.
    /// </summary>
    public class ViewParametersManager : DataAnnotationsViewModel, IViewParametersManager
    {
        private TopologySource source;
        private ITopologyPlugin plugin;
        private int containerCount;
        private double width;
        private double height;

        /// <summary>
        /// Called while the source is being built: only its editor may be read here.
        /// </summary>
        public ViewParametersManager(TopologySource source)
        {
            this.source = source;
            this.plugin = source.TopologyEditor.TopologyPlugin;
            containerCount = plugin.MinContainerCount;
            width = plugin.MinWidthOfView;
            height = plugin.MinHeightOfView;
        }

        public int ContainerCount
        {
            get { return containerCount; }
            private set
            {
                if (containerCount != value)
                {
                    containerCount = value;
                    RaisePropertyChanged("ContainerCount");
                }
            }
        }

        public double Width
        {
            get { return width; }
            private set
            {
                if (width != value)
                {
                    width = value;
                    RaisePropertyChanged("Width");
                }
            }
        }

        public double Height
        {
            get { return height; }
            private set
            {
                if (height != value)
                {
                    height = value;
                    RaisePropertyChanged("Height");
                }
            }
        }

        public double HeightContainer
        {
            get { return plugin.HeightContainer; }
        }

        public double MinWidthElement
        {
            get { return plugin.MinWidthElement; }
        }

        public void UpdateViewParameters()
        {
            int lastUsedContainer = source.Nodes.Select(n => n.ElementContainerIndex).DefaultIfEmpty(0).Max();
            int count = plugin.MinContainerCount;
            while (lastUsedContainer >= count - 1)
            {
                count += plugin.AddedContainerCount;
            }
            ContainerCount = count;
            source.ChangeContainers(count);

            double right = source.Nodes.Select(n => n.X + n.Width).DefaultIfEmpty(0).Max();
            double newWidth = plugin.MinWidthOfView;
            while (right + plugin.MinWidthElement > newWidth)
            {
                newWidth += plugin.AddedWidth;
            }
            Width = newWidth;

            double rows = source.ElementContainers.Sum(c => plugin.HeightContainer + c.ConnectionSlots.Sum(s => s.Height));
            Height = Math.Max(plugin.MinHeightOfView, rows + plugin.AddedHeight);
        }
    }
}
