// Stand-in for the FDT container of the frame (the host, which is not part of this project): it holds the DTMs of
// the project by system tag and hands them out through IFdtTopology, as the frame does for a DTM's data source.
using System;
using System.Collections.Generic;
using Jigfdt.Fdt100;

namespace Host
{
    public class FdtContainer : IFdtContainer, IFdtTopology
    {
        public FdtContainer()
        {
            Dtms = new Dictionary<string, IDtm>();
        }

        /// <summary>
        /// The DTMs of the project by system tag.
        /// </summary>
        public Dictionary<string, IDtm> Dtms { get; private set; }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown system tag.
        /// </summary>
        public IDtm GetDtmForSystemTag(string systemTag)
        {
            return Dtms[systemTag];
        }

        public bool ReleaseDtmForSystemTag(string systemTag)
        {
            return Dtms.ContainsKey(systemTag);
        }

        /// <summary>
        /// Only the data source's GetChildSystemTagList calls it, and nothing calls that.
        /// </summary>
        public string GetChildNodes(string systemTag, string channelPath)
        {
            throw new NotImplementedException();
        }
    }
}
