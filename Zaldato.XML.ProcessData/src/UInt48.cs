namespace Zaldato.XML.ProcessData {
    /// <summary>
    /// Represents a PLC dependent UInt48 ( 6 Bytes ) value.
    /// </summary>
    public class UInt48 : PLCType {

        /// <summary>
        /// Constructor
        /// </summary>
        public UInt48() : base(6, false) { }
    }
}
