/*
 * A port first checks and then starts a connection object, and that same object is handed back to
 * end or cancel it.
 */
namespace Zaldato.TopologyEditor.Interface
{
	public interface ITopologyDevicePort : ITopologyElement
	{
		bool CanBeginConnection();
		ITopologyConnection BeginConnection();

		bool CanEndConnection(ITopologyConnection connection);
		void EndConnection(ITopologyConnection connection);
		void CancelConnection(ITopologyConnection connection);
	}
}
