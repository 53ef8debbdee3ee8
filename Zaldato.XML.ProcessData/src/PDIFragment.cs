using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.CodeDom.Compiler;
using System.IO;


namespace Zaldato.XML.ProcessData
{

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="x-schema:ProcessDataSchema.xml", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PDIFragment {
        
        private Device deviceField;
        
        private Adapter adapterField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Device")]
        public Device Device {
            get {
                return this.deviceField;
            }
            set {
                this.deviceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Adapter")]
        public Adapter Adapter {
            get {
                return this.adapterField;
            }
            set {
                this.adapterField = value;
            }
        }

        /// <summary>
        /// Create a PDIFragment from xml.
        /// </summary>
        public static PDIFragment CreatePDIFragment(string xmlString)
        {
            xmlString = xmlString.Replace("arrayElements=\"\"", string.Empty);

            xmlString = xmlString.Replace("blockNumber=\"\"", string.Empty);

            xmlString = xmlString.Replace("moduleAddress=\"\"", "moduleAddress=\"0\"");

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.None;
            XmlReader reader = XmlReader.Create(new StringReader(xmlString), settings);

            XmlSerializer serializer = new XmlSerializer(typeof(PDIFragment));
            return serializer.Deserialize(reader) as PDIFragment;
        }

        /// <summary>
        /// Create the xml representation of a PDIFragment.
        /// </summary>
        public string XML()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(PDIFragment));

            Stream XMLStream = new MemoryStream();
            serializer.Serialize(XMLStream, this);
        
            XMLStream.Flush();
            XMLStream.Position = 0;

            return new StreamReader(XMLStream).ReadToEnd(); 
        }
        
    }
}
