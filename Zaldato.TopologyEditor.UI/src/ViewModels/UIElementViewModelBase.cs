using Zaldato.TopologyEditor.Common;
using Zaldato.TopologyEditor.UI.Interface;

namespace Zaldato.TopologyEditor.UI.ViewModels
{
    /// <summary>
    /// Base view model of the diagram's elements: the topology element shown (Content), the
    /// selection state kept in the SelectionManager and the position.
    /// </summary>
    public abstract class UIElementViewModelBase : DataAnnotationsViewModel, ISelectable
    {
        private object content;
        private ISelectionManager selectionManager;
        private bool isSelected;
        private double x;
        private double y;

        public object Content
        {
            get { return content; }
            set
            {
                if (content != value)
                {
                    content = value;
                    RaisePropertyChanged("Content");
                }
            }
        }

        public ISelectionManager SelectionManager
        {
            get { return selectionManager; }
            set { selectionManager = value; }
        }

        /// <summary>
        /// Selecting or unselecting also adds this element to or removes it from the
        /// SelectionManager, which makes it, or stops it being, the last selected item.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    if (selectionManager != null)
                    {
                        if (value)
                        {
                            selectionManager.Select(this);
                        }
                        else
                        {
                            selectionManager.Unselect(this);
                        }
                    }
                    RaisePropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Every assignment raises the change notification, also for an unchanged value, so a
        /// view can be made to take the value again.
        /// </summary>
        public double X
        {
            get { return x; }
            set
            {
                x = value;
                RaisePropertyChanged("X");
            }
        }

        public double Y
        {
            get { return y; }
            set
            {
                if (y != value)
                {
                    y = value;
                    RaisePropertyChanged("Y");
                }
            }
        }

        /// <summary>
        /// Sets X without a change notification.
        /// </summary>
        public void UpdateX(double x)
        {
            this.x = x;
        }
    }
}
