/*
 * Defines signed integer types of one, three, five, six and seven bytes; each passes only its
 * width and signedness to PLCType, which derives the value range.
 */
namespace Zaldato.XML.ProcessData
{
    public class Int8 : PLCType
    {
        public Int8() : base(1, true) { }
    }

    public class Int24 : PLCType
    {
        public Int24() : base(3, true) { }
    }

    public class Int40 : PLCType
    {
        public Int40() : base(5, true) { }
    }

    public class Int48 : PLCType
    {
        public Int48() : base(6, true) { }
    }

    public class Int56 : PLCType
    {
        public Int56() : base(7, true) { }
    }
}
