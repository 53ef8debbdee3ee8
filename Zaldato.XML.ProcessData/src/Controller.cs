using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.CodeDom.Compiler;
using System.Linq;

namespace Zaldato.XML.ProcessData
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "x-schema:ProcessDataSchema.xml", IsNullable = false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Controller
    {
        public event EventHandler<EventArgDevice<Channel>> ChannelAdded;
        public event EventHandler<EventArgDevice<Channel>> ChannelRemoved;
        
        public event EventHandler<EventArgDevice<Property>> PropertyAdded;
        public event EventHandler<EventArgDevice<Property>> PropertyRemoved;
        
        public void Add(Property[] objColl)
        {
            if (objColl.Length != 0)
            {
                this.Property = Enumerable.ToArray<Property>(Enumerable.Union(this.Property, objColl));
                var dEvent = PropertyAdded;
                if (dEvent != null)
                    dEvent(this, new EventArgDevice<Property>(objColl));
            }
        }

        public void Add(Channel[] objColl)
        {
            if (objColl.Length != 0)
            {
                this.Channel = Enumerable.ToArray<Channel>(Enumerable.Union(this.Channel, objColl));
                var dEvent = ChannelAdded;
                if (dEvent != null)
                    dEvent(this, new EventArgDevice<Channel>(objColl));
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }


            Controller controller = (Controller)obj;

            return systemTag == controller.systemTag;
        }

        public override int GetHashCode()
        {
            return systemTag == null ? 0 : systemTag.GetHashCode();
        }

        public void Remove(Property[] objColl)
        {
            if (objColl.Length != 0)
            {
                this.Property = Enumerable.ToArray<Property>(Enumerable.Except(this.Property, objColl));

                var dEvent = PropertyRemoved;
                if (dEvent != null)
                    dEvent(this, new EventArgDevice<Property>(objColl));
            }
        }

        public void Remove(Channel[] objColl)
        {
            if(objColl.Length != 0)
            {
                this.Channel = Enumerable.ToArray<Channel>(Enumerable.Except(this.Channel, objColl));

                var dEvent = ChannelRemoved;
                if (dEvent != null)
                    dEvent(this, new EventArgDevice<Channel>(objColl));
            }            
        }


        private Channel[] channelField;

        private Property[] propertyField;

        private Status statusField;

        private string systemTagField;

        private string displayNameField;

        private ControllerByteOrder byteOrderField;

        private string deviceAccessPathField;

        private string configMD5Field;

        private string stationAddressField;

        private System.Xml.XmlElement[] anyElementField;

        private System.Xml.XmlAttribute[] anyAttributeField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Channel")]
        public Channel[] Channel
        {
            get
            {
                if ((this.channelField == null))
                {
                    return new Channel[0];
                }
                return this.channelField;
            }
            set
            {
                this.channelField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Property")]
        public Property[] Property
        {
            get
            {
                if ((this.propertyField == null))
                {
                    return new Property[0];
                }
                return this.propertyField;
            }
            set
            {
                this.propertyField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Status")]
        public Status Status
        {
            get
            {
                return this.statusField;
            }
            set
            {
                this.statusField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string systemTag
        {
            get
            {
                return this.systemTagField;
            }
            set
            {
                this.systemTagField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string displayName
        {
            get
            {
                return this.displayNameField;
            }
            set
            {
                this.displayNameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ControllerByteOrder byteOrder
        {
            get
            {
                return this.byteOrderField;
            }
            set
            {
                this.byteOrderField = value;
            }
        }

        public event EventHandler DeviceAccessPathChanged;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string deviceAccessPath
        {
            get
            {
                return this.deviceAccessPathField;
            }
            set
            {
                this.deviceAccessPathField = value;

                var dEvent = DeviceAccessPathChanged;
                if (dEvent != null)
                    dEvent(this, EventArgs.Empty);
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string configMD5
        {
            get
            {
                return this.configMD5Field;
            }
            set
            {
                this.configMD5Field = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string stationAddress
        {
            get
            {
                return this.stationAddressField;
            }
            set
            {
                this.stationAddressField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] AnyElement
        {
            get
            {
                return this.anyElementField;
            }
            set
            {
                this.anyElementField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttribute
        {
            get
            {
                return this.anyAttributeField;
            }
            set
            {
                this.anyAttributeField = value;
            }
        }
    }
}
