namespace Zaldato.XML.ProcessData
{
    using System.Xml.Serialization;
    using System;
    using System.Xml;
    using System.CodeDom.Compiler;
using System.Linq;
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="x-schema:ProcessDataSchema.xml", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Channel {
        public event EventHandler<EventArgDevice<Device>> DeviceAdded;
        public event EventHandler<EventArgDevice<Device>> DeviceRemoved;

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

        public void Add(Device[] device)
        {
            if (device.Length != 0)
            {
                this.Device = Enumerable.ToArray<Device>(Enumerable.Union(this.Device, device));
                var dEvent = DeviceAdded;
                if (dEvent != null)
                    dEvent(this, new EventArgDevice<Device>(device));
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            Channel channel = (Channel)obj;

            return systemTag == channel.systemTag;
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

        public void Remove(Device[] devices)
        {
            if(devices.Length != 0)
            {
                this.Device = Enumerable.ToArray<Device>(Enumerable.Except(this.Device, devices));

                var dEvent = DeviceRemoved;
                if (dEvent != null)
                    dEvent(this, new EventArgDevice<Device>(devices));
            }            
        }
        
        private Device[] deviceField;
        
        private Property[] propertyField;
        
        private string systemTagField;
        
        private string displayNameField;
        
        private System.Xml.XmlElement[] anyElementField;
        
        private System.Xml.XmlAttribute[] anyAttributeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Device")]
        public Device[] Device {
            get {
                if ((this.deviceField == null)) {
                    return new Device[0];
                }
                return this.deviceField;
            }
            set {
                this.deviceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Property")]
        public Property[] Property {
            get {
                if ((this.propertyField == null)) {
                    return new Property[0];
                }
                return this.propertyField;
            }
            set {
                this.propertyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string systemTag {
            get {
                return this.systemTagField;
            }
            set {
                this.systemTagField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string displayName {
            get {
                return this.displayNameField;
            }
            set {
                this.displayNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] AnyElement {
            get {
                return this.anyElementField;
            }
            set {
                this.anyElementField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttribute {
            get {
                return this.anyAttributeField;
            }
            set {
                this.anyAttributeField = value;
            }
        }
    }
}
