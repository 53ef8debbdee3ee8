/*
 * Declares a COM-visible dual interface for a configuration data source, with methods that take a
 * system tag, channel path and container, export a parameter string, and apply.
 */
using System;
using System.Runtime.InteropServices;

namespace Zaldato.Model.ConfigurationDataSource
{
  [ComVisible(true)]
  [Guid("67F6AA4C-A9A5-4682-98F9-15BDF2246A74")]
  [InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IConfigurationDataSource
  {
    long Init(string systemTag, string channelPath, Jigfdt.Fdt100.IFdtContainer container);

    /// <summary>
    /// Callers that omit the byte boundaries and alignment get the defaults shown; because the
    /// parameter string is passed by ref, the implementation can replace it.
    /// </summary>
    long ExportParameter(ref string parameter, uint inputByteBoundary = 0x1650, uint outputByteBoundary = 0x1680, uint moduleByteAlignment = 1);

    long Apply();
  }
}
