/*
 * Lists connection phases; E_UNDEFINED is zero, so it is the default value.
 */
namespace Zaldato.TopologyEditor.Interface
{
	public enum E_ONLINE_STATUS
	{
		E_UNDEFINED,
		E_CONNECTING,
		E_CONNECTED,
		E_DISCONNECTING,
		E_DISCONNECTED
	}
}
