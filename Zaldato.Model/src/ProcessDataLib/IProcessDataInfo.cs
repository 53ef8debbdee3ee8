namespace ProcessDataLib
{
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  /// <summary>
  /// Interface to process data info.
  /// </summary>
  [ComImport, Guid("5EAFF5AA-41E5-43E6-9FC4-ED6CC42F1AB7")]
  public interface IProcessDataInfo
  {
    /// <summary>
    /// Export the process data info.
    /// </summary>
    /// <param name="pbstrProcessDataInfo">Reference to the output string.</param>
    /// <param name="pvarResult">Reference to the boolean return value.</param>
    [DispId(0x60020000)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Export([MarshalAs(UnmanagedType.BStr)] out string pbstrProcessDataInfo, out bool pvarResult);
  }
}
