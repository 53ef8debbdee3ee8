/*
 * Static helpers for SignalDataType values. They map each data type to a byte width, a bit width,
 * a name, and sign and neutral flags. They also turn raw bytes or typed-in text into typed values,
 * and turn values back into display text or bytes. ToString picks a converter from the runtime
 * type of the value: PLCTypeConverter for the types IsSPSType(object) matches, built-in Convert
 * otherwise. It then optionally calls AddFormatInfo, which uses Length to size the padding.
 * GetBase supplies the radix for both text directions, and IsBitSet backs the bit case of the
 * byte-based ToObject.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Zaldato.XML.ProcessData;

namespace Zaldato.Model.ProcessData
{    
    /// <summary>
    /// Most members are extension methods on SignalDataType; IsSPSType, ToObject, ToString,
    /// AddFormatInfo, GetBytes, SetBit and IsBitSet are called as ordinary static methods.
    /// </summary>
    public static class SignalType
    {
        /// <summary>
        /// Returns the width in bytes. A bit still counts as 1 byte, and string and wstring give 1
        /// and 2 as a fixed width that does not depend on the text. AddFormatInfo uses this value
        /// to size hex and binary padding.
        /// </summary>
        public static uint Length(this SignalDataType signalDataType)
        {
            uint length;

            switch (signalDataType)
            {
                case SignalDataType.bit:
                    length = 1;
                    break;
                case SignalDataType.@byte:
                    length = 1;
                    break;
                case SignalDataType.signed8:
                    length = 1;
                    break;
                case SignalDataType.unsigned8:
                    length = 1;
                    break;
                case SignalDataType.word:
                    length = 2;
                    break;
                case SignalDataType.signed16:
                    length = 2;
                    break;
                case SignalDataType.unsigned16:
                    length = 2;
                    break;
                case SignalDataType.signed24:
                    length = 3;
                    break;
                case SignalDataType.unsigned24:
                    length = 3;
                    break;
                case SignalDataType.dword:
                    length = 4;
                    break;
                case SignalDataType.signed32:
                    length = 4;
                    break;
                case SignalDataType.unsigned32:
                    length = 4;
                    break;
                case SignalDataType.signed40:
                    length = 5;
                    break;
                case SignalDataType.unsigned40:
                    length = 5;
                    break;
                case SignalDataType.signed48:
                    length = 6;
                    break;
                case SignalDataType.unsigned48:
                    length = 6;
                    break;
                case SignalDataType.signed56:
                    length = 7;
                    break;
                case SignalDataType.unsigned56:
                    length = 7;
                    break;
                case SignalDataType.lword:
                    length = 8;
                    break;
                case SignalDataType.signed64:
                    length = 8;
                    break;
                case SignalDataType.unsigned64:
                    length = 8;
                    break;
                case SignalDataType.real32:
                    length = 4;
                    break;
                case SignalDataType.real64:
                    length = 8;
                    break;
                case SignalDataType.@string:
                    length = 1;
                    break;
                case SignalDataType.wstring:
                    length = 2;
                    break;
                // Any enum value not listed above has width 0.
                default:
                    length = 0;
                    break;
            }

            return length;
        }

        /// <summary>
        /// Every case equals Length times 8 except bit, which is 1 instead of 8. Values not listed
        /// give 0.
        /// </summary>
        public static uint BitLength(this SignalDataType signalDataType)
        {
            uint bitlength;

            switch (signalDataType)
            {
                case SignalDataType.bit:
                    bitlength = 1;
                    break;
                case SignalDataType.@byte:
                    bitlength = 8;
                    break;
                case SignalDataType.signed8:
                    bitlength = 8;
                    break;
                case SignalDataType.unsigned8:
                    bitlength = 8;
                    break;
                case SignalDataType.word:
                    bitlength = 16;
                    break;
                case SignalDataType.signed16:
                    bitlength = 16;
                    break;
                case SignalDataType.unsigned16:
                    bitlength = 16;
                    break;
                case SignalDataType.signed24:
                    bitlength = 24;
                    break;
                case SignalDataType.unsigned24:
                    bitlength = 24;
                    break;
                case SignalDataType.dword:
                    bitlength = 32;
                    break;
                case SignalDataType.signed32:
                    bitlength = 32;
                    break;
                case SignalDataType.unsigned32:
                    bitlength = 32;
                    break;
                case SignalDataType.signed40:
                    bitlength = 40;
                    break;
                case SignalDataType.unsigned40:
                    bitlength = 40;
                    break;
                case SignalDataType.signed48:
                    bitlength = 48;
                    break;
                case SignalDataType.unsigned48:
                    bitlength = 48;
                    break;
                case SignalDataType.signed56:
                    bitlength = 56;
                    break;
                case SignalDataType.unsigned56:
                    bitlength = 56;
                    break;
                case SignalDataType.lword:
                    bitlength = 64;
                    break;
                case SignalDataType.signed64:
                    bitlength = 64;
                    break;
                case SignalDataType.unsigned64:
                    bitlength = 64;
                    break;
                case SignalDataType.real32:
                    bitlength = 32;
                    break;
                case SignalDataType.real64:
                    bitlength = 64;
                    break;
                case SignalDataType.@string:
                    bitlength = 8;
                    break;
                case SignalDataType.wstring:
                    bitlength = 16;
                    break;
                default:
                    bitlength = 0;
                    break;
            }

            return bitlength;
        }

        /// <summary>
        /// The text matches the enum member name without the @ escape, so byte gives "byte". Values
        /// not listed give string.Empty.
        /// </summary>
        public static string AsString(this SignalDataType signalDataType)
        {
            var returnStr = string.Empty;

            switch (signalDataType)
            {
                case SignalDataType.bit:
                    returnStr = "bit";
                    break;
                case SignalDataType.@byte:
                    returnStr = "byte";
                    break;
                case SignalDataType.signed8:
                    returnStr = "signed8";
                    break;
                case SignalDataType.unsigned8:
                    returnStr = "unsigned8";
                    break;
                case SignalDataType.word:
                    returnStr = "word";
                    break;
                case SignalDataType.signed16:
                    returnStr = "signed16";
                    break;
                case SignalDataType.unsigned16:
                    returnStr = "unsigned16";
                    break;
                case SignalDataType.signed24:
                    returnStr = "signed24";
                    break;
                case SignalDataType.unsigned24:
                    returnStr = "unsigned24";
                    break;
                case SignalDataType.dword:
                    returnStr = "dword";
                    break;
                case SignalDataType.signed32:
                    returnStr = "signed32";
                    break;
                case SignalDataType.unsigned32:
                    returnStr = "unsigned32";
                    break;
                case SignalDataType.signed40:
                    returnStr = "signed40";
                    break;
                case SignalDataType.unsigned40:
                    returnStr = "unsigned40";
                    break;
                case SignalDataType.signed48:
                    returnStr = "signed48";
                    break;
                case SignalDataType.unsigned48:
                    returnStr = "unsigned48";
                    break;
                case SignalDataType.signed56:
                    returnStr = "signed56";
                    break;
                case SignalDataType.unsigned56:
                    returnStr = "unsigned56";
                    break;
                case SignalDataType.lword:
                    returnStr = "lword";
                    break;
                case SignalDataType.signed64:
                    returnStr = "signed64";
                    break;
                case SignalDataType.unsigned64:
                    returnStr = "unsigned64";
                    break;
                case SignalDataType.real32:
                    returnStr = "real32";
                    break;
                case SignalDataType.real64:
                    returnStr = "real64";
                    break;
                case SignalDataType.@string:
                    returnStr = "string";
                    break;
                case SignalDataType.wstring:
                    returnStr = "wstring";
                    break;
                default:
                    break;
            }

            return returnStr;
        }

        public static bool IsSigned(this Zaldato.XML.ProcessData.SignalDataType signalDataType)
        {
            bool bRet = false;

            // The real32 and real64 types count as signed here, along with the signedN types.
            // Unsigned, neutral and string types give false.
            if (signalDataType == Zaldato.XML.ProcessData.SignalDataType.signed8 ||
                signalDataType == Zaldato.XML.ProcessData.SignalDataType.signed16 ||
                signalDataType == Zaldato.XML.ProcessData.SignalDataType.signed24 ||
                signalDataType == Zaldato.XML.ProcessData.SignalDataType.signed32 ||
                signalDataType == Zaldato.XML.ProcessData.SignalDataType.signed40 ||
                signalDataType == Zaldato.XML.ProcessData.SignalDataType.signed48 ||
                signalDataType == Zaldato.XML.ProcessData.SignalDataType.signed56 ||
                signalDataType == Zaldato.XML.ProcessData.SignalDataType.signed64 ||
                signalDataType == Zaldato.XML.ProcessData.SignalDataType.real32 ||
                signalDataType == Zaldato.XML.ProcessData.SignalDataType.real64)
            {
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// True only for bit, byte, word, dword and lword, the five types named by width alone with
        /// no signed or unsigned form.
        /// </summary>
        public static bool IsNeutral(this SignalDataType signalDataType)
        {
            var retVal = false;
            switch (signalDataType)
            {
                case SignalDataType.bit:
                case SignalDataType.@byte:
                case SignalDataType.word:
                case SignalDataType.dword:
                case SignalDataType.lword:
                    retVal = true; break;
                default:
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// These eleven types are exactly the ones that the byte-based ToObject routes through
        /// PLCTypeConverter.
        /// </summary>
        public static bool IsSPSType(SignalDataType signalDataType)
        {
            bool retVal = false;
            switch (signalDataType)
            {
                case SignalDataType.@byte:
                case SignalDataType.signed8:
                case SignalDataType.unsigned8:
                case SignalDataType.signed24:
                case SignalDataType.unsigned24:
                case SignalDataType.signed40:
                case SignalDataType.unsigned40:
                case SignalDataType.signed48:
                case SignalDataType.unsigned48:
                case SignalDataType.signed56:
                case SignalDataType.unsigned56:
                    retVal = true;
                    break;
                default:
                    break;
            }
            return retVal;
        }
        /// <summary>
        /// Unlike the enum overload, this checks the runtime type of a value against the ten PLC
        /// integer types Int8 through UInt56. A null value throws at GetType.
        /// </summary>
        public static bool IsSPSType(object data)
        {
            Type type = data.GetType();
            if ((type == typeof(Int8)) || (type == typeof(UInt8)) || (type == typeof(Int24)) || (type == typeof(UInt24))
                 || (type == typeof(Int40)) || (type == typeof(UInt40)) || (type == typeof(Int48)) || (type == typeof(UInt48))
                 || (type == typeof(Int56)) || (type == typeof(UInt56)))
                return true;
            return false;
        }

        /// <summary>
        /// The meaning of bitOffset depends on the case. For bit it is a bit index 0 to 7 inside
        /// data[0]. For the BitConverter cases it is passed as the starting byte index into data.
        /// The PLCTypeConverter cases do not receive it at all.
        /// </summary>
        public static object ToObject(SignalDataType signalDataType, byte[] data, uint bitOffset = 0)
        {
            switch (signalDataType)
            {
                case SignalDataType.bit:
                    // Reads a single bit of the first byte. For example, data[0] = 0x09 with
                    // bitOffset 3 gives true.
                    return Convert.ToBoolean(IsBitSet(data[0], bitOffset));
                case SignalDataType.@byte:
                case SignalDataType.unsigned8:
                    return PLCTypeConverter.To<UInt8>(data);
                case SignalDataType.signed8:
                    return PLCTypeConverter.To<Int8>(data);
                case SignalDataType.word:
                case SignalDataType.unsigned16:
                    // BitConverter reads in the machine's byte order, so the bytes in data must
                    // already be in that order.
                    return BitConverter.ToUInt16(data, (int)bitOffset);
                case SignalDataType.signed16:
                    return BitConverter.ToInt16(data, (int)bitOffset);
                case SignalDataType.signed24:
                    return PLCTypeConverter.To<Int24>(data);
                case SignalDataType.unsigned24:
                    return PLCTypeConverter.To<UInt24>(data);
                case SignalDataType.dword:
                case SignalDataType.unsigned32:
                    return BitConverter.ToUInt32(data, (int)bitOffset);
                case SignalDataType.signed32:
                    return BitConverter.ToInt32(data, (int)bitOffset);
                case SignalDataType.signed40:
                    return PLCTypeConverter.To<Int40>(data);
                case SignalDataType.unsigned40:
                    return PLCTypeConverter.To<UInt40>(data);
                case SignalDataType.signed48:
                    return PLCTypeConverter.To<Int48>(data);                    
                case SignalDataType.unsigned48:
                    return PLCTypeConverter.To<UInt48>(data);
                case SignalDataType.signed56:
                    return PLCTypeConverter.To<Int56>(data);                    
                case SignalDataType.unsigned56:
                    return PLCTypeConverter.To<UInt56>(data);
                case SignalDataType.lword:
                case SignalDataType.unsigned64:
                    return BitConverter.ToUInt64(data, (int)bitOffset);
                case SignalDataType.signed64:
                    return BitConverter.ToInt64(data, (int)bitOffset);
                case SignalDataType.real32:
                    return BitConverter.ToSingle(data, (int)bitOffset);
                case SignalDataType.real64:
                    return BitConverter.ToDouble(data, (int)bitOffset);
                case SignalDataType.@string:
                    // Gives hex pairs joined by hyphens, for example bytes 0x41,0x42 give "41-42",
                    // not decoded characters.
                    return BitConverter.ToString(data, (int)bitOffset);
                default:
                    // Types not listed, including wstring, reach this branch and throw.
                    throw new Exception();
                    
            }
        }

        /// <summary>
        /// Maps the display mode to the radix that Convert and PLCTypeConverter accept. Any mode
        /// other than bin, hex or oct yields 10.
        /// </summary>
        public static int GetBase(SignalDisplayMode dispMode)
        {
            var convBase = 10;
            switch (dispMode)
            {
                case SignalDisplayMode.bin:
                    convBase = 2;
                    break;
                case SignalDisplayMode.hex:
                    convBase = 16;
                    break;
                case SignalDisplayMode.oct:
                    convBase = 8;
                    break;
                default:
                    break;
            }

            return convBase;
        }

        /// <summary>
        /// Parses text typed in the given display mode into the value type that matches
        /// signalDataType.
        /// </summary>
        public static object ToObject(SignalDataType signalDataType, string strData, SignalDisplayMode dispMode)
        {
            int convBase = GetBase(dispMode);

            switch (signalDataType)
            {
                case SignalDataType.bit:
                    // Convert.ToBoolean on a string accepts "True" or "False" in any case, not "1"
                    // or "0", and ignores the display mode.
                    return Convert.ToBoolean(strData);                    
                case SignalDataType.@byte:
                case SignalDataType.unsigned8:
                    return PLCTypeConverter.To<UInt8>(strData, convBase);
                case SignalDataType.signed8:
                    return PLCTypeConverter.To<Int8>(strData, convBase);
                case SignalDataType.word:
                case SignalDataType.unsigned16:
                    // For bases other than 10, Convert reads the digits as a raw bit pattern. In
                    // base 16, "FFFF" gives 65535 here, and the same text gives -1 in the signed16
                    // case below.
                    return Convert.ToUInt16(strData, convBase);
                case SignalDataType.signed16:
                    return Convert.ToInt16(strData, convBase);
                case SignalDataType.signed24:
                    return PLCTypeConverter.To<Int24>(strData, convBase);
                case SignalDataType.signed32:
                    return Convert.ToInt32(strData, convBase);
                case SignalDataType.unsigned24:
                    return PLCTypeConverter.To<UInt24>(strData, convBase);
                case SignalDataType.dword:
                case SignalDataType.unsigned32:
                    return Convert.ToUInt32(strData, convBase);
                case SignalDataType.signed40:
                    return PLCTypeConverter.To<Int40>(strData, convBase);
                case SignalDataType.signed48:
                    return PLCTypeConverter.To<Int48>(strData, convBase);
                case SignalDataType.signed56:
                    return PLCTypeConverter.To<Int56>(strData, convBase);
                case SignalDataType.signed64:
                    return Convert.ToInt64(strData, convBase);
                case SignalDataType.unsigned40:
                    return PLCTypeConverter.To<UInt40>(strData, convBase);
                case SignalDataType.unsigned48:
                    return PLCTypeConverter.To<UInt48>(strData, convBase);
                case SignalDataType.unsigned56:
                    return PLCTypeConverter.To<UInt56>(strData, convBase);
                case SignalDataType.lword:
                case SignalDataType.unsigned64:
                    return Convert.ToUInt64(strData, convBase);
                case SignalDataType.real32:
                    // Floating-point text is always parsed in base 10 with the current culture,
                    // whatever the display mode.
                    return Convert.ToSingle(strData);
                case SignalDataType.real64:
                    return Convert.ToDouble(strData);
                case SignalDataType.@string:
                case SignalDataType.wstring:
                    return Convert.ToString(strData);
                default:
                    throw new Exception();                    
            }
        }
        /// <summary>
        /// The converter is chosen from the runtime type of data, not from signalDataType. The enum
        /// is only used by AddFormatInfo at the end, so the two must agree for the padding to fit.
        /// </summary>
        public static string ToString(SignalDataType signalDataType, object data, SignalDisplayMode dispMode, bool showFormatInfo=true)
        {
            int convBase = GetBase(dispMode);
            // A null data value throws here, before any conversion.
            Type type = data.GetType();
            string conversion=string.Empty;
            // PLC integer types are formatted by PLCTypeConverter in the same radix the built-in
            // branches use.
            if (IsSPSType(data))
            {
                #region SPS Style
                //Forced to SPS Style
                conversion = PLCTypeConverter.ToString((PLCType)data, convBase);                
                #endregion                
            }
            else
            {
                #region CSharp Style
                //Use CSharp style
                if (type == typeof(bool))
                {
                    // This return and the float, double and string returns below skip
                    // AddFormatInfo, so showFormatInfo has no effect on them.
                    return ((bool)data).ToString();
                }
                else if (type == typeof(ushort))
                {
                    conversion = Convert.ToString((ushort)data, convBase);
                }
                else if (type == typeof(short))
                {
                    // Convert.ToString of a negative short in a non-decimal base gives its 16-bit
                    // two's complement. For example, -1 in hex gives "ffff", and AddFormatInfo
                    // then makes it "0xFFFF".
                    conversion = Convert.ToString((short)data, convBase);
                }
                else if (type == typeof(uint))
                {
                    conversion = Convert.ToString((uint)data, convBase);
                }
                else if (type == typeof(int))
                {
                    conversion = Convert.ToString((int)data, convBase);
                }
                else if (type == typeof(ulong))
                {
                    // Decimal text comes from the unsigned value. In the other bases the cast keeps
                    // the same 64 bits, so the hex, octal and binary digits match those of the
                    // unsigned value.
                    conversion = convBase == 10 ? ((ulong)data).ToString() : Convert.ToString((long)(ulong)data, convBase);
                }
                else if (type == typeof(long))
                {
                    conversion = Convert.ToString((long)data, convBase);
                }
                else if (type == typeof(float))
                {
                    //Floats/Double doesnt support any other base other than 10
                    return data.ToString();
                }
                else if (type == typeof(double))
                {
                    //Floats/Double doesnt support any other base other than 10
                    return data.ToString();
                }
                else if (type == typeof(string))
                {
                    //Strings doesnt support any other base other than 10
                    return data.ToString();
                }
                else
                {
                    // Any other runtime type, such as System.Byte or char, throws.
                    throw new Exception();
                }
                #endregion
            }

            // Prefixes and zero padding are only added on request, so raw digits are returned
            // otherwise.
            if (showFormatInfo)
            {
                return AddFormatInfo(signalDataType, dispMode, conversion);
            }

            return conversion;
        }
        /// <summary>
        /// Pads or trims the converted digits to the full width of the type and adds a radix
        /// prefix. Decimal text is returned unchanged because no case below matches it.
        /// </summary>
        public static string AddFormatInfo(SignalDataType signalDataType, SignalDisplayMode dispMode, string strConvert)
        {
            // Bits, floating-point values and strings have no fixed digit width to pad to, so they
            // pass through untouched.
            if (signalDataType == SignalDataType.bit ||
                signalDataType == SignalDataType.real32 ||
                signalDataType == SignalDataType.real64 ||
                signalDataType == SignalDataType.@string ||
                signalDataType == SignalDataType.wstring)
            {
                return strConvert;
            }

            string result = strConvert;
            uint byteLength = Length(signalDataType);
            int convertDiff;
            switch (dispMode)
            {
                case SignalDisplayMode.hex:

                    // Two hex digits per byte. For example, word has 4 digits, so "1A" gives
                    // convertDiff 4 - 2 = 2.
                    convertDiff = (int)(byteLength * 2) - strConvert.Length;
                    if (convertDiff < 0)
                    {                        
                        // For the 1, 3, 5, 6 and 7 byte widths, surplus leading digits are dropped
                        // so that only the type's own low-order bytes remain. For 2, 4 and 8 byte
                        // types a negative convertDiff stays negative, and neither branch below
                        // changes the result.
                        if (byteLength == 1 ||
                            byteLength == 3 ||
                            byteLength == 5 ||
                            byteLength == 6 ||
                            byteLength == 7)
                        {
                            // Example: signed24 needs 6 digits. The text "FFFFFFFF" has
                            // convertDiff -2, so its first two characters are removed, leaving
                            // "FFFFFF", which then gets the plain "0x" prefix.
                            strConvert=strConvert.Remove(0, convertDiff*-1);
                            convertDiff = 0;
                        }
                    }


                    if (convertDiff > 0)
                    {
                        // The D format of 0 with convertDiff digits builds the zero run. For the
                        // word example, "0x00" + "1A" gives "0x001A".
                        result = String.Format("0x{0:D" + convertDiff.ToString() + "}", 0) + strConvert.ToUpper();
                    }
                    else if(convertDiff==0)
                    {
                        result = "0x" + strConvert.ToUpper();
                    }
                    break;

                case SignalDisplayMode.oct:
                    // Octal only gets a leading "0" marker, with no padding to the type width.
                    result = "0" + strConvert;
                    break;

                case SignalDisplayMode.bin:
                    // Eight binary digits per byte. For example, a byte value "101" gives
                    // convertDiff 8 - 3 = 5.
                    convertDiff = (int)Length(signalDataType) * 8 - strConvert.Length;
                    if (convertDiff > 0)
                    {
                        // For the example above, "00000" + "101" gives "00000101". Binary output
                        // has no prefix.
                        result = String.Format("{0:D" + convertDiff.ToString() + "}", 0) + strConvert;
                    }
                    else if (convertDiff < 0)
                    {
                        if (byteLength == 1 ||
                            byteLength == 3 ||
                            byteLength == 5 ||
                            byteLength == 6 ||
                            byteLength == 7)
                        {
                            // Same trimming rule as hex, but it writes straight to result. An
                            // overlong 2, 4 or 8 byte value comes back untrimmed.
                            result = strConvert.Remove(0, convertDiff * -1);
                        }
                    }
                    break;
            }

            return result;
        }
        /// <summary>
        /// Serialises a value to bytes. PLC integer types go through PLCTypeConverter, and the
        /// listed built-in types go through BitConverter in the machine's byte order. The bitOffset
        /// parameter is not used.
        /// </summary>
        public static byte[] GetBytes(object data, uint bitOffset=0)
        {
            Type type = data.GetType();

            if (IsSPSType(data))
            {
                return PLCTypeConverter.GetBytes((PLCType)data);
            }
            else
            {
                // A bool value throws, as does any unlisted type such as System.Byte, sbyte or
                // string. Null data has already thrown at GetType above.
                if (type == typeof(bool))
                    throw new Exception();
                else if (type == typeof(char))
                    return BitConverter.GetBytes((char)data);
                else if (type == typeof(Double))
                    return BitConverter.GetBytes((Double)data);
                else if (type == typeof(float))
                    return BitConverter.GetBytes((float)data);
                else if (type == typeof(int))
                    return BitConverter.GetBytes((int)data);                
                else if (type == typeof(Int16))
                    return BitConverter.GetBytes((Int16)data);
                else if (type == typeof(uint))
                    return BitConverter.GetBytes((uint)data);
                else if (type == typeof( UInt64))
                    return BitConverter.GetBytes((UInt64)data);
                else if (type == typeof(Int64))
                    return BitConverter.GetBytes((Int64)data);
                else if (type == typeof( UInt16))
                    return BitConverter.GetBytes((UInt16)data);                
                else
                    throw new Exception();
            }
        }        

        /// <summary>
        /// Returns a copy of origByte with one bit changed, so the caller must store the result.
        /// Only offsets 0 to 7 address a bit inside the byte.
        /// </summary>
        public static byte SetBit(byte origByte, uint bitOffset, bool set)
        {
            // The mask is 2 to the power bitOffset, for example offset 3 gives 8 (binary
            // 00001000).
            byte bitOffsetValue = (byte)Math.Pow(2, bitOffset);
            if (set)
            {
                origByte |= bitOffsetValue;                
            }
            else
            {                
                // Clearing ANDs with the inverted mask. For example, 0x09 with offset 3 gives 0x09
                // & 0xF7 = 0x01, and setting offset 3 on 0x01 gives 0x09.
                origByte &= (byte)~bitOffsetValue;           
            }

            return origByte;
        }

        public static bool IsBitSet(byte origByte, uint bitOffset)
        {
            // Uses the same power-of-two mask as SetBit. For example, 0x09 at offset 3 is true and
            // at offset 1 is false.
            return ((origByte & (byte)Math.Pow(2, bitOffset)) != 0) ;
        }
    }
}
