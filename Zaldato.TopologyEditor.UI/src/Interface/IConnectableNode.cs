using System.Windows;

namespace Zaldato.TopologyEditor.UI.Interface
{
    /// <summary>
    /// A node a connection can end at; TopologyCanvasPosition is that end in the coordinates of
    /// the topology canvas.
    /// </summary>
    public interface IConnectableNode : INode
    {
        IConnectionCreator ConnectionCreator { get; }
        Point TopologyCanvasPosition { get; set; }
    }
}
