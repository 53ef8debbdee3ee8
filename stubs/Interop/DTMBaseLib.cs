// Stand-in for the DTM base interop library under the spelling DTMBaseLib: the interfaces that no file of the
// parts holds under this spelling (Zaldato.PNIOIsoModuleConfigControl holds IDTMBaseActiveX, IActiveXDataAdmin, IEventData, IPDIDataAdmin and
// the enums). GetOnlineStatus answers the number of DTMBaseLib.E_ONLINE_STATUS, which lives in Zaldato.PNIOIsoModuleConfigControl's file.
using System;
using System.Runtime.InteropServices;

namespace DTMBaseLib
{
    public interface IDTMBaseAdmin
    {
        int GetLCID();

        int GetOnlineStatus(string bstrFunc);

        void GetCommonData(Guid iid, [MarshalAs(UnmanagedType.IUnknown)] out object pUnk);
    }

    public interface IDTMBase
    {
        void Connect(string invokeId, string functionCall, object activeX);

        void Disconnect(string invokeId);

        bool Commit(string invokeId);
    }
}
