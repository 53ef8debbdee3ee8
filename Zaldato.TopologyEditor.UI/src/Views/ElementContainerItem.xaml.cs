/*
 * Arranges the items of a row on a Canvas and lets the user drag them. Mouse down stores the press
 * point and captures the mouse. While the button stays down, mouse moves record the pointer
 * position inside the item and start a drag that carries the node and the item itself. The
 * container's drop handler reads these back through GetRelativeItemPosition and
 * GetPositionChanges. Whenever layout updates and the item is not being dragged, it moves itself
 * right of an overlapping neighbour on its left, pushes an overlapping neighbour on its right
 * further along, and centres itself vertically.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Zaldato.TopologyEditor.UI.Interface;
using Zaldato.TopologyEditor.Common.Helper;

namespace Zaldato.TopologyEditor.UI.Views
{
    /// <summary>
    /// Interaction logic for ElementContainerItem.xaml
    /// </summary>
    public class ElementContainerItem : ContentControl
    {
        /// <summary>
        /// Gap kept between neighbouring items; it also widens each neighbour's bounds in the
        /// overlap test, so items closer than this count as colliding.
        /// </summary>
        private const double distanceBetweenElements = 10;

        /// <summary>
        /// Press point inside the item, reset to (0,0) on mouse up; a drag starts only once the
        /// pointer is somewhere other than this point.
        /// </summary>
        private Point mouseStartPosition;
        /// <summary>
        /// Last pointer position inside the item while dragging; the drop handler subtracts its X
        /// from the drop point so the item lands where it was grabbed, and it is also the hotspot
        /// of the drag cursor.
        /// </summary>
        private Point relativeItemPosition;

        static ElementContainerItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ElementContainerItem), new FrameworkPropertyMetadata(typeof(ElementContainerItem)));
        }

        #region constructor
        public ElementContainerItem()
        {
            MouseDown += ElementContainerItem_MouseDown;
            MouseMove += ElementContainerItem_MouseMove;
            MouseUp += ElementContainerItem_MouseUp;
            MouseLeave += ElementContainerItem_MouseLeave;
            LayoutUpdated += ElementContainerItem_LayoutUpdated;
        }
        #endregion

        /// <summary>
        /// Invalidate the actual Position. Visually only in x axis.
        /// </summary>
        private void InvalidatePosition()
        {
            // Get the parent canvas
            Canvas parent = UIHelper.FindParent<Canvas>(this);

            if (parent != null)
            {
                //Get all items which overlap in x and y Axis
                List<ElementContainerItem> list = new List<ElementContainerItem>();
                foreach (var child in parent.Children)
                {
                    ElementContainerItem item = child as ElementContainerItem;
                    // Items being dragged are skipped, so they neither block this item nor get
                    // pushed by it.
                    if (item != null && item != this && !item.IsMoving())
                    {
                        
                        Rect thisBounds = new Rect((double)GetValue(Canvas.LeftProperty), (double)GetValue(Canvas.TopProperty),
                            ActualWidth, ActualHeight);
                        
                        // Example: a neighbour at left 100 with width 50 spans 100 to 160 here, so
                        // this item at left 155 counts as overlapping.
                        Rect childBounds = new Rect(Canvas.GetLeft(item), Canvas.GetTop(item),
                            item.ActualWidth + distanceBetweenElements, item.ActualHeight);

                        if (thisBounds.IntersectsWith(childBounds))
                        {
                            list.Add(item);
                        }
                    }
                }

                // Move only the elements to the right of the dragged element
                if (list.Any())
                {
                    // Overlapping neighbours are split by comparing centres: of those centred left
                    // of this item the rightmost is lastChild, and of those centred at or right of
                    // it the leftmost is firstChild.
                    list = list.OrderBy(i => i.GetCenterRelativeToCanvas().X).ToList();
                    Point thisCenter = GetCenterRelativeToCanvas();

                    // Get the first element right of this container
                    ElementContainerItem firstChild = list.FirstOrDefault(i => i.GetCenterRelativeToCanvas().X >= thisCenter.X);
                    // Get the last element left of this container
                    ElementContainerItem lastChild = list.LastOrDefault(i => i.GetCenterRelativeToCanvas().X < thisCenter.X);

                    // set position dedending on collision
                    if (lastChild != null)
                    {
                        // Example: lastChild at left 50 with width 100 puts this item at left 160.
                        double left = Canvas.GetLeft(lastChild) + lastChild.ActualWidth + distanceBetweenElements;

                        // Writing only on change avoids starting another layout pass once
                        // everything is in place, since each LayoutUpdated calls this method
                        // again.
                        if (Canvas.GetLeft(this) != left)
                        {
                            Canvas.SetLeft(this, left);
                        }
                    }

                    if (firstChild != null)
                    {
                        // The right neighbour is pushed instead of this item; its own
                        // LayoutUpdated then pushes the next one, so the shift runs along the row.
                        double left = Canvas.GetLeft(this) + this.ActualWidth + distanceBetweenElements;

                        if (Canvas.GetLeft(firstChild) != left)
                        {
                            Canvas.SetLeft(firstChild, left);
                        }
                    }
                }

                // move to center (only y value)
                double top = parent.ActualHeight/2 - this.ActualHeight/2;
                // Example: a canvas 200 high and an item 40 high give top 80.
                if (top != Canvas.GetTop(this))
                {
                    Canvas.SetTop(this, top);
                }
                
            }
        }

        public Point GetCenterRelativeToCanvas()
        {
            Canvas parent = UIHelper.FindParent<Canvas>(this);
            // Assumes the item has a Canvas ancestor; the centre is given in that canvas's
            // coordinates.
            return this.TransformToAncestor(parent).Transform(new Point(this.ActualWidth/2, this.ActualHeight/2));
        }

        public bool IsMoving()
        {
            // Capture is taken on mouse down, so this holds only between pressing on the item and
            // releasing the button or losing capture.
            return IsMouseCaptured && Mouse.LeftButton == MouseButtonState.Pressed;
        }

        #region events

        void ElementContainerItem_LayoutUpdated(object sender, EventArgs e)
        {
            if (!IsMoving())
            {
                InvalidatePosition();

                INode node = DataContext as INode;
                // Copies the rendered width to the node so the model knows how wide the item is.
                if (node != null && node.Width != this.ActualWidth)
                {
                    node.Width = this.ActualWidth;
                }
            }
        }

        void ElementContainerItem_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ReleaseMouseCapture();
            mouseStartPosition = new Point();

            // force validation mouse could be out of bounds (canvas)
            InvalidatePosition();
        }

        void ElementContainerItem_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsMoving())
            {
                // Relative to this item, so negative or oversized values mean the pointer has left
                // it.
                relativeItemPosition = e.GetPosition(this);

                // do not allow negative values for x
                // this avoids jumping to the beginning of a canvas
                if (relativeItemPosition.X < 0 || relativeItemPosition.Y < 0)
                {
                    return;
                }


                // e.Source may be a child element inside the item, so the bounds check uses that
                // element's size.
                UIElement element = e.Source as UIElement;

                System.Windows.Size size = element.RenderSize;
                if(size.Width < relativeItemPosition.X || element.RenderSize.Height <  relativeItemPosition.Y )
                {
                    return;
                }

                // A press with no movement starts no drag.
                if (relativeItemPosition != mouseStartPosition)
                {
                    GiveFeedbackEventHandler handler = new GiveFeedbackEventHandler(DragElementGiveFeedback);
                    GiveFeedback += handler;

                    // Package the data for the drag-and-drop operation.
                	DataObject dragData = new DataObject("node", this.DataContext);
                    dragData.SetData("DragSource", this);
                	// DoDragDrop blocks until the drop ends, so the feedback handler stays
                	// attached for the whole drag and is removed only after the drop handler has
                	// run.
                	DragDrop.DoDragDrop(this, dragData, DragDropEffects.Move);

                    GiveFeedback -= handler;
                }
            }
        }

        public Point GetPositionChanges(DragEventArgs e)
        {
            Point changes = new Point(0, 0);
            Point dropPos = e.GetPosition(this);
            // Only a drop inside this item's own bounds, away from the press point, counts as a
            // horizontal move; anything else returns (0,0), which the container treats as no
            // horizontal move.
            if (dropPos.X >= 0 && dropPos.Y >= 0 && dropPos.X <= ActualWidth && dropPos.Y <= ActualHeight && dropPos != mouseStartPosition)
            {
                changes.X = dropPos.X;
            }
            return changes;
        }

        public Point GetRelativeItemPosition()
        {
            return relativeItemPosition;
        }

        void ElementContainerItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // get the mouse position on mouse down on the element (start position)
            mouseStartPosition = e.GetPosition(this);
            // Capturing keeps mouse events coming to this item even outside it and makes IsMoving
            // true while the button is held.
            CaptureMouse();
        }

        void ElementContainerItem_MouseLeave(object sender, MouseEventArgs e)
        {
            // LayoutUpdated skips arranging while the item is dragged, so leaving with the button
            // held arranges it here.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                InvalidatePosition();
            }
        }
        #endregion

        // provide the graph of the creation cursor
        private void DragElementGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            Cursor curs = null;

            if (e.Effects == DragDropEffects.Move)
            {
                if (e.Source is UIElement)
                {
                    double zoom = 1;
                    
                    TopologyCanvas tpCanvas = UIHelper.FindParent<TopologyCanvas>(this);
                    if (tpCanvas != null)
                    {
                        // Zoom stays 1 when no TopologyCanvas encloses the item, so the cursor
                        // image is then unscaled.
                        zoom = tpCanvas.Model.SliderValue;
                    }

                    // The cursor image is built from the source element, with its hotspot at the
                    // grab point.
                    curs = CursorHelper.CreateCursor(e.Source as UIElement, relativeItemPosition, zoom);
                }
                    
                if (curs != null)
                {
                    // Apply the dynamically created cursor
                    e.UseDefaultCursors = false;
                    Mouse.SetCursor(curs);
                }
            }
            else
            {
                // Other effects keep the system cursors.
                e.UseDefaultCursors = true;
            }
            
            e.Handled = true;
        }
    }
}
