using System;

namespace Zaldato.XML.ProcessData {

    /// <summary>
    /// Represents a PLC dependent UInt8 ( 1 Byte ) value.
    /// </summary>
    public class UInt8 : PLCType {

        /// <summary>
        /// Constructor
        /// </summary>
        public UInt8() : base(1, false) { }
    }
}
