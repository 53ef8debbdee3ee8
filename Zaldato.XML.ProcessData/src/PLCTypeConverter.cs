/*
 * Null-tolerant helpers that turn PLCType values into bytes or text, and build new ones from bytes
 * or text. Both To overloads first get an empty instance from CreatePLCTypeObject for the type
 * argument, then let that instance parse the input. A null result means either the type argument
 * is not one of the ten integer classes handled there, or parsing reported failure.
 */
using System;

namespace Zaldato.XML.ProcessData {

    internal static class PLCTypeConverter {

        public static byte[] GetBytes(PLCType plcTypeObj)
        {
            if (plcTypeObj != null)
            {
                return plcTypeObj.GetBytes();
            }
            // A null object gives a null array, so callers must check before using the result.
            return null;
        }

        public static string ToString(PLCType plcTypeObj, int baseType)
        {
            if (plcTypeObj != null)
            {
                return plcTypeObj.ToString(baseType);
            }
            // A missing object gives an empty string instead of null, so the result can be used as
            // text without a null check.
            return string.Empty;
        }

        public static PLCType To<T>(byte[] byteArr)
        {
            PLCType returnObj = CreatePLCTypeObject<T>();

            if (returnObj != null)
            {
                // The instance is returned only when SetFromBytes reports success; otherwise the
                // partly filled object is discarded and null is returned.
                if (returnObj.SetFromBytes(byteArr))
                {
                    return returnObj;
                }
            }
            return null;
        }

        public static PLCType To<T>(string strData, int baseType)
        {
            PLCType returnObj = CreatePLCTypeObject<T>();

            if (returnObj != null)
            {
                if (returnObj.SetFromString(strData, baseType))
                {
                    return returnObj;
                }
            }
            return null;
        }

        private static PLCType CreatePLCTypeObject<T>()
        {
            // Types are matched by exact Type equality, so a subclass of these classes, PLCType
            // itself or a type such as int falls through every branch. For example, To<int>(bytes)
            // returns null without reading the bytes.
            PLCType returnObj = null;
            Type t = typeof(T);

            if (t == typeof(Int8)) //1 Byte
            {
                returnObj = new Int8();
            }
            else if (t == typeof(UInt8)) //1 Byte
            {
                returnObj = new UInt8();
            }
            else if (t == typeof(Int24)) //3 Bytes
            {
                returnObj = new Int24();
            }
            else if (t == typeof(UInt24)) //3 Bytes
            {
                returnObj = new UInt24();
            }
            else if (t == typeof(Int40)) //5 Bytes
            {
                returnObj = new Int40();
            }
            else if (t == typeof(UInt40)) //5 Bytes
            {
                returnObj = new UInt40();
            }
            else if (t == typeof(Int48)) //6 Bytes
            {
                returnObj = new Int48();
            }
            else if (t == typeof(UInt48)) //6 Bytes
            {
                returnObj = new UInt48();
            }
            else if (t == typeof(Int56)) //7 Bytes
            {
                returnObj = new Int56();
            }
            else if (t == typeof(UInt56)) //7 Bytes
            {
                returnObj = new UInt56();
            }

            return returnObj;
        }
    }
}
