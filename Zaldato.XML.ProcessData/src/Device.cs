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
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "x-schema:ProcessDataSchema.xml", IsNullable = false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Device
    {
        public event EventHandler<EventArgDevice<Module>> ModuleAdded;
        public event EventHandler<EventArgDevice<Module>> ModuleRemoved;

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

        public void Add(Module[] module)
        {
            if (module.Length != 0)
            {
                this.Module = Enumerable.ToArray<Module>(Enumerable.Union(this.Module, module));
                var dEvent = ModuleAdded;
                if (dEvent != null)
                    dEvent(this, new EventArgDevice<Module>(module));
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            Device device = (Device)obj;

            return systemTag == device.systemTag;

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

        public void Remove(Module[] module)
        {
            if (module.Length != 0)
            {
                this.Module = Enumerable.ToArray<Module>(Enumerable.Except(this.Module, module));

                var dEvent = ModuleRemoved;
                if (dEvent != null)
                    dEvent(this, new EventArgDevice<Module>(module));
            }
        }
        
        private Module[] moduleField;
        
        private Property[] propertyField;
        
        private string systemTagField;
        
        private string displayNameField;
        
        private string stationAddressField;
        
        private System.Xml.XmlElement[] anyElementField;
        
        private System.Xml.XmlAttribute[] anyAttributeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Module")]
        public Module[] Module {
            get {
                if ((this.moduleField == null)) {
                    return new Module[0];
                }
                return this.moduleField;
            }
            set {
                this.moduleField = value;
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
