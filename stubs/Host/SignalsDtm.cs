// Stand-in for a DTM of the FDT frame as the signal configuration control sees it: Host.Dtm that also
// answers Zaldato.SignalConfigurationsControl's own DtmBaseLib.IDTMBaseAdmin (GetLCID and GetCommonData are those of Dtm.cs; the online status is
// the same number as an E_ONLINE_STATUS). It is a class of its own, not a part of Host.Dtm: Zaldato.SignalConfigurationsControl's interop types
// carry TypeIdentifier, and other assemblies cannot convert a class that implements such a type to an interface.
namespace Host
{
    public class SignalsDtm : Dtm, DtmBaseLib.IDTMBaseAdmin
    {
        DtmBaseLib.E_ONLINE_STATUS DtmBaseLib.IDTMBaseAdmin.GetOnlineStatus(string bstrFunc)
        {
            return (DtmBaseLib.E_ONLINE_STATUS)OnlineStatus;
        }
    }
}
