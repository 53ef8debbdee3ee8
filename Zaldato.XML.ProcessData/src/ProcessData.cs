#define TRACE

namespace Zaldato.XML.ProcessData {
    using System;
    using System.Linq;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="x-schema:ProcessDataSchema.xml", IsNullable=false)]
    public class Module {
        
        private Module[] module1Field;
        
        private Signal[] signalField;
        
        private SignalAcyclic[] signalAcyclicField;
        
        private Property[] propertyField;
        
        private string systemTagField;
        
        private string displayNameField;
        
        private string moduleTypeField;
        
        private string moduleAddressField;
        
        private string moduleAccessPathField;
        
        private byte statusTypeField;
        
        private bool statusTypeFieldSpecified;
        
        private System.Xml.XmlElement[] anyElementField;
        
        private System.Xml.XmlAttribute[] anyAttributeField;
        
        [field: System.NonSerializedAttribute()]
        public event System.EventHandler<EventArgDevice<Module>> ModuleAdded;
        
        [field: System.NonSerializedAttribute()]
        public event System.EventHandler<EventArgDevice<Module>> ModuleRemoved;
        
        [field: System.NonSerializedAttribute()]
        public event System.EventHandler<EventArgDevice<Property>> PropertyAdded;
        
        [field: System.NonSerializedAttribute()]
        public event System.EventHandler<EventArgDevice<Property>> PropertyRemoved;
        
        [field: System.NonSerializedAttribute()]
        public event System.EventHandler<EventArgDevice<SignalAcyclic>> SignalAcyclicAdded;
        
        [field: System.NonSerializedAttribute()]
        public event System.EventHandler<EventArgDevice<SignalAcyclic>> SignalAcyclicRemoved;
        
        [field: System.NonSerializedAttribute()]
        public event System.EventHandler<EventArgDevice<Signal>> SignalAdded;
        
        [field: System.NonSerializedAttribute()]
        public event System.EventHandler<EventArgDevice<Signal>> SignalRemoved;
        
        [System.Xml.Serialization.XmlElementAttribute("Module")]
        public Module[] SubModule {
            get {
                if ((this.module1Field == null)) {
                    return new Module[0];
                }
                return this.module1Field;
            }
            set {
                this.module1Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Signal")]
        public Signal[] Signal {
            get {
                if ((this.signalField == null)) {
                    return new Signal[0];
                }
                return this.signalField;
            }
            set {
                this.signalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SignalAcyclic")]
        public SignalAcyclic[] SignalAcyclic {
            get {
                if ((this.signalAcyclicField == null)) {
                    return new SignalAcyclic[0];
                }
                return this.signalAcyclicField;
            }
            set {
                this.signalAcyclicField = value;
            }
        }
        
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
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string systemTag {
            get {
                return this.systemTagField;
            }
            set {
                this.systemTagField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string displayName {
            get {
                return this.displayNameField;
            }
            set {
                this.displayNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string moduleType {
            get {
                return this.moduleTypeField;
            }
            set {
                this.moduleTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string moduleAddress {
            get {
                return this.moduleAddressField;
            }
            set {
                this.moduleAddressField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string moduleAccessPath {
            get {
                return this.moduleAccessPathField;
            }
            set {
                this.moduleAccessPathField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte statusType {
            get {
                return this.statusTypeField;
            }
            set {
                this.statusTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool statusTypeSpecified {
            get {
                return this.statusTypeFieldSpecified;
            }
            set {
                this.statusTypeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] AnyElement {
            get {
                return this.anyElementField;
            }
            set {
                this.anyElementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttribute {
            get {
                return this.anyAttributeField;
            }
            set {
                this.anyAttributeField = value;
            }
        }
        
        public void Add(Property[] objColl) {
            if ((0 != objColl.Length)) {
                this.Property = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Union(this.Property, objColl));
                if ((null != this.PropertyAdded)) {
                    PropertyAdded(this, new EventArgDevice<Property>(objColl));
                }
            }
        }
        
        public void Add(SignalAcyclic[] objColl) {
            if ((0 != objColl.Length)) {
                this.SignalAcyclic = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Union(this.SignalAcyclic, objColl));
                if ((null != this.SignalAcyclicAdded)) {
                    SignalAcyclicAdded(this, new EventArgDevice<SignalAcyclic>(objColl));
                }
            }
        }
        
        public void Add(Signal[] objColl) {
            if ((0 != objColl.Length)) {
                this.Signal = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Union(this.Signal, objColl));
                if ((null != this.SignalAdded)) {
                    SignalAdded(this, new EventArgDevice<Signal>(objColl));
                }
            }
        }
        
        public void Add(Module[] objColl) {
            if ((0 != objColl.Length)) {
                this.SubModule = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Union(this.SubModule, objColl));
                if ((null != this.ModuleAdded)) {
                    ModuleAdded(this, new EventArgDevice<Module>(objColl));
                }
            }
        }
        
        public override bool Equals(object obj) {
            // If parameter is null return false.
            if (obj == null) {
                return false;
            }
            // If parameter is of another type return false.
            if (this.GetType() != obj.GetType()) {
                return false;
            }
            return this.systemTag == ((Module)obj).systemTag;
        }
        
        public override int GetHashCode() {
            return this.systemTag == null ? 0 : this.systemTag.GetHashCode();
        }
        
        public void Remove(Property[] objColl) {
            if ((0 != objColl.Length)) {
                this.Property = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Except(this.Property, objColl));
                if ((null != this.PropertyRemoved)) {
                    PropertyRemoved(this, new EventArgDevice<Property>(objColl));
                }
            }
        }
        
        public void Remove(SignalAcyclic[] objColl) {
            if ((0 != objColl.Length)) {
                this.SignalAcyclic = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Except(this.SignalAcyclic, objColl));
                if ((null != this.SignalAcyclicRemoved)) {
                    SignalAcyclicRemoved(this, new EventArgDevice<SignalAcyclic>(objColl));
                }
            }
        }
        
        public void Remove(Signal[] objColl) {
            if ((0 != objColl.Length)) {
                this.Signal = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Except(this.Signal, objColl));
                if ((null != this.SignalRemoved)) {
                    SignalRemoved(this, new EventArgDevice<Signal>(objColl));
                }
            }
        }
        
        public void Remove(Module[] objColl) {
            if ((0 != objColl.Length)) {
                this.SubModule = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Except(this.SubModule, objColl));
                if ((null != this.ModuleRemoved)) {
                    ModuleRemoved(this, new EventArgDevice<Module>(objColl));
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="x-schema:ProcessDataSchema.xml", IsNullable=false)]
    public class ProcessData {
        
        private Version versionField;
        
        private Controller[] controllerField;
        
        private Adapter[] adapterField;
        
        private System.Xml.XmlElement[] anyElementField;
        
        private System.Xml.XmlAttribute[] anyAttributeField;
        
        [field: System.NonSerializedAttribute()]
        public event System.EventHandler<EventArgDevice<Adapter>> AdapterAdded;
        
        [field: System.NonSerializedAttribute()]
        public event System.EventHandler<EventArgDevice<Adapter>> AdapterRemoved;
        
        [field: System.NonSerializedAttribute()]
        public event System.EventHandler<EventArgDevice<Controller>> ControllerAdded;
        
        [field: System.NonSerializedAttribute()]
        public event System.EventHandler<EventArgDevice<Controller>> ControllerRemoved;
        
        public Version Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Controller")]
        public Controller[] Controller {
            get {
                if ((this.controllerField == null)) {
                    return new Controller[0];
                }
                return this.controllerField;
            }
            set {
                this.controllerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Adapter")]
        public Adapter[] Adapter {
            get {
                if ((this.adapterField == null)) {
                    return new Adapter[0];
                }
                return this.adapterField;
            }
            set {
                this.adapterField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] AnyElement {
            get {
                return this.anyElementField;
            }
            set {
                this.anyElementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttribute {
            get {
                return this.anyAttributeField;
            }
            set {
                this.anyAttributeField = value;
            }
        }
        
        public CommunicationDevice[] CommunicationDevices {
            get {
                var controllerDevices = Controller.Select(c => new CommunicationDeviceController(c)as CommunicationDevice);
                var adapterDevices = Adapter.Select(c => new CommunicationDeviceAdapter(c)as CommunicationDevice);
                return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Union(controllerDevices, adapterDevices));
                    
            }
        }
        
        public static ProcessData CreateProcessData(string xmlString) {
            xmlString = xmlString.Replace("arrayElements=\"\"", String.Empty);
            xmlString = xmlString.Replace("blockNumber=\"\"", String.Empty);
            xmlString = xmlString.Replace("moduleAddress=\"\"", @"moduleAddress=""0""");
            System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
            settings.ValidationType = System.Xml.ValidationType.None;
            System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xmlString), settings);
            System.Xml.Serialization.XmlSerializer serializer 
                = new System.Xml.Serialization.XmlSerializer(typeof(ProcessData));
            return serializer.Deserialize(reader) as ProcessData;
        }
        
        public void Add(Adapter[] adapters) {
            if ((0 != adapters.Length)) {
                this.Adapter = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Union(this.Adapter, adapters));
                if ((null != this.AdapterAdded)) {
                    AdapterAdded(this, new EventArgDevice<Adapter>(adapters));
                }
            }
        }
        
        public void Add(Controller[] controller) {
            if ((0 != controller.Length)) {
                this.Controller = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Union(this.Controller, controller));
                if ((null != this.ControllerAdded)) {
                    ControllerAdded(this, new EventArgDevice<Controller>(controller));
                }
            }
        }
        
        public void Remove(Adapter[] adapters) {
            if ((0 != adapters.Length)) {
                this.Adapter = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Except(this.Adapter, adapters));
                if ((null != this.AdapterRemoved)) {
                    AdapterRemoved(this, new EventArgDevice<Adapter>(adapters));
                }
            }
        }
        
        public void Remove(Controller[] controller) {
            if ((0 != controller.Length)) {
                this.Controller = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Except(this.Controller, controller));
                if ((null != this.ControllerRemoved)) {
                    ControllerRemoved(this, new EventArgDevice<Controller>(controller));
                }
            }
        }
        
        public string XML() {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(ProcessData));
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            serializer.Serialize(stream, this);
            stream.Flush();
            stream.Position = 0;
            System.IO.StreamReader reader = new System.IO.StreamReader(stream);
            return reader.ReadToEnd();
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="x-schema:ProcessDataSchema.xml", IsNullable=false)]
    public class Status {
        
        private Signal[] signalField;
        
        private SignalAcyclic[] signalAcyclicField;
        
        private Property[] propertyField;
        
        private string systemTagField;
        
        private string displayNameField;
        
        private System.Xml.XmlElement[] anyElementField;
        
        private System.Xml.XmlAttribute[] anyAttributeField;
        
        [System.Xml.Serialization.XmlElementAttribute("Signal")]
        public Signal[] Signal {
            get {
                if ((this.signalField == null)) {
                    return new Signal[0];
                }
                return this.signalField;
            }
            set {
                this.signalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SignalAcyclic")]
        public SignalAcyclic[] SignalAcyclic {
            get {
                if ((this.signalAcyclicField == null)) {
                    return new SignalAcyclic[0];
                }
                return this.signalAcyclicField;
            }
            set {
                this.signalAcyclicField = value;
            }
        }
        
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
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string systemTag {
            get {
                return this.systemTagField;
            }
            set {
                this.systemTagField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string displayName {
            get {
                return this.displayNameField;
            }
            set {
                this.displayNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] AnyElement {
            get {
                return this.anyElementField;
            }
            set {
                this.anyElementField = value;
            }
        }
        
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="x-schema:ProcessDataSchema.xml", IsNullable=false)]
    public class Signal {
        
        private string nodeReferenceField;
        
        private Property[] propertyField;
        
        private string systemTagField;
        
        private string displayNameField;
        
        private SignalSignalType signalTypeField;
        
        private string signalAccessPathField;
        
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
        
        [field: System.NonSerializedAttribute()]
        public event System.EventHandler<EventArgDevice<Property>> PropertyAdded;
        
        [field: System.NonSerializedAttribute()]
        public event System.EventHandler<EventArgDevice<Property>> PropertyRemoved;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nodeReference {
            get {
                return this.nodeReferenceField;
            }
            set {
                this.nodeReferenceField = value;
            }
        }
        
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
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string systemTag {
            get {
                return this.systemTagField;
            }
            set {
                this.systemTagField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string displayName {
            get {
                return this.displayNameField;
            }
            set {
                this.displayNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public SignalSignalType signalType {
            get {
                return this.signalTypeField;
            }
            set {
                this.signalTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string signalAccessPath {
            get {
                return this.signalAccessPathField;
            }
            set {
                this.signalAccessPathField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public SignalDataType dataType {
            get {
                return this.dataTypeField;
            }
            set {
                this.dataTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint arrayElements {
            get {
                return this.arrayElementsField;
            }
            set {
                this.arrayElementsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool arrayElementsSpecified {
            get {
                return this.arrayElementsFieldSpecified;
            }
            set {
                this.arrayElementsFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public SignalDisplayMode displayMode {
            get {
                return this.displayModeField;
            }
            set {
                this.displayModeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool displayModeSpecified {
            get {
                return this.displayModeFieldSpecified;
            }
            set {
                this.displayModeFieldSpecified = value;
            }
        }
        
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
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool blockNumberSpecified {
            get {
                return this.blockNumberFieldSpecified;
            }
            set {
                this.blockNumberFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="opc")]
        [System.ComponentModel.DefaultValueAttribute(typeof(byte), "0")]
        public byte xmlOpc {
            get {
                return this.xmlOpcField;
            }
            set {
                if ((value > 1) 
                            || (value < 0)) {
                    throw new System.ArgumentException("not possible to set value < 0 or value > 1");
                }
                this.xmlOpcField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool opc {
            get {
                if ((this.xmlOpc != 1)) {
                    return false;
                }
                return true;
            }
            set {
                this.xmlOpc = ((byte)(value ? 1 : 0));
            }
        }
        
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] AnyElement {
            get {
                return this.anyElementField;
            }
            set {
                this.anyElementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttribute {
            get {
                return this.anyAttributeField;
            }
            set {
                this.anyAttributeField = value;
            }
        }
        
        public void Add(Property[] objColl) {
            if ((0 != objColl.Length)) {
                this.Property = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Union(this.Property, objColl));
                if ((null != this.PropertyAdded)) {
                    PropertyAdded(this, new EventArgDevice<Property>(objColl));
                }
            }
        }
        
        public override bool Equals(object obj) {
            // If parameter is null return false.
            if (obj == null) {
                return false;
            }
            // If parameter is of another type return false.
            if (this.GetType() != obj.GetType()) {
                return false;
            }
            return this.systemTag == ((Signal)obj).systemTag;
        }
        
        public override int GetHashCode() {
            return this.systemTag == null ? 0 : this.systemTag.GetHashCode();
        }
        
        public void Remove(Property[] objColl) {
            if ((0 != objColl.Length)) {
                this.Property = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Except(this.Property, objColl));
                if ((null != this.PropertyRemoved)) {
                    PropertyRemoved(this, new EventArgDevice<Property>(objColl));
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="x-schema:ProcessDataSchema.xml", IsNullable=false)]
    public class Property {
        
        private uint idField;
        
        private ushort typeField;
        
        private string valueField;
        
        private System.Xml.XmlElement[] anyElementField;
        
        private System.Xml.XmlAttribute[] anyAttributeField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] AnyElement {
            get {
                return this.anyElementField;
            }
            set {
                this.anyElementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttribute {
            get {
                return this.anyAttributeField;
            }
            set {
                this.anyAttributeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object Value {
            get {
                return ConvertToObject();
            }
            set {
                String val = ConvertFromObject(value);
                if ((this.value != val)) {
                    this.value = val;
                }
            }
        }
        
        public static bool operator !=(Property left, Property right) {
            return !(left == right);
        }
        
        public static bool operator ==(Property left, Property right) {
            if (ReferenceEquals(left, right)) {
                return true;
            }
            if (((object)left == null && (object)right != null)
                        || ((object)right == null && (object)left != null)) {
                return false;
            }
            if ((left.id == right.id)) {
                return true;
            }
            return false;
        }
        
        public override bool Equals(object obj) {
            // If parameter is null return false.
            if (ReferenceEquals(obj, null)) {
                return false;
            }
            // If parameter is of another type return false.
            if (this.GetType() != obj.GetType()) {
                return false;
            }
            return (this == ((Property)obj));
        }
        
        public override int GetHashCode() {
            return this.id.GetHashCode();
        }
        
        public void Update(Property property) {
            id = property.id;
            type = property.type;
            value = property.value;
        }
        
        private string ConvertFromObject(object data) {
            byte[] bArray;
            if ((data.GetType()==typeof(short))) {
                type = (ushort)VariantType.VT_I2;
                bArray = BitConverter.GetBytes((short)data);
            } else {
                if ((data.GetType()==typeof(int))) {
                    type = (ushort)VariantType.VT_I4;
                    bArray = BitConverter.GetBytes((int)data);
                } else {
                    if ((data.GetType()==typeof(float))) {
                        type = (ushort)VariantType.VT_R4;
                        bArray = BitConverter.GetBytes((float)data);
                    } else {
                        if ((data.GetType()==typeof(double))) {
                            type = (ushort)VariantType.VT_R8;
                            bArray = BitConverter.GetBytes((double)data);
                        } else {
                            if ((data.GetType()==typeof(string))) {
                                type = (ushort)VariantType.VT_BSTR;
                                bArray = new byte[(data.ToString().Length * 2)];
                                byte[] strArray;
                                strArray = System.Text.Encoding.Unicode.GetBytes(data.ToString());
                                Array.Copy(strArray, 0, bArray, 0, strArray.Length);
                            } else {
                                if ((data.GetType()==typeof(bool))) {
                                    type = (ushort)VariantType.VT_BOOL;
                                    if ((bool)data) {
                                        bArray = BitConverter.GetBytes((short)-1);
                                    } else {
                                        bArray = BitConverter.GetBytes(((short)(0)));
                                    }
                                } else {
                                    if ((data.GetType()==typeof(sbyte))) {
                                        type = (ushort)VariantType.VT_I1;
                                        bArray = new byte[1] { (byte)(sbyte)data};
                                    } else {
                                        if ((data.GetType()==typeof(byte))) {
                                            type = (ushort)VariantType.VT_UI1;
                                            bArray = new byte[1] {(byte)data};
                                        } else {
                                            if (((data.GetType()==typeof(char))
                                                        || (data.GetType()==typeof(ushort)))) {
                                                type = (ushort)VariantType.VT_UI2;
                                                bArray = BitConverter.GetBytes(Convert.ToUInt16(data));
                                            } else {
                                                if ((data.GetType()==typeof(uint))) {
                                                    type = (ushort)VariantType.VT_UI4;
                                                    bArray = BitConverter.GetBytes((uint)data);
                                                } else {
                                                    if ((data.GetType()==typeof(long))) {
                                                        type = (ushort)VariantType.VT_I8;
                                                        bArray = BitConverter.GetBytes((long)data);
                                                    } else {
                                                        if ((data.GetType()==typeof(ulong))) {
                                                            type = (ushort)VariantType.VT_UI8;
                                                            bArray = BitConverter.GetBytes((ulong)data);
                                                        } else {
                                                            System.Diagnostics.Trace.Assert(false, "Unknown type");
                                                            return String.Empty;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return Convert.ToBase64String(bArray);
        }
        
        private Object ConvertToObject() {
            switch (type) {
                case ((ushort)(VariantType.VT_I2)):
                    return BitConverter.ToInt16(Convert.FromBase64String(valueField), 0);
                case ((ushort)(VariantType.VT_I4)):
                    return BitConverter.ToInt32(Convert.FromBase64String(valueField), 0);
                case ((ushort)(VariantType.VT_R4)):
                    return BitConverter.ToSingle(Convert.FromBase64String(valueField), 0);
                case ((ushort)(VariantType.VT_R8)):
                    return BitConverter.ToDouble(Convert.FromBase64String(valueField), 0);
                case ((ushort)(VariantType.VT_BSTR)):
                    return System.Text.Encoding.Unicode.GetString(Convert.FromBase64String(valueField));
                case ((ushort)(VariantType.VT_BOOL)):
                    return BitConverter.ToBoolean(Convert.FromBase64String(valueField), 0);
                case ((ushort)(VariantType.VT_I1)):
                    return (sbyte)Convert.FromBase64String(valueField)[0];
                case ((ushort)(VariantType.VT_UI1)):
                    return Convert.FromBase64String(valueField)[0];
                case ((ushort)(VariantType.VT_UI2)):
                    return BitConverter.ToUInt16(Convert.FromBase64String(valueField), 0);
                case ((ushort)(VariantType.VT_UI4)):
                    return BitConverter.ToUInt32(Convert.FromBase64String(valueField), 0);
                case ((ushort)(VariantType.VT_I8)):
                    return BitConverter.ToInt64(Convert.FromBase64String(valueField), 0);
                case ((ushort)(VariantType.VT_UI8)):
                    return BitConverter.ToUInt64(Convert.FromBase64String(valueField), 0);
                default:
                    return null;
            }
        }
    }
}
