/*
 * A ListCollectionView that rebuilds itself when a named property changes on one of its items. The
 * constructor subscribes to the source list's collection changes, if it raises them, and registers
 * a weak property-change listener on each item already in the list. Later adds attach listeners
 * and removes detach them. Every property notification reaches ReceiveWeakEvent, which refreshes
 * the view only when the changed property's name is in LiveShapingProperties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Zaldato.TopologyEditor.Common
{
    public class LiveShapingListCollectionView : ListCollectionView, IWeakEventListener
    {
        /// <summary>
        /// Names of item properties whose change triggers a refresh. It starts empty, so no change
        /// refreshes the view until a caller adds names.
        /// </summary>
        public ObservableCollection<string> LiveShapingProperties { get; private set; }

        public LiveShapingListCollectionView(IList list)
            : base(list)
        {
            LiveShapingProperties = new ObservableCollection<string>();

            // A source list that does not raise collection changes only gets listeners for the
            // items it holds now.
            if (list is INotifyCollectionChanged)
            {
                (list as INotifyCollectionChanged).CollectionChanged += HandleCollectionChanged;
            }

            foreach (object obj in list)
            {
                ListenForPropertyChanges(obj);
            }
        }

        // Register for change notifications for each parameter that may affect sorting or filtering
        private void ListenForPropertyChanges(object item)
        {
            if (item is INotifyPropertyChanged)
            {
                // Going through the weak event manager means the item's event does not keep this
                // view alive.
                PropertyChangedEventManager.AddListener((INotifyPropertyChanged)item, this, String.Empty);
            }
        }
        // Clean up any change notifications when removing an item from the collection.
        private void StopListeningForPropertyChanges(object item)
        {
            if (item is INotifyPropertyChanged)
                PropertyChangedEventManager.RemoveListener((INotifyPropertyChanged)item, this, String.Empty);
        }

        private void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                        ListenForPropertyChanges(item);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                        StopListeningForPropertyChanges(item);
                    break;
            }
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(PropertyChangedEventManager))
            {
                PropertyChangedEventArgs pArgs = e as PropertyChangedEventArgs;
                if (pArgs != null)
                {
                    if (LiveShapingProperties.Contains(pArgs.PropertyName))
                    {
                        // Refresh rebuilds the whole view, so each matching change costs a full
                        // re-sort and re-filter.
                        this.Refresh();
                    }
                }
            }
            return true;
        }
    }
}
