/*
 * Plain device, port and connection elements, exported through MEF under the contract names
 * PNDevice, PNPort and PNConnection. NonShared gives each import a new instance. They only hold
 * data, and the port accepts any start and end of a connection.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Zaldato.TopologyEditor.Interface;

namespace TopologyTestProfile
{
    /// <summary>
    /// Plain elements under the PN profile's contract names; the profile exports no plugin.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export("PNDevice", typeof(ITopologyDevice))]
    public class Device : TopologyElementBase, ITopologyDevice
    {
        public IList<ITopologyDevicePort> Ports { get; set; } = new List<ITopologyDevicePort>();
        public string GraphicPath { get; set; }
    }

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export("PNPort", typeof(ITopologyDevicePort))]
    public class Port : TopologyElementBase, ITopologyDevicePort
    {
        public bool CanBeginConnection() { return true; }
        /// <summary>
        /// Returns null, so a ConnectionCreator working with this port passes a null connection to
        /// its in-progress view model.
        /// </summary>
        public ITopologyConnection BeginConnection() { return null; }
        public bool CanEndConnection(ITopologyConnection connection) { return true; }
        public void EndConnection(ITopologyConnection connection) { }
        public void CancelConnection(ITopologyConnection connection) { }
    }

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export("PNConnection", typeof(ITopologyConnection))]
    public class Connection : TopologyElementBase, ITopologyConnection
    {
        public string SourcePortID { get; set; }
        public string DestinationPortID { get; set; }
    }
}
