/*
 * Holds two shared string constants, a key for dropped reference IDs and a text marker separating
 * parameter blocks.
 */
#region  ===================================================  Using  ===================================================


#endregion

namespace Zaldato.TopologyEditor.Interface
{
	public class Definitions
	{
		public const string CONST_DROPPED_REFID = "DroppedRefID";
		public const string CONST_SEPARATOR_PARAMETERS = "###PARAMETERS###";
	} 
}
