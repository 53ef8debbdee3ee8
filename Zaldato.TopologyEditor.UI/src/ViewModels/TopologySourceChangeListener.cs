using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Zaldato.TopologyEditor.UI.Interface;

namespace Zaldato.TopologyEditor.UI.ViewModels
{
    /// <summary>
    /// Raises TopologySourceChanged, with the changed object as sender, whenever the source's
    /// nodes, connections or rows change: a collection gains or loses members, or a member,
    /// a device's port or a row's lane changes a property. Members are followed as they come and
    /// go, also when a collection is cleared. Plain events are used, no WPF weak events.
    /// </summary>
    public class TopologySourceChangeListener
    {
        /// <summary>
        /// Per observed collection, the members it had at the last change.
        /// </summary>
        private Dictionary<INotifyCollectionChanged, List<object>> collections = new Dictionary<INotifyCollectionChanged, List<object>>();

        public event EventHandler TopologySourceChanged;

        public TopologySourceChangeListener(TopologySource source)
        {
            Observe(source.Nodes);
            Observe(source.Connections);
            Observe(source.ElementContainers);
        }

        protected TopologySourceChangeListener()
        {
        }

        protected void Observe(object item)
        {
            INotifyCollectionChanged collection = item as INotifyCollectionChanged;
            if (collection != null)
            {
                collections[collection] = new List<object>();
                collection.CollectionChanged += HandleCollectionChanged;
                UpdateMembers(collection);
                return;
            }

            INotifyPropertyChanged notifying = item as INotifyPropertyChanged;
            if (notifying != null)
            {
                notifying.PropertyChanged += HandlePropertyChanged;
            }
            foreach (object part in PartsOf(item))
            {
                Observe(part);
            }
        }

        private void Unobserve(object item)
        {
            INotifyCollectionChanged collection = item as INotifyCollectionChanged;
            if (collection != null)
            {
                collection.CollectionChanged -= HandleCollectionChanged;
                foreach (object member in collections[collection])
                {
                    Unobserve(member);
                }
                collections.Remove(collection);
                return;
            }

            INotifyPropertyChanged notifying = item as INotifyPropertyChanged;
            if (notifying != null)
            {
                notifying.PropertyChanged -= HandlePropertyChanged;
            }
            foreach (object part in PartsOf(item))
            {
                Unobserve(part);
            }
        }

        /// <summary>
        /// The objects observed with an item: a device's ports, a row's lanes and the loose end
        /// of a connection in progress.
        /// </summary>
        private static IEnumerable<object> PartsOf(object item)
        {
            if (item is IContainerNode)
            {
                yield return ((IContainerNode)item).Children;
            }
            if (item is ElementContainerViewModel)
            {
                yield return ((ElementContainerViewModel)item).ConnectionSlots;
            }
            if (item is ConnectionInProgressViewModel)
            {
                yield return ((ConnectionInProgressViewModel)item).Destination;
            }
        }

        private void UpdateMembers(INotifyCollectionChanged collection)
        {
            List<object> before = collections[collection];
            List<object> now = ((IEnumerable)collection).Cast<object>().ToList();
            collections[collection] = now;
            foreach (object member in before.Except(now))
            {
                Unobserve(member);
            }
            foreach (object member in now.Except(before))
            {
                Observe(member);
            }
        }

        private void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateMembers((INotifyCollectionChanged)sender);
            RaiseTopologySourceChanged(sender);
        }

        private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseTopologySourceChanged(sender);
        }

        private void RaiseTopologySourceChanged(object sender)
        {
            EventHandler handler = TopologySourceChanged;
            if (handler != null)
            {
                handler(sender, EventArgs.Empty);
            }
        }
    }
}
