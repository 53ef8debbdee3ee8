/*
 * Adds to a topology element its list of ports and a graphic path.
 */
using System.Collections.Generic;

namespace Zaldato.TopologyEditor.Interface
{
	public interface ITopologyDevice : ITopologyElement
	{
		IList<ITopologyDevicePort> Ports { get; set; }
		string GraphicPath { get; set; }
	}
}
