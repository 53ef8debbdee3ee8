/*
 * Embedded COM interface, identified by its Guid, through which edited data is committed, reverted
 * or checked for validity, and a user level is set.
 */
#pragma warning disable 1591

namespace DTMBaseLib
{
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    
    [System.Runtime.InteropServices.GuidAttribute("DFE2C355-3B38-47AE-BC9C-3D5A083ADC86")]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IActiveXDataAdmin
    {
        
        bool Commit();
        
        void Revert();
        
        bool IsValid();
        
        /// <summary>
        /// Takes a plain int, so a userLevel value must be cast; its values 0 to 3 pass through
        /// unchanged.
        /// </summary>
        void SetUserLevel(int lUserLevel);
    }
}
#pragma warning restore 1591
