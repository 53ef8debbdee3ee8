/*
 * Mirrors message box button choices with the numeric codes Windows uses, so a cast to the
 * platform's own button type keeps the same choice.
 */
#region  ===================================================  Using  ===================================================


#endregion


namespace Zaldato.TopologyEditor.Interface
{
	/// <summary>
	/// fake enum for portability reasons
	/// </summary>
	public enum EnumMessageBoxButton
	{
		OK       = 0x00000000,
		OKCancel = 0x00000001,
		YesNo    = 0x00000004,
		YesNoCancel = 0x00000003,
	}
}
