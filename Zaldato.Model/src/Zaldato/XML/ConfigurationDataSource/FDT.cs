using System.Xml.Serialization;

namespace Zaldato.XML.ConfigurationDataSource
{
    /// <summary>
    /// The topology document of the FDT container (IFdtTopology.GetChildNodes): the lists of the child DTMs'
    /// system tags. Only the members that the configuration data source reads.
    /// </summary>
    [XmlRoot("FDT")]
    public class FDT
    {
        [XmlElement("DtmChildList")]
        public DtmChildList[] Items { get; set; }
    }

    public class DtmChildList
    {
        [XmlElement("DtmSystemTag")]
        public DtmSystemTag[] DtmSystemTagList { get; set; }
    }

    public class DtmSystemTag
    {
        [XmlAttribute]
        public string systemTag { get; set; }
    }
}
