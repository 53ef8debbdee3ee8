/*
 * Gives access to the editor and its factory, and finds, creates and removes devices, ports and
 * connections by string ID. Elements refer to one another by ID only: a port names its device, and
 * a connection names the device and port at each end.
 */
using Zaldato.TopologyEditor.Interface;

namespace Zaldato.TopologyEditor.Manager.Interface
{
    /// <summary>
    /// The topology data of the editor: elements found, created and removed by their IDs.
    /// </summary>
    public interface ITopologyEditorDataManager
    {
        ITopologyEditor TopologyEditor { get; }
        ITopologyFactory TopologyFactory { get; }

        ITopologyDevice GetDeviceByID(string refID);
        ITopologyDevicePort GetPortByID(string refID);
        ITopologyConnection GetConnectionByID(string refID);

        ITopologyDevice CreateDevice(string refID, bool isDropped);
        ITopologyDevicePort CreatePort(string refID, string deviceID);
        /// <summary>
        /// The end IDs come source first, then destination, each as a device ID followed by a port
        /// ID.
        /// </summary>
        ITopologyConnection CreateConnection(string refID, string sourceDeviceID, string sourcePortID, string destinationDeviceID, string destinationPortID);

        void RemoveConnectionByID(string refID);
        void RemoveDeviceByID(string refID);
        void RemovePortByID(string refID);
    }
}
