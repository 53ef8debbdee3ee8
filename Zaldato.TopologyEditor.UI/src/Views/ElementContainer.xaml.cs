using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Zaldato.TopologyEditor.UI.ViewModels;
using Zaldato.TopologyEditor.UI.Interface;

namespace Zaldato.TopologyEditor.UI.Views
{
    /// <summary>
    /// Interaction logic for ElementContainer.xaml
    /// </summary>
    public class ElementContainer : ItemsControl
    {
        static ElementContainer()
        {
            // Looks up the default style keyed by this type instead of the one for ItemsControl.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ElementContainer), new FrameworkPropertyMetadata(typeof(ElementContainer)));
        }

        #region constructor
        public ElementContainer()
        {
            Drop += ElementContainer_Drop;
        }

        private void ElementContainer_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("node"))
            {
                INode node = e.Data.GetData("node") as INode;
                ElementContainerViewModel viewModel = DataContext as ElementContainerViewModel;

                if (node != null && viewModel != null)
                {
                    // -1 marks "no horizontal position found". If nothing below assigns x, it
                    // stays negative and only the container index changes.
                    double x = -1;

                    Point mousePosition = e.GetPosition(this);
                    ElementContainerItem itemContainer = e.Data.GetData("DragSource") as ElementContainerItem;
                    // if we drag the element above a container the mouse position is different from 0,0!!
                    if (mousePosition != new Point(0, 0))
                    {
                        // if dragged from one to another container
                        if (itemContainer != null)
                        {
                            // get the point where the user clicked inside the element
                            Point relativeItemPos = itemContainer.GetRelativeItemPosition();

                            // do not allow negative x values
                            if (mousePosition.X - relativeItemPos.X < 0)
                            {
                                x = 0;
                            }
                            else
                            {
                                // The left edge lands under the grab point: mouse X 120 with the
                                // item grabbed 30 from its left gives x 90.
                                x = mousePosition.X - relativeItemPos.X;
                            }
                        }
                        // if dragged to a container from blockdiagram
                        else
                        {
                            // Without a source item there is no grab offset, so the drop point
                            // becomes the left edge.
                            x = mousePosition.X;
                        }
                    }
                    // if we are not coming from another container
                    else if (itemContainer != null)
                    {
                        // GetPositionChanges returns (0,0) when the drop lands outside the item or
                        // on its start point; x then stays -1.
                        Point changes = itemContainer.GetPositionChanges(e);
                        Point relativeItemPos = itemContainer.GetRelativeItemPosition();

                        // move the item inside the container
                        if (changes != new Point(0, 0))
                        {
                            // do not allow negative x values
                            if (node.X + (changes.X - relativeItemPos.X) < 0)
                            {
                                x = 0;
                            }
                            else
                            {
                                // Shifts by the drop point minus the grab point: node X 100, drop
                                // at 70 inside the item, grabbed at 30, gives 140.
                                x = node.X + (changes.X - relativeItemPos.X);
                            }
                        }
                    }

                    if (x >= 0)
                    {
                        // if dragged from another position inside the container update the ViewModel
                        if (node.ElementContainerIndex == viewModel.Index)
                        {
                            //force the property changed
                            node.X = x;
                        }
                        else
                        {
                            // UpdateX runs before the index switch, and X is assigned after it, so
                            // X is written once more after the node belongs to the target
                            // container. Keep this order.
                            node.UpdateX(x);
                            node.ElementContainerIndex = viewModel.Index;
                            node.X = x;
                        }
                        
                    }
                    else // dragged from block diagram or a vertical movement only
                    {
                        node.ElementContainerIndex = viewModel.Index;
                    }
                    
                }
            }
            else if (e.Data.GetDataPresent(typeof(String)))
            {
                ElementContainerViewModel viewModel = DataContext as ElementContainerViewModel;

                if (viewModel != null)
                {
                    //Remove the old reference ID UIPosition from the PositionManager
                    IUIElementPosition position = viewModel.Source.PositionManager.ListUIElementPosition.FirstOrDefault(x => x.ID == "DroppedRefID");
                    if (position != null) viewModel.Source.PositionManager.ListUIElementPosition.Remove(position);

                    //Save the reference to the target container element by using the mouse position
                    Point mousePos = e.GetPosition(this);
                    position = new UIElementPosition();
                    position.ID = "DroppedRefID";
                    position.Index = viewModel.Index;
                    position.X = mousePos.X;
                    position.Y = mousePos.Y;
                    viewModel.Source.PositionManager.ListUIElementPosition.Add(position);
                }
            }
        }

        #endregion

        /// <summary>
        /// Items that already are ElementContainerItem are used as their own container; any other
        /// item is wrapped in a new one.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return (item is ElementContainerItem);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ElementContainerItem();
        }
    }
}
