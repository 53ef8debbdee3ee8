using Zaldato.TopologyEditor.UI.Interface;

namespace Zaldato.TopologyEditor.UI.ViewModels
{
    /// <summary>
    /// Base view model for node elements like device elements and port elements.
    /// </summary>
    public abstract class NodeViewModelBase : UIElementViewModelBase, INode
    {
        #region INode Members

        /// <summary>
        /// Gets / sets the width of this node.
        /// </summary>
        public double Width
        {
            // Width and Height start at 0 and raise PropertyChanged only on an actual value
            // change.
            get { return width; }
            set
            {
                // Exact double comparison, so even tiny differences trigger a notification.
                if (width != value)
                {
                    width = value;
                    RaisePropertyChanged("Width");
                }
            }
        }
        /// <summary>
        /// the width is holding local.
        /// </summary>
        private double width;

        /// <summary>
        /// Gets / sets the height of this node.
        /// </summary>
        public double Height
        {
            get { return height; }
            set
            {
                if (height != value)
                {
                    height = value;
                    RaisePropertyChanged("Height");
                }
            }
        }
        /// <summary>
        /// the height is holding local.
        /// </summary>
        private double height;

        /// <summary>
        /// This property sets / gets the zIndex value of a UIElement in a 'IElementContainer'.
        /// The zIndex is also called display order.
        /// </summary>
        /// <remarks>Higher zIndex values displayed in front of smaller values.</remarks>
        public int ElementContainerIndex
        {
            // Z-order within an element container; defaults to 0, so new nodes share the same
            // order until set.
            get 
            {
                return index;
            }
            set
            {
                if (index != value)
                {
                    index = value;
                    RaisePropertyChanged("ElementContainerIndex");
                }
            }
        }
        /// <summary>
        /// This field is holding the index.
        /// </summary>
        private int index;


        #endregion
    }
}
