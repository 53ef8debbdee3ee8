namespace Zaldato.XML.ProcessData {
    /// <summary>
    /// Represents a PLC dependent UInt40 ( 5 Bytes ) value.
    /// </summary>
    public class UInt40 : PLCType {

        /// <summary>
        /// Constructor
        /// </summary>
        public UInt40() : base(5, false) { }
    }
}
