namespace Zaldato.XML.ProcessData {
    /// <summary>
    /// Represents a PLC dependent UInt56 ( 7 Bytes ) value.
    /// </summary>
    public class UInt56 : PLCType {

        /// <summary>
        /// Constructor
        /// </summary>
        public UInt56() : base(7, false) { }
    }
}
