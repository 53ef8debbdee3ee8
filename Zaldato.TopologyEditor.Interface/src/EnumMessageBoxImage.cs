/*
 * Mirrors message box icons with the Windows icon codes; several names are aliases that share one
 * value and compare equal.
 */
#region  ===================================================  Using  ===================================================


#endregion


namespace Zaldato.TopologyEditor.Interface
{
	/// <summary>
	/// fake enum for portability reasons
	/// </summary>
	public enum EnumMessageBoxImage
	{
				  /// <summary>
				  /// Error, Hand and Stop all equal 0x10, so ToString on that value may give any of
				  /// the three names.
				  /// </summary>
				  Error       = 0x00000010,
				  Exclamation = 0x00000030,
				  Warning     = 0x00000030,
				  Information = 0x00000040,
				  Question    = 0x00000020,
				  Asterisk    = 0x00000040,
				  Hand        = 0x00000010,
				  Stop        = 0x00000010,
				  None        = 0,
	}

}
