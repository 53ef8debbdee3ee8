using System;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT
{
    /// <summary>
    /// An MRP domain of the plugin. Public, with a parameterless constructor and settable members,
    /// so that XmlSerializer saves and restores the plugin's domains.
    /// </summary>
    public class MrpDomain : IMrpDomain
    {
        public MrpDomain()
        {
        }

        /// <summary>
        /// A new domain gets a new GUID as its ID.
        /// </summary>
        public MrpDomain(string name)
        {
            this.ID = Guid.NewGuid().ToString();
            this.Name = name;
        }

        public string ID { get; set; }

        public string Name { get; set; }

        public bool IsDefault { get; set; }
    }
}
