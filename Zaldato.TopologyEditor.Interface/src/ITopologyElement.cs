/*
 * Defines the common identity, text and state fields shared by devices, ports and connections.
 */
using System;

namespace Zaldato.TopologyEditor.Interface
{
	public interface ITopologyElement
	{
		string ID { get; set; }
		string Name { get; set; }
		string Type { get; set; }
		string Description { get; set; }
		TypeOfState State { get; set; }
		string StateMessage { get; set; }
	}
}
