using System.Xml.Serialization;

namespace Zaldato.PNIOIsoModuleConfigControl.Serialization
{
    /// <summary>
    /// Isochronous settings of a module or submodule, stored as XML text in the property 6610:
    /// whether isochronous operation is switched on and whether the module requires it, both
    /// "True" or "False".
    /// </summary>
    [XmlRoot("IsochronousModule")]
    public class IsochronousModule
    {
        [XmlElement("Item")]
        public IsochronousModuleItem Item { get; set; }
    }

    public class IsochronousModuleItem
    {
        [XmlAttribute]
        public string IsochronousMode { get; set; }

        [XmlAttribute]
        public string IsochronousModeRequired { get; set; }
    }
}
