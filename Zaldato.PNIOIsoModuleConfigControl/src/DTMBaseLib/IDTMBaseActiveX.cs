/*
 * Embedded COM callback interface used to notify of language, lock, connection and data-source
 * changes.
 */
#pragma warning disable 1591

namespace DTMBaseLib
{
    using System.Runtime.InteropServices;
    
    
    [System.Runtime.InteropServices.GuidAttribute("9805966D-729C-49CB-95F8-2EE8971FE184")]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDTMBaseActiveX
    {
        
        /// <summary>
        /// Because the interface is IUnknown-based, callers bind by vtable slot rather than by
        /// name, so member order must stay as declared.
        /// </summary>
        void OnChangeLanguage();
        
        void OnLock();
        
        void OnUnLock();
        
        void OnChangeConnection();
        
        void OnChangeDataSource();
    }
}
#pragma warning restore 1591
