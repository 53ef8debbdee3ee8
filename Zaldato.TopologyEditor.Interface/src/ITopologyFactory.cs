/*
 * Builds devices, ports, connections and plugins from a profile name; the first three also take an
 * element ID.
 */
namespace Zaldato.TopologyEditor.Interface
{
	public interface ITopologyFactory
	{
		ITopologyDevice CreateDevice(string profileName, string id);
		ITopologyDevicePort CreateDevicePort(string profileName, string id);
		ITopologyConnection CreateConnection(string profileName, string id);
		ITopologyPlugin CreatePlugin(string profileName);
	}
}
