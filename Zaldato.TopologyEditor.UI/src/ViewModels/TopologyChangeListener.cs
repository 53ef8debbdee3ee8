/*
 * Keeps the view-model lists of a TopologySource in step with the core editor's device collection,
 * its connection collection and each device's port collection. The constructor registers this
 * object with CollectionChangedEventManager for the device and connection collections and for the
 * port collection of every device already present. ReceiveWeakEvent then runs each change on the
 * UI dispatcher when there is one and hands it to a handler chosen by which collection sent it.
 * Device additions create nodes and register the new ports, and device removals drop the node and
 * unregister its ports. Connection and port changes add or remove connection view models and port
 * children, and a Reset deselects and clears the matching list.
 */
using Zaldato.TopologyEditor.Common;
using Zaldato.TopologyEditor.Interface;
using Zaldato.TopologyEditor.UI.Interface;
using Zaldato.TopologyEditor.UI.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace Zaldato.TopologyEditor.UI.ViewModels
{
    /// <summary>
    /// Class to get all INotifyCollectionChanged events, independent of of the collection instance.
    /// This is neccessary to catch the events from the core, the device collection in the editor and the ports in 
    /// all devices.
    ///
    /// Keep in mind: This class uses a weak refernce pattern. Only the port collections of removed devices
    /// get unregistered; the device and connection collections stay registered.
    /// </summary>
    class TopologyChangeListener : IWeakEventListener
    {
        /// <summary>
        /// The TopologySource whose Nodes and Connections are updated; its core collections are
        /// also compared by reference with each event sender to route the event.
        /// </summary>
        private TopologySource source;

        public TopologyChangeListener(TopologySource source)
        {
            this.source = source;

            // Register for "INotifyCollectionChanged" events of the device and connection collections of the core:
            CollectionChangedEventManager.AddListener(source.topologyEditor.Devices as INotifyCollectionChanged, this);
            CollectionChangedEventManager.AddListener(source.topologyEditor.Connections as INotifyCollectionChanged, this);
            // Ports of devices that exist at construction must be registered here, since
            // HandleDevicesChanges only registers devices added later; port collections that do
            // not raise change events are skipped.
            foreach (var device in source.topologyEditor.Devices)
            {
                if (device.Ports is INotifyCollectionChanged)
                {
                    // Register for "INotifyCollectionChanged" events of the port collection of the device:
                    CollectionChangedEventManager.AddListener(device.Ports as INotifyCollectionChanged, this);
                }
            }
        }

        /// <summary>
        /// Runs the action synchronously through the application's dispatcher so that bound
        /// view-model collections change on the UI thread; Dispatcher.Invoke blocks until the
        /// action completes. Without an Application or dispatcher, the action runs directly on the
        /// calling thread.
        /// </summary>
        public void TryDispatch(Action action)
        {
            // if in unittest application is null or has no dispatcher!
            if (Application.Current != null && Application.Current.Dispatcher != null)
            {
                Application.Current.Dispatcher.Invoke(action);
                return;
            }
            action();
        }

        /// <summary>
        /// Returns true for every event, including those it ignores; only
        /// CollectionChangedEventManager events carrying NotifyCollectionChangedEventArgs are acted
        /// on.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(CollectionChangedEventManager))
            {
                var args = e as NotifyCollectionChangedEventArgs;
                if (args != null)
                {
                    TryDispatch(() =>
                    {
                        // We have some collections in which items may got changed:
                        //    source.topologyEditor.Devices
                        //    source.topologyEditor.Connections
                        //    source.topologyEditor.Devices[].Ports
                        //
                        // So we must check here, if one of these collections has changed and then updat the
                        // TopologySources Nodes and Connections list accordingly
                        if (sender == source.topologyEditor.Devices)
                        {
                            HandleDevicesChanges(args);
                        }
                        else if (sender == source.topologyEditor.Connections)
                        {
                            HandleConnectionsChanges(args);
                        }
                        else if (sender is IEnumerable<ITopologyDevicePort>)
                        {
                            // The two core collections are matched by reference first; any other
                            // sender that is a port enumerable is treated as some device's port
                            // collection.
                            HandlePortChanges(sender, args);
                        }
                    });
                }
            }
            return true;
        }

        /// <summary>
        /// Only Add, Remove and Reset change the node list; other actions leave it as it is.
        /// </summary>
        private void HandleDevicesChanges(NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // update NodeList
                    TryDispatch(() =>
                    {
                        // Each new device gets its node first, and then its port collection is
                        // registered so later port changes reach HandlePortChanges. This inner
                        // TryDispatch already runs on the dispatcher thread, where Invoke executes
                        // inline.
                        foreach (var itemToAdd in args.NewItems.Cast<ITopologyDevice>())
                        {
                            source.CreateAndAddNode(itemToAdd);

                            if (itemToAdd.Ports is INotifyCollectionChanged)
                            {
                                // Register for "INotifyCollectionChanged" events of the port collection of the device:
                                CollectionChangedEventManager.AddListener(itemToAdd.Ports as INotifyCollectionChanged, this);
                            }
                        }
                    });
                    break;

                case NotifyCollectionChangedAction.Remove:
                    // update NodeList
                    foreach (var itemToRemove in args.OldItems.Cast<ITopologyDevice>())
                    {
                        // A device without a view model skips the node removal, but its port
                        // collection is still unregistered below.
                        var deviceVM = source.FindDeviceViewModelForDevice(itemToRemove);
                        if (deviceVM != null)
                        {
                            // The node is deselected before it is taken out of Nodes.
                            deviceVM.IsSelected = false;
                            (source.Nodes as IList<INode>).Remove(deviceVM);
                        }

                        if (itemToRemove.Ports is INotifyCollectionChanged)
                        {
                            // Unregister:
                            CollectionChangedEventManager.RemoveListener(itemToRemove.Ports as INotifyCollectionChanged, this);
                        }
                    }
                    break;

                // A Reset event carries no OldItems, so no port collection can be unregistered
                // here; only the node list is emptied.
                case NotifyCollectionChangedAction.Reset:
                    // update NodeList
                    foreach (var i in source.Nodes)
                    {
                        i.IsSelected = false;
                    }
                    (source.Nodes as IList<INode>).Clear();
                    break;
            }
        }

        /// <summary>
        /// Mirrors HandleDevicesChanges for connections, with no listener bookkeeping because
        /// connections have no child collection to watch.
        /// </summary>
        private void HandleConnectionsChanges(NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // update ConnectionList
                    foreach (var itemToAdd in args.NewItems.Cast<ITopologyConnection>())
                    {
                        source.CreateAddConnection(itemToAdd);
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    // update ConnectionList
                    foreach (var itemToRemove in args.OldItems.Cast<ITopologyConnection>())
                    {
                        // Connections with no matching view model are skipped.
                        var connVM = source.FindConnectionViewModelForConnection(itemToRemove);
                        if (connVM != null)
                        {
                            connVM.IsSelected = false;
                            (source.Connections as IList<IConnection>).Remove(connVM);
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // update ConnectionList
                    foreach (var i in source.Connections)
                    {
                        i.IsSelected = false;
                    }
                    (source.Connections as IList<IConnection>).Clear();
                    break;
            }
        }

        /// <summary>
        /// Finds the owning device by comparing each device's Ports reference with the sender, then
        /// the node whose Content is that device. If either lookup fails, or the node is not a
        /// DeviceViewModel, the event is ignored. For example, a port event from a device no longer
        /// in Devices gives a null dev and changes nothing.
        /// </summary>
        private void HandlePortChanges(object sender, NotifyCollectionChangedEventArgs args)
        {
            var dev = source.topologyEditor.Devices.FirstOrDefault(d => d.Ports == sender);
            if (dev != null)
            {
                var devNode = source.Nodes.FirstOrDefault(n => n.Content == dev);
                var devVM = devNode as DeviceViewModel;
                if (devVM != null)
                {
                    switch (args.Action)
                    {
                        case NotifyCollectionChangedAction.Add:
                            // update NodeList
                            foreach (var itemToAdd in args.NewItems.Cast<ITopologyDevicePort>())
                            {
                                // Every new port view model shares the source's SelectionManager
                                // and connection creator.
                                devVM.AddChild(new PortViewModel() { Content = itemToAdd, SelectionManager = source.SelectionManager, ConnectionCreator = source.connectionCreator });
                            }
                            break;

                        case NotifyCollectionChangedAction.Remove:
                            // update NodeList
                            foreach (var itemToRemove in args.OldItems.Cast<ITopologyDevicePort>())
                            {
                                // Ports are matched by Content reference; a port with no view
                                // model is skipped.
                                var port = devVM.Children.OfType<PortViewModel>().FirstOrDefault(p => p.Content == itemToRemove);
                                if (port != null)
                                {
                                    port.IsSelected = false;
                                    devVM.RemoveChild(port);
                                }
                            }
                            break;

                        case NotifyCollectionChangedAction.Reset:
                            // update NodeList
                            var ports = devVM.Children.ToArray();
                            foreach (var port in ports)
                            {
                                port.IsSelected = false;
                                devVM.RemoveChild(port);
                            }
                            break;
                    }
                }
            }
        }
    }
}
