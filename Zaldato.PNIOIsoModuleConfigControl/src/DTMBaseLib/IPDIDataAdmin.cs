/*
 * Embedded COM interface whose single method returns a connection point container, the standard
 * COM route for finding a connection point and advising an event sink.
 */
#pragma warning disable 1591

namespace DTMBaseLib
{
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    [System.Runtime.InteropServices.GuidAttribute("FC3DC48A-14F9-4905-95CE-1B44263D7009")]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPDIDataAdmin
    {

        /// <summary>
        /// Marshaled as an interface pointer and seen in .NET as the ComTypes
        /// IConnectionPointContainer, on which FindConnectionPoint looks up a point by interface
        /// id.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IConnectionPointContainer GetEventDataConnectionPoint();
    }
}
#pragma warning restore 1591
