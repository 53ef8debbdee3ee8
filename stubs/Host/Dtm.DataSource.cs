// Stand-in for a DTM of the frame, the part the configuration data source calls on the master DTM:
// IProcessDataInfo (held in Zaldato.Model's interop file) exports the process data the DTM holds.
namespace Host
{
    public partial class Dtm : ProcessDataLib.IProcessDataInfo
    {
        /// <summary>
        /// The process data (PDI XML) of the master DTM; null when it has none.
        /// </summary>
        public string ProcessData { get; set; }

        public void Export(out string pbstrProcessDataInfo, out bool pvarResult)
        {
            pbstrProcessDataInfo = ProcessData ?? string.Empty;
            pvarResult = null != ProcessData;
        }
    }
}
