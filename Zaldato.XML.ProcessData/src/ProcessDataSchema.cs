namespace Zaldato.XML.ProcessData {
    using System.Linq;
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("SignalAcyclic", Namespace="x-schema:ProcessDataSchema.xml", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SignalAcyclic {
        
        private string nodeReferenceField;
        
        private Property[] propertyField;
        
        private string systemTagField;
        
        private string displayNameField;

        private SignalAcyclicSignalTypeAcyclic signalTypeAcyclicField;
        
        private string signalAccessPathField;

        private string signalAccessPathWriteField;

        private SignalDataType dataTypeField;

        private uint arrayElementsField = 1;

        private bool arrayElementsFieldSpecified = true;

        private SignalDisplayMode displayModeField;

        private bool displayModeFieldSpecified;

        private uint blockNumberField;

        private bool blockNumberFieldSpecified;
        
        private byte xmlOpcField;
        
        private System.Xml.XmlElement[] anyElementField;
        
        private System.Xml.XmlAttribute[] anyAttributeField;

        private event System.EventHandler<EventArgDevice<Property>> PropertyAddedEvent;

        private event System.EventHandler<EventArgDevice<Property>> PropertyRemovedEvent;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nodeReference {
            get {
                return this.nodeReferenceField;
            }
            set {
                this.nodeReferenceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Property")]
        public Property[] Property {
            get {
                if (null == this.propertyField) {
                    return new Property[] { };
                }
                return this.propertyField;
            }
            set {
                this.propertyField = value;
            }
        }

        public event System.EventHandler<EventArgDevice<Property>> PropertyAdded {
            add {
                PropertyAddedEvent += value;
            }
            remove {
                PropertyAddedEvent -= value;
            }
        }
        

        public event System.EventHandler<EventArgDevice<Property>> PropertyRemoved {
            add {
                PropertyRemovedEvent += value;
            }
            remove {
                PropertyRemovedEvent -= value;
            }
        }

        public void Add(Property[] objColl) {
            if (objColl.Length > 0) {
                this.Property = this.Property.Union(objColl).ToArray();
                System.EventHandler<EventArgDevice<Property>> h = PropertyAddedEvent;
                if (h != null) {
                    h(this, new EventArgDevice<Property>(objColl));
                }
            }
        }

        public override bool Equals(object obj) {
            if ((obj == null) || (this.GetType() != obj.GetType())) {
                return false;
            }
            return ((this.systemTag == ((SignalAcyclic)(obj)).systemTag));
        }

        public override int GetHashCode() {
            return this.systemTag == null ? 0 : this.systemTag.GetHashCode();
        }

        public void Remove(Property[] objColl) {
            if (objColl.Length > 0) {
                this.Property = this.Property.Except(objColl).ToArray();
                System.EventHandler<EventArgDevice<Property>> h = PropertyRemovedEvent;
                if (h != null) {
                    h(this, new EventArgDevice<Property>(objColl));
                }
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string systemTag {
            get {
                return this.systemTagField;
            }
            set {
                this.systemTagField =value;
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
        public SignalAcyclicSignalTypeAcyclic signalTypeAcyclic {
            get {
                return this.signalTypeAcyclicField;
            }
            set {
                this.signalTypeAcyclicField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string signalAccessPath {
            get {
                return this.signalAccessPathField;
            }
            set {
                this.signalAccessPathField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string signalAccessPathWrite {
            get {
                return this.signalAccessPathWriteField;
            }
            set {
                this.signalAccessPathWriteField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public SignalDataType dataType {
            get {
                return this.dataTypeField;
            }
            set {
                this.dataTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint arrayElements {
            get {
                return this.arrayElementsField;
            }
            set {
                this.arrayElementsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool arrayElementsSpecified {
            get {
                return this.arrayElementsFieldSpecified;
            }
            set {
                this.arrayElementsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public SignalDisplayMode displayMode {
            get {
                return this.displayModeField;
            }
            set {
                this.displayModeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool displayModeSpecified {
            get {
                return this.displayModeFieldSpecified;
            }
            set {
                this.displayModeFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(uint), "0")]
        public uint blockNumber {
            get {
                return this.blockNumberField;
            }
            set {
                this.blockNumberField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool blockNumberSpecified {
            get {
                return this.blockNumberFieldSpecified;
            }
            set {
                this.blockNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="opc")]
        [System.ComponentModel.DefaultValueAttribute(typeof(byte), "0")]
        public byte xmlOpc {
            get {
                return this.xmlOpcField;
            }
            set {
                if (value > 1 || value < 0)
                {
                    throw new System.ArgumentException("not possible to set value < 0 or value > 1");
                }
                this.xmlOpcField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool opc {
            get {
                if (xmlOpc == 1)
                {
                    return true;
                }
                return false;
            }
            set {
                this.xmlOpc = value ? (byte)1 : (byte)0;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] AnyElement {
            get {
                return this.anyElementField;
            }
            set {
                this.anyElementField =value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttribute {
            get {
                return this.anyAttributeField;
            }
            set {
                this.anyAttributeField =value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum SignalAcyclicSignalTypeAcyclic {
        
        /// <remarks/>
        read_only,
        
        /// <remarks/>
        read,
        
        /// <remarks/>
        read_write,
        
        /// <remarks/>
        write,
        
        /// <remarks/>
        write_only,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum SignalDataType {
        
        /// <remarks/>
        bit,
        
        /// <remarks/>
        @byte,
        
        /// <remarks/>
        signed8,
        
        /// <remarks/>
        unsigned8,
        
        /// <remarks/>
        word,
        
        /// <remarks/>
        signed16,
        
        /// <remarks/>
        unsigned16,
        
        /// <remarks/>
        signed24,
        
        /// <remarks/>
        unsigned24,
        
        /// <remarks/>
        dword,
        
        /// <remarks/>
        signed32,
        
        /// <remarks/>
        unsigned32,

        /// <remarks/>
        signed40,
        
        /// <remarks/>
        unsigned40,

        /// <remarks/>
        signed48,

        /// <remarks/>
        unsigned48,

        /// <remarks/>
        signed56,

        /// <remarks/>
        unsigned56,
        
        /// <remarks/>
        lword,
        
        /// <remarks/>
        signed64,
        
        /// <remarks/>
        unsigned64,
        
        /// <remarks/>
        real32,
        
        /// <remarks/>
        real64,
        
        /// <remarks/>
        @string,
        
        /// <remarks/>
        wstring,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum SignalDisplayMode {
        
        /// <remarks/>
        dec,
        
        /// <remarks/>
        hex,
        
        /// <remarks/>
        bin,
        
        /// <remarks/>
        oct,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum SignalSignalType {
        
        /// <remarks/>
        input,
        
        /// <remarks/>
        output,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ControllerByteOrder {
        
        /// <remarks/>
        little,
        
        /// <remarks/>
        big,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("Version", Namespace="x-schema:ProcessDataSchema.xml", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Version {
        
        private uint minorField;
        
        private uint majorField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint minor {
            get {
                return this.minorField;
            }
            set {
                this.minorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint major {
            get {
                return this.majorField;
            }
            set {
                this.majorField = value;
            }
        }
    }

    /// <remarks/>
    public enum VariantType : ushort {

        /// <remarks/>
        VT_EMPTY = 0,

        /// <remarks/>
        VT_I2 = 2,

        /// <remarks/>
        VT_I4 = 3,

        /// <remarks/>
        VT_R4 = 4,

        /// <remarks/>
        VT_R8 = 5,

        /// <remarks/>
        VT_BSTR = 8,

        /// <remarks/>
        VT_BOOL = 11,

        /// <remarks/>
        VT_I1 = 16,

        /// <remarks/>
        VT_UI1 = 17,

        /// <remarks/>
        VT_UI2 = 18,

        /// <remarks/>
        VT_UI4 = 19,

        /// <remarks/>
        VT_I8 = 20,

        /// <remarks/>
        VT_UI8 = 21,
    }
}
