/*
 * Tracks which ISelectable items are currently selected and which one was selected most recently,
 * raising PropertyChanged only when the latter changes. Select and Unselect edit the collection
 * directly. UnselectAll instead sets each item's IsSelected flag, so the collection shrinks there
 * only if those setters call back into this manager.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Zaldato.TopologyEditor.UI.Interface;
using System.ComponentModel;

namespace Zaldato.TopologyEditor.UI.ViewModels
{
    public class SelectionManager : ISelectionManager, INotifyPropertyChanged
    {
        /// <summary>
        /// Kept in insertion order with no duplicates, because Select adds an element only when
        /// Contains does not find it.
        /// </summary>
        ObservableCollection<ISelectable> selectedItems;
        ISelectable lastSelectedItem;

        public event PropertyChangedEventHandler PropertyChanged;

        #region Ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectionManager"/> class.
        /// </summary>
        public SelectionManager()
        {
            selectedItems = new ObservableCollection<ISelectable>();
        }
        #endregion

        #region Public Methods

        public IEnumerable<ISelectable> SelectedItems
        {
            get
            {
                return selectedItems;
            }
        }

        public ISelectable LastSelectedItem
        {
            get
            {
                return lastSelectedItem;
            }
            set
            {
                // This guard stops a repeated selection of the same item from raising a redundant
                // change notification.
                if(lastSelectedItem != value)
                {
                    lastSelectedItem = value;
                    RaisePropertyChanged( "LastSelectedItem" );
                }
            }
        }

        public bool IsSelected(ISelectable element)
        {
            return SelectedItems.Contains(element);
        }

        public void Select(ISelectable element)
        {
            if(element != null && !IsSelected(element))
            {
                selectedItems.Add(element);
            }
            // This runs even for null or an already selected element, so Select(null) clears
            // LastSelectedItem without touching the collection; Select(a) then Select(b) leaves
            // [a, b] with b as the last item.
            LastSelectedItem = element;
        }

        public void Unselect(ISelectable element)
        {
            if(null != element && IsSelected(element))
            {
                selectedItems.Remove(element);
            }
            // After Select(a), Select(b), Unselect(b), the last item becomes null rather than
            // falling back to a.
            if(LastSelectedItem == element)
            {
                LastSelectedItem = null;
            }
        }


        public void UnselectAll()
        {
			// need new list as foreach is prevented to work with a collection that has changed!
            var selectedItems = this.selectedItems.ToArray();
            // Only the flags change here, and LastSelectedItem is cleared afterwards whatever the
            // setters did.
            foreach(var item in selectedItems)
            {
                item.IsSelected = false;
            }

            LastSelectedItem = null;
        }

        public void RaisePropertyChanged(string propertyName)
        {
            // Copying the event to a local makes the null check and the call use the same
            // delegate, even if a subscriber detaches in between.
            var handler = PropertyChanged;
            if(handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
