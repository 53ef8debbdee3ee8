using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Zaldato.TopologyEditor.UI
{
    /// <summary>
    /// Static helper class
    /// </summary>
    public static class UIHelper
    {
        /// <summary>
        /// Finds the parent.
        /// </summary>
        /// <param name="child">The child.</param>
        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            // Walks up the visual tree only, so parents reachable only through the logical tree
            // are not found. Returns null if no ancestor of type T exists; the child itself is
            // never returned.
            if (child == null) return null;

            //get parent item
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            //we've reached the end of the tree
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            T parent = parentObject as T;
            if (parent != null)
            {
                return parent;
            }

            //use recursion to proceed with next level
            return FindParent<T>(parentObject);
        }

        /// <summary>
        /// Finds the visual children.
        /// </summary>
        /// <param name="depObj">The dep obj.</param>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            // Depth-first, pre-order: a matching child is yielded before its own descendants.
            // Evaluation is lazy, so the tree is read while enumerating and must not change
            // meanwhile.
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }
    }
}
