// Stand-in for the PNIO controller DTM's interop library (PNIOControllerInterfaceLib), as the topology editor
// control uses it: the controller's topology interface with the members it calls, the connector interface
// through which the controller calls the editor back, and their enums. The GUID of IDtmTopologyEditorCtrl is the
// common-data key under which the control asks the DTM for it. The PN enums carry the numbers of the profile's enums
// member for member (the control converts them by number; the role values are the bits of the supported masks); the
// message box enums carry the Win32 numbers, as the editor's EnumMessageBox* do.
using System.Runtime.InteropServices;

namespace PNIOControllerInterfaceLib
{
    public enum EnumConnectionDelayLength
    {
        eCableLengthUndefined = 0,
        eCableLengthSmallerThen25m = 1,
        eCableLengthSmallerThen50m = 2,
        eCableLengthSmallerThen100m = 4,
        eCableLengthByTime = 8,
    }

    public enum EnumIrtSyncRoleTypes
    {
        eRT_Unsync = 1,
        eIrtSyncMaster = 2,
        eIrtSyncSlave = 4,
        eIrtSyncMasterRedundant = 8,
        eIrtSyncMasterOption = 16,
        eIrtSyncSlaveOption = 32,
    }

    public enum EnumMrpRoleTypes
    {
        eMrpDisabled = 1,
        eMrpClient = 2,
        eMrpManager = 4,
        eMrpManagerAuto = 8,
    }

    public enum EnumMediaTypes
    {
        eCupper = 0,
        eFiberOptic = 1,
    }

    public enum ENUM_MSG_BUTTON
    {
        FDT_MB_OK = 0,
        FDT_MB_OKCANCEL = 1,
        FDT_MB_YESNOCANCEL = 3,
        FDT_MB_YESNO = 4,
    }

    /// <summary>
    /// The default button; OK and Yes are each the first button of their box.
    /// </summary>
    public enum ENUM_MSG_DEFAULT
    {
        FDT_MB_DEF_OK = 0,
        FDT_MB_DEF_YES = 1,
    }

    public enum ENUM_MSG_ICON
    {
        FDT_MB_ICONSTOP = 0x10,
        FDT_MB_ICONQUESTION = 0x20,
        FDT_MB_ICONEXCLAMATION = 0x30,
        FDT_MB_ICONINFORMATION = 0x40,
    }

    public enum ENUM_MSG_RESULT
    {
        FDT_MB_RES_NOBUTTON = 0,
        FDT_MB_RES_OK = 1,
        FDT_MB_RES_CANCEL = 2,
        FDT_MB_RES_YES = 6,
        FDT_MB_RES_NO = 7,
    }

    /// <summary>
    /// The controller's topology: the editor asks, changes and creates through it; all strings are IDs unless
    /// named otherwise.
    /// </summary>
    [Guid("3091771E-CD6C-41B6-9B56-088C742B0D82")]
    public interface IDtmTopologyEditorCtrl
    {
        void SetTopologyEditorConnector(IDtmTopologyEditorInvoke connector);

        void GetDeviceInfo(string deviceId, out string name, out string type, out string description, out string nameOfStation,
            out string ipAddress, out string graphicPath, out bool irtSupported, out ushort supportedIrtSyncRolesMask,
            out EnumIrtSyncRoleTypes activeIrtSyncRole, out string syncDomainName, out ushort supportedMrpRolesMask,
            out EnumMrpRoleTypes activeMrpRole, out string mrpDomainName);

        void GetDevicePorts(string deviceId, out string commaSeparatedPortIds);

        void GetPortInfo(string deviceId, string portId, out string portName, out bool mrpSupported, out bool mrpPortInRing,
            out string description, out bool mrpDefaultPort, out EnumMediaTypes mediaType, out bool disablePort,
            out bool disablePortSupported, out bool portMonitoring);

        void GetConnectionEndpoints(string connectionId, out string sourceDeviceId, out string sourcePortId,
            out string destinationDeviceId, out string destinationPortId);

        void GetConnectionInfo(string connectionId, out EnumConnectionDelayLength[] possibleValues,
            out EnumConnectionDelayLength length, out uint delayTime);

        void CanCreateDevice(string progId, string version, out bool result);

        void CreateDevice(string progId, string version, out bool result);

        void CanRemoveDevice(string deviceId, out bool result);

        void RemoveDevice(string deviceId, out bool result);

        void CanCreateConnection(string sourceDeviceId, string sourcePortId, string destinationDeviceId,
            string destinationPortId, out bool result);

        void CreateConnection(string sourceDeviceId, string sourcePortId, string destinationDeviceId,
            string destinationPortId, out bool result);

        void CanRemoveConnection(string connectionId, out bool result);

        void RemoveConnection(string connectionId, out bool result);

        bool SetNameOfStation(string deviceId, string nameOfStation);

        bool SetSymbolicName(string deviceId, string name);

        bool SetActiveIrtSyncRole(string deviceId, EnumIrtSyncRoleTypes role);

        bool SetSyncDomainName(string deviceId, string syncDomainName);

        bool SetActiveMrpRole(string deviceId, EnumMrpRoleTypes role);

        bool SetMrpDomainName(string deviceId, string mrpDomainName);

        bool SetDisablePort(string deviceId, string portId, bool disablePort);

        bool SetMrpPortInRing(string deviceId, string portId, bool mrpPortInRing);

        bool SetPortMonitoring(string deviceId, string portId, bool portMonitoring);

        bool SetConnectionDelayLengthValue(string connectionId, EnumConnectionDelayLength length);

        bool SetConnectionDelayTime(string connectionId, uint delayTime);

        void SetUiParameters(string data);

        string GetHelp();

        ENUM_MSG_RESULT MessageBoxShow(string text, string caption, ENUM_MSG_BUTTON button, ENUM_MSG_DEFAULT defaultButton,
            ENUM_MSG_ICON icon);

        void OpenDTMConfiguration(string deviceId);
    }

    /// <summary>
    /// The editor's connector: the controller mirrors its topology into the editor through it.
    /// </summary>
    public interface IDtmTopologyEditorInvoke
    {
        void EventBeforeGUIConnected();

        void EventAfterGUIConnected();

        void AddDevice(string deviceId, string portIdList, bool droppedDevice);

        void UpdateDevice(string deviceId);

        void DeleteDevice(string deviceId);

        void AddPort(string deviceId, string portId);

        void UpdatePort(string deviceId, string portId);

        void RemovePort(string deviceId, string portId);

        void AddConnection(string connectionId);

        void DeleteConnection(string connectionId);

        void SetUiParameters(string data);
    }
}
