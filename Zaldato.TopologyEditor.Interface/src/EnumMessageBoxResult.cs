#region  ===================================================  Using  ===================================================


#endregion


namespace Zaldato.TopologyEditor.Interface
{
	/// <summary>
	/// fake enum for portability reasons
	/// </summary>
	public enum EnumMessageBoxResult
	{
		/// <summary>
		/// None is zero, the value of an unset result.
		/// </summary>
		None   = 0,
		Yes    = 6,
		No     = 7,

                OK     = 1,
		Cancel = 2,
	}
}
