// Stand-in for the DTM base interop library under the spelling DtmBaseLib: the types that no file of the parts
// holds under this spelling (Zaldato.SignalConfigurationsControl holds IDTMBaseActiveX, IDTMBaseAdmin, IPDIDataAdmin and userLevel). The GUIDs
// of IActiveXDataAdmin and IEventData are those of the same interfaces in Zaldato.PNIOIsoModuleConfigControl's DTMBaseLib files; the connection
// point pair has the shape of the COM standard interfaces of that name.
using System;
using System.Runtime.InteropServices;

namespace DtmBaseLib
{
    public enum E_ONLINE_STATUS
    {
        E_CONNECTING = 1,
        E_CONNECTED = 2,
        E_DISCONNECTING = 3,
        E_DISCONNECTED = 4,
    }

    public interface IDTMBase
    {
        void Connect(string invokeId, string functionCall, object activeX);

        void Disconnect(string invokeId);
    }

    [ComImport, Guid("DFE2C355-3B38-47AE-BC9C-3D5A083ADC86"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IActiveXDataAdmin
    {
        bool Commit();

        void Revert();

        bool IsValid();

        void SetUserLevel(int lUserLevel);
    }

    [ComImport, Guid("A6C4218C-7F5C-4746-9AF4-50EC00882740"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEventData
    {
        void Update(int lType);
    }

    [ComImport, Guid("B196B284-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IConnectionPointContainer
    {
        void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP);
    }

    [ComImport, Guid("B196B286-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IConnectionPoint
    {
        void Advise([MarshalAs(UnmanagedType.IUnknown)] object pUnkSink, out uint pdwCookie);

        void Unadvise(uint dwCookie);
    }
}
