/*
 * Declares COM interfaces and an enum through which managed code calls COM objects: language,
 * lock, connection and data-source notifications; queries for a locale id, an online status and
 * shared objects by interface id; and property reads plus an event connection point. Each type
 * carries a fixed GUID and a TypeIdentifier, so the runtime treats it as the same type as any
 * declaration with the same identity. No state is held here, and the declarations impose no call
 * order.
 */
namespace DtmBaseLib
{
    /// <summary>
    /// Because the interface is IUnknown-based, each method is reached by its vtable slot in
    /// declaration order, so inserting, removing or reordering members shifts every later slot and
    /// makes calls land on the wrong method.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("9805966D-729C-49CB-95F8-2EE8971FE184")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [global::System.Runtime.InteropServices.TypeIdentifier]
    public interface IDTMBaseActiveX
    {
        /// <summary>
        /// InternalCall with no body means the runtime forwards each call to the COM object;
        /// nothing is implemented in managed code.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnChangeLanguage();

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnLock();


        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnUnLock();

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnChangeConnection();


        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnChangeDataSource();
    }

    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("914C74BD-3E08-4287-94A8-4134556A3111")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [global::System.Runtime.InteropServices.TypeIdentifier]
    public interface IDTMBaseAdmin
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetLCID();

        /// <summary>
        /// The function name is marshaled as a BSTR that is allocated for the duration of the call.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        E_ONLINE_STATUS GetOnlineStatus([global::System.Runtime.InteropServices.In][global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrFunc);

        /// <summary>
        /// The caller names the interface it wants by iid and gets back a raw IUnknown reference
        /// typed as object, which it must cast to that interface before use.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetCommonData([global::System.Runtime.InteropServices.In] global::System.Guid iid, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object pUnk);
    }

    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("FC3DC48A-14F9-4905-95CE-1B44263D7009")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [global::System.Runtime.InteropServices.TypeIdentifier]
    public interface IPDIDataAdmin
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        IConnectionPointContainer GetEventDataConnectionPoint();

        /// <summary>
        /// Both the property id and its value are marshaled as VARIANTs, so the value comes back
        /// boxed as whatever type the variant held.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool GetProperty([global::System.Runtime.InteropServices.In][global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object vaPropId, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvaPropValue);
    }

    /// <summary>
    /// Equivalence is matched on the scope GUID and name given here, and members take the default
    /// values 0 to 3 in declaration order (eObserver = 0, ePlanningEngineer = 3), so reordering
    /// them changes the numbers exchanged over COM.
    /// </summary>
    [global::System.Runtime.InteropServices.TypeIdentifier("F3D057D6-83D1-4070-B7E9-07BF6ECFB901", "DtmBaseLib.userLevel")]
    public enum userLevel
    {
        eObserver,
        eOperator,
        eMaintenance,
        ePlanningEngineer
    }
}
