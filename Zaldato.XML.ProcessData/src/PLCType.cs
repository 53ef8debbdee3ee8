/*
 * Holds a fixed-width integer as ByteSize raw bytes in BitConverter order, with its range derived
 * from width and signedness. SetFromString parses to a 64-bit value and keeps the low ByteSize
 * bytes. ToString widens the buffer back to 64 bits (sign-extended, or zero-filled for octal)
 * before formatting. Equality and hashing work on the raw bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace Zaldato.XML.ProcessData
{
    public class PLCType
    {
        public PLCType(int byteSize, bool isSigned)
        {
            // For a 3-byte signed type, min is -2^23 = -8388608; an unsigned type always gets 0.
            minValue = isSigned ? -1 * (long)Math.Pow(2, byteSize * 8 - 1) : 0;

            // Signed max is -(min + 1), e.g. 8388607 for 3 bytes; unsigned 3 bytes gives 2^24 - 1
            // = 16777215.
            maxValue = isSigned ? -1 * (minValue + 1) : (long)Math.Pow(2, byteSize * 8) - 1;

            ByteSize = byteSize;

            // A new buffer is all zero, so a fresh instance holds 0.
            bytes = new byte[byteSize];

            this.isSigned = isSigned;
        }

        private byte[] bytes;

        private long minValue;
        private long maxValue;
        private bool isSigned;

        protected int ByteSize { get; private set; }

        public static bool operator ==(PLCType left, PLCType right)
        {
            if (ReferenceEquals(left, right))
                return true;

            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
                return false;

            return left.Equals(right);
        }

        public static bool operator !=(PLCType left, PLCType right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the stored value through the result.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] outBytes = new byte[ByteSize];
            Array.Copy(bytes, outBytes, ByteSize);
            return outBytes;
        }

        public bool SetFromBytes(byte[] byteArr)
        {
            // The length must match ByteSize exactly; on a mismatch the stored value stays
            // unchanged.
            if (byteArr.Length != ByteSize)
                return false;

            Array.Copy(byteArr, bytes, ByteSize);

            return true;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;

            if (obj == null)
                return false;

            // An Int24 and an Int40 holding the same leading bytes are therefore unequal.
            if (GetType() != obj.GetType())
                return false;

            PLCType other = obj as PLCType;

            bool ret = true;
            for (int i = 0; i < ByteSize; i++)
            {
                if (bytes[i] != other.bytes[i])
                {
                    ret = false;
                    break;
                }
            }

            return ret;
        }

        public override int GetHashCode()
        {
            // Takes the sign-extended 64-bit value, truncates it to 32 bits and multiplies by
            // ByteSize; an Int24 holding -1 hashes to -3.
            return (Int32)BitConverter.ToInt64(GetBytesForSysType(), 0) * ByteSize;
        }

        public virtual string ToString(int baseType)
        {
            string retStr = String.Empty;

            // Octal uses zero-filled bytes, so an Int8 holding 0xFF prints "377" instead of the
            // 22-digit 64-bit form of -1.
            if (baseType == 8)
                retStr = Convert.ToString(BitConverter.ToInt64(GetBytesForOctValue(), 0), baseType);
            else
                retStr = Convert.ToString(BitConverter.ToInt64(GetBytesForSysType(), 0), baseType);

            // For negative values, hex and binary give 16 or 64 two's-complement digits. The trim
            // keeps only the type's width, so an Int8 holding -1 gives "ff". Short positive values
            // are not padded.
            if (baseType == 16 || baseType == 2)
                retStr = TrimToTypeLen(retStr, baseType);

            return retStr;
        }

        public virtual bool SetFromString(string str, int baseType)
        {
            bool retVal = false;

            string exceptionMsgStr = String.Format("Value was either too large or too small for a {0}.\r\nRange: min = {1} max = {2}.", GetType(), minValue, maxValue);
            try
            {
                // A parse failure, overflow or unsupported base ends up in the catch below.
                long convResult = Convert.ToInt64(str, baseType);
                byte[] valueArr = BitConverter.GetBytes(convResult);

                //decimal values are bounded 
                if (baseType == 10)
                {
                    // Only decimal input is range-checked, so an Int8 rejects "200".
                    if (convResult >= minValue && convResult <= maxValue)
                    {
                        Array.Copy(valueArr, bytes, ByteSize);
                        retVal = true;
                    }
                    else
                        throw new Exception(exceptionMsgStr);
            }
            else
            {
                    // remaining bytes must be zero
                    for (int i = ByteSize; i < valueArr.GetLength(0); i++)
                { 
                        // For other bases only the bytes above the type width must be zero. An
                        // Int8 accepts "FF", which then reads back as -1, but rejects "1FF".
                        if (valueArr[i] != 0)
                            throw new Exception(exceptionMsgStr);
                    }

                    Array.Copy(valueArr, bytes, ByteSize);
                    retVal = true;
                }
            } catch (Exception)
            {
                // Every failure, including the range exception thrown above, is replaced by one
                // carrying the range message. The method therefore returns true or throws.
                throw new Exception(exceptionMsgStr);
            }

            return retVal;
        }

        protected string TrimToTypeLen(string str, int baseType)
        {
            switch (baseType)
            {
                case 16:
                case 2:
                    int charsPerByte = baseType == 16 ? 2 : 8;

                    // For an Int8 in binary, a 64-character string loses its first 56 characters.
                    int restLen = (str.Length - ByteSize * charsPerByte);

                    if (restLen > 0)
                    {
                        str = str.Remove(0, restLen);
                }
                    break;
            }

            return str;
        }

        protected byte[] GetBytesForSysType()
        {
            int sysTypeLen = 8;
            byte[] retBytes = new byte[sysTypeLen];

            Array.Copy(bytes, retBytes, ByteSize);

            // Tests the top bit of the most significant byte; an Int24 holding {0xFE, 0xFF, 0xFF}
            // widens to -2.
            if (isSigned && (bytes[ByteSize - 1] & 0x80) != 0)
        {
                // fill buffer with 1
                for (int i = ByteSize; i < sysTypeLen; i++)
                retBytes[i] = 0xFF;
            }

            return retBytes;
        }

        /// <summary>
        /// Zero-extends whatever the signedness, so octal shows the unsigned bit pattern.
        /// </summary>
        protected byte[] GetBytesForOctValue()
        {
            int sysTypeLen = 8;
            byte[] retBytes = new byte[sysTypeLen];

            Array.Copy(bytes, retBytes, ByteSize);

            // fill buffer with 0 tho get correct oct value
            for (int i = ByteSize; i < sysTypeLen; i++)
                retBytes[i] = 0x00;

            return retBytes;
        }
    }
}
