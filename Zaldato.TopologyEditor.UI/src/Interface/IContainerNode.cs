using System.Collections.Generic;

namespace Zaldato.TopologyEditor.UI.Interface
{
    /// <summary>
    /// A node that holds other nodes, e.g. a device with its ports.
    /// </summary>
    public interface IContainerNode : INode
    {
        IEnumerable<INode> Children { get; }
        void AddChild(INode child);
        void RemoveChild(INode child);
    }
}
