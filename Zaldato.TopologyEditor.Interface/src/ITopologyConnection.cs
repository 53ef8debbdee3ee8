/*
 * Adds to a topology element the IDs of its two end ports.
 */
namespace Zaldato.TopologyEditor.Interface
{
	public interface ITopologyConnection : ITopologyElement
	{
		string SourcePortID { get; set; }
		string DestinationPortID { get; set; }
	}
}
