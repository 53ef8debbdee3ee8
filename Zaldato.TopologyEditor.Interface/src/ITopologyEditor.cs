/*
 * Exposes the editor's model of devices, ports and connections, with add, remove and lookup by ID.
 * Ports are added under a device ID, and each kind of element can be removed either by instance or
 * by ID.
 */
using System.Collections.Generic;

namespace Zaldato.TopologyEditor.Interface
{
	public interface ITopologyEditor
	{
		E_ONLINE_STATUS Status { get; set; }
		bool DisableChangeEvent { get; set; }
		bool AllowUpdate { get; set; }
		string LastDroppedDeviceID { get; set; }
		IEnumerable<ITopologyDevice> Devices { get; }
		IEnumerable<ITopologyConnection> Connections { get; }
		ITopologyPlugin TopologyPlugin { get; }

		/// <summary>
		/// Add methods return a bool, so an implementation can report whether the element was
		/// accepted.
		/// </summary>
		bool AddDevice(ITopologyDevice device);
		void RemoveDevice(ITopologyDevice device);
		void RemoveDevice(string deviceID);
		ITopologyDevice GetDevice(string deviceID);

		bool AddConnection(ITopologyConnection connection);
		void RemoveConnection(ITopologyConnection connection);
		void RemoveConnection(string connectionID);
		ITopologyConnection GetConnection(string connectionID);

		bool AddPort(ITopologyDevicePort port, string deviceID);
		void RemovePort(ITopologyDevicePort port);
		void RemovePort(string portID);
		ITopologyDevicePort GetPort(string portID);

		ITopologyDevice GetDeviceForPortID(string portID);
	}
}
