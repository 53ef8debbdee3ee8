// Stand-in for a DTM of the FDT frame, the part the signal configuration control (004) asks for: 004's own
// DtmBaseLib.IDTMBaseAdmin. GetLCID and GetCommonData are those of Dtm.cs; the online status is the same number
// as an E_ONLINE_STATUS.
namespace Host
{
    public partial class Dtm : DtmBaseLib.IDTMBaseAdmin
    {
        DtmBaseLib.E_ONLINE_STATUS DtmBaseLib.IDTMBaseAdmin.GetOnlineStatus(string bstrFunc)
        {
            return (DtmBaseLib.E_ONLINE_STATUS)OnlineStatus;
        }
    }
}
