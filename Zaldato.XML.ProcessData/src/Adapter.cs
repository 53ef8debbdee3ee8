namespace Zaldato.XML.ProcessData {
    using System.Xml.Serialization;
    using System;
    using System.Linq;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="x-schema:ProcessDataSchema.xml", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Adapter
    {   
        private Module[] moduleField;
        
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
        
        // Events
        public event EventHandler<EventArgDevice<Channel>> ChannelAdded;
        public event EventHandler<EventArgDevice<Channel>> ChannelRemoved;
        public event EventHandler<EventArgDevice<Module>> ModuleAdded;
        public event EventHandler<EventArgDevice<Module>> ModuleRemoved;
        public event EventHandler<EventArgDevice<Property>> PropertyAdded;
        public event EventHandler<EventArgDevice<Property>> PropertyRemoved;

        public void Add(Property[] objColl)
        {
            if (objColl.Length > 0)
            {
                this.Property = this.Property.Union(objColl).ToArray();
                if (this.PropertyAdded != null)
                    this.PropertyAdded(this, new EventArgDevice<Property>(objColl) );
            }
        }

        public void Add(Channel[] objColl)
        {
            if (objColl.Length > 0)
            {
                this.Channel = this.Channel.Union(objColl).ToArray();
                if (this.ChannelAdded != null)
                    this.ChannelAdded(this, new EventArgDevice<Channel>(objColl));
            }
        }

        public void Add(Module[] objColl)
        {
            if (objColl.Length > 0)
            {
                this.Module = this.Module.Union(objColl).ToArray();
                if (this.ModuleAdded != null)
                    this.ModuleAdded(this, new EventArgDevice<Module>(objColl));
            }
        }

        public override bool Equals(object obj)
        {
            if ((obj == null) || (GetType() != obj.GetType()))
                return false;
            return systemTag == ((Adapter)obj).systemTag;
        }

        public override int GetHashCode()
        {
            return this.systemTag == null ? 0 : this.systemTag.GetHashCode();
        }

        public void Remove(Property[] objColl)
        {
            if (objColl.Length > 0)
            {
                this.Property =  this.Property .Except(objColl).ToArray();
                if(this.PropertyRemoved!=null)
                    this.PropertyRemoved(this, new EventArgDevice<Property>(objColl));
            }
        }

        public void Remove(Channel[] objColl)
        {
            if (objColl.Length > 0)
            {
                this.Channel = this.Channel.Except(objColl).ToArray();
                if (this.ChannelRemoved != null)
                    this.ChannelRemoved(this, new EventArgDevice<Channel>(objColl));
            }
        }

        public void Remove(Module[] objColl)
        {
            if (objColl.Length > 0)
            {
                this.Module = this.Module.Except(objColl).ToArray();
                if (this.ModuleRemoved != null)
                    this.ModuleRemoved(this, new EventArgDevice<Module>(objColl));
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Module")]
        public Module[] Module {
            get {
                if (this.moduleField == null)
                    return new Module[]{};
                return this.moduleField;
            }
            set {
                this.moduleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Channel")]
        public Channel[] Channel {
            get {
                if (this.channelField == null)
                    return new Channel[] { };
                return this.channelField;
            }
            set {
                this.channelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Property")]
        public Property[] Property {
            get {
                if (this.propertyField == null)
                    return new Property[] { };
                return this.propertyField;
            }
            set {
                this.propertyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Status")]
        public Status Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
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
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ControllerByteOrder byteOrder {
            get {
                return this.byteOrderField;
            }
            set {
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
                if (this.deviceAccessPathField == value)
                    return;
                this.deviceAccessPathField = value;
                if (this.DeviceAccessPathChanged != null)
                    this.DeviceAccessPathChanged(this, EventArgs.Empty);
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string configMD5 {
            get {
                return this.configMD5Field;
            }
            set {
                this.configMD5Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string stationAddress {
            get {
                return this.stationAddressField;
            }
            set {
                this.stationAddressField = value;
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
