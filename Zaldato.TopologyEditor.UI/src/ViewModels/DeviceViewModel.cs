using Zaldato.TopologyEditor.UI.Interface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Zaldato.TopologyEditor.UI.ViewModels
{
    /// <summary>
    /// View model of a device node.
    /// </summary>
    public class DeviceViewModel : NodeViewModelBase, IContainerNode
    {
        #region Constructor

        /// <summary>
        /// The collection is created once and never replaced, so bindings to Children keep
        /// observing the same instance.
        /// </summary>
        public DeviceViewModel()
        {
            this.internalChildren = new ObservableCollection<INode>();
        }

        #endregion

        #region IContainerNode Members

        /// <summary>
        /// Exposed as IEnumerable but backed by an ObservableCollection, so bound views get add and
        /// remove notifications.
        /// </summary>
        public IEnumerable<INode> Children
        {
            get { return this.internalChildren; }
        }

        public void AddChild(INode child)
        {
            if (child == null)
            {
                // Null children are rejected; duplicates are not checked and may be added twice.
                throw new ArgumentNullException();
            }
            else
            {
                this.internalChildren.Add(child);
            }
        }

        public void RemoveChild(INode child)
        {
            if (child == null)
            {
                throw new ArgumentNullException();
            }
            else
            {
                // Removing a child that is not present does nothing.
                this.internalChildren.Remove(child);
            }
        }

        /// <summary>
        /// This is a local holding property to manage viewed children in the topology.
        /// This property will bind from the topology view to the children in the model. 
        /// </summary>
        private ObservableCollection<INode> internalChildren;

        #endregion
    }
}
