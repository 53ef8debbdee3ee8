/*
 * Severity levels for element state; None is zero and so the default.
 */
namespace Zaldato.TopologyEditor.Interface
{
	public enum TypeOfState
	{
		None,
		Info,
		Warning,
		Error
	}
}
