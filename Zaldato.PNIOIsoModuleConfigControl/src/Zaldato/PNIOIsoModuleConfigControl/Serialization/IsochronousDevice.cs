using System.Xml.Serialization;

namespace Zaldato.PNIOIsoModuleConfigControl.Serialization
{
    /// <summary>
    /// Isochronous settings of a device, stored as XML text in the device property 6611. Times are
    /// integer strings in millionths of the displayed unit; AutoCalc is "True" or "False".
    /// </summary>
    [XmlRoot("IsochronousDevice")]
    public class IsochronousDevice
    {
        [XmlElement("Item")]
        public IsochronousDeviceItem Item { get; set; }
    }

    public class IsochronousDeviceItem
    {
        [XmlAttribute]
        public string UserInputTime { get; set; }

        [XmlAttribute]
        public string UserInputTimeInterval { get; set; }

        [XmlAttribute]
        public string UserInputTimeMin { get; set; }

        [XmlAttribute]
        public string UserInputTimeMax { get; set; }

        [XmlAttribute]
        public string UserOutputTime { get; set; }

        [XmlAttribute]
        public string UserOutputTimeInterval { get; set; }

        [XmlAttribute]
        public string UserOutputTimeMin { get; set; }

        [XmlAttribute]
        public string UserOutputTimeMax { get; set; }

        [XmlAttribute]
        public string AutoCalc { get; set; }
    }
}
