// Stand-in for a DTM of the FDT frame (the host, which is not part of this project): it keeps its parameters
// by path, its language, online state and common data in memory and answers the calls the controls make.
// Each component adds the interfaces of its own interop files in a partial file beside this one.
using System;
using System.Collections.Generic;

namespace Host
{
    public partial class Dtm : Jigfdt.Fdt100.IDtm, Jigfdt.Fdt100.IDtmParameter, Fdt100Lib.IDtm,
        DTMBaseLib.IDTMBaseAdmin, DTMBaseLib.IDTMBase, DtmBaseLib.IDTMBase
    {
        public const int Disconnected = 4;

        public Dtm()
        {
            Parameters = new Dictionary<string, string>();
            CommonData = new Dictionary<Guid, object>();
            Lcid = 0x0409;
            OnlineStatus = Disconnected;
        }

        /// <summary>
        /// Parameter documents by parameter path, e.g. "/pdif:PDIFragmentWorking".
        /// </summary>
        public Dictionary<string, string> Parameters { get; private set; }

        /// <summary>
        /// What GetCommonData hands out, by interface id.
        /// </summary>
        public Dictionary<Guid, object> CommonData { get; private set; }

        public int Lcid { get; set; }

        /// <summary>
        /// The number of E_ONLINE_STATUS (1 connecting … 4 disconnected).
        /// </summary>
        public int OnlineStatus { get; set; }

        public string GetParameters(string parameterPath)
        {
            string value;
            return Parameters.TryGetValue(parameterPath, out value) ? value : string.Empty;
        }

        public bool SetParameters(string parameterPath, string fdtXmlDocument)
        {
            Parameters[parameterPath] = fdtXmlDocument;
            return true;
        }

        public int GetLCID()
        {
            return Lcid;
        }

        int DTMBaseLib.IDTMBaseAdmin.GetOnlineStatus(string bstrFunc)
        {
            return OnlineStatus;
        }

        public void GetCommonData(Guid iid, out object pUnk)
        {
            CommonData.TryGetValue(iid, out pUnk);
        }

        public void Connect(string invokeId, string functionCall, object activeX)
        {
        }

        public void Disconnect(string invokeId)
        {
        }

        public bool Commit(string invokeId)
        {
            return true;
        }
    }
}
