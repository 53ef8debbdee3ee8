namespace Zaldato.XML.ProcessData {
    /// <summary>
    /// Represents a PLC dependent UInt24 ( 3 Bytes ) value.
    /// </summary>
    public class UInt24 : PLCType {

        /// <summary>
        /// Constructor
        /// </summary>
        public UInt24() : base(3, false) { }
    }
}
