/*
 * Dispatch-based event interface exposed to COM, telling a host that content changed or passing it
 * an error text as a BSTR.
 */
using System;
using System.Runtime.InteropServices;

namespace Zaldato.PNIOIsoModuleConfigControl.Interfaces
{
    /// <summary>
    /// Dispatch calls are routed by DispIds 1 and 2, so these ids must stay stable.
    /// </summary>
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("6F1E1172-B337-42FC-8114-9967D84EBBBD")]
    public interface IConfigEvents
    {
        [DispId(1)]
        void OnChangedContent();
       
        [DispId(2)]
        void OnError([MarshalAs(UnmanagedType.BStr)] string error);    
    }
}
