/*
 * Embedded IUnknown-based COM callback interface with one method that receives an integer update
 * type.
 */
#pragma warning disable 1591

namespace DTMBaseLib
{
    using System.Runtime.InteropServices;

    [System.Runtime.InteropServices.GuidAttribute("A6C4218C-7F5C-4746-9AF4-50EC00882740")]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEventData
    {
        /// <summary>
        /// Calls arrive through the vtable slot; the DispId plays no part in that binding.
        /// </summary>
        [System.Runtime.InteropServices.DispId(0x60010000)]
        void Update(int lType);
    }
}
#pragma warning restore 1591
