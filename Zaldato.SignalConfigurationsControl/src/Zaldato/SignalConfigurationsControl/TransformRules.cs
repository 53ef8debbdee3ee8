/*
 * Holds signal transformation rules read from an XML configuration and answers which data types a
 * signal may be split into, grouped into or stored as an array of, judging each candidate by its
 * bit length from SignalType.BitLength. Update clears all state and then fills it from the XML: an
 * array-support flag, the allowed data types, the allowed array types, and a map from each data
 * type to the allowed types that are no longer than it. The constructor applies the built-in
 * default XML, so the queries work before any other Update call. The split helpers turn a chosen
 * target type and count into the resulting type sequence, padding leftover bits with byte entries.
 * Static helpers build signal names and build or parse "byte.bit" access paths without touching
 * instance state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Zaldato.Model.ProcessData;
using Zaldato.XML.ProcessData;
using System.Text.RegularExpressions;

namespace Zaldato.SignalConfigurationsControl
{
    /// <summary>
    /// Instance state is written only by Update, so every query reflects the most recent rules
    /// string passed in.
    /// </summary>
    public class TransformRules
    {
        /// <summary>
        /// Set only when the rules carry transformToArray exactly equal to "yes". It gates array
        /// types in the group, array and split-count queries.
        /// </summary>
        private bool transformToArraySupported;
        /// <summary>
        /// Allowed types in the order their Type elements appear. A type listed twice is added
        /// twice.
        /// </summary>
        private List<SignalDataType> listAllowedDataTypes       = new List<SignalDataType>();
        /// <summary>
        /// Filled only when arrays are enabled. It holds listed types that are also allowed data
        /// types, or bit and byte when no array Type element exists.
        /// </summary>
        private List<SignalDataType> listAllowedArrayTypes      = new List<SignalDataType>();
        /// <summary>
        /// Holds a key for every data type from bit to wstring. Its value is the allowed
        /// types whose bit length does not exceed the key's bit length.
        /// </summary>
        private Dictionary<SignalDataType, List<SignalDataType>> mapMatchingSplitTypes = new Dictionary<SignalDataType, List<SignalDataType>>();

        #region DEFAULT_RULES

        /// <summary>
        /// Built-in rules used by the constructor. Types inside the XML comment are not seen by
        /// SelectNodes, and transformToArray is 'no', so the AllowedArrayTypes section is not
        /// loaded.
        /// </summary>
        public static readonly string DefaultTransformRules =
            "<SignalConfiguration transformToArray = 'no'>\r\n" +
            "  <AllowedPDITypes>\r\n" +
            "    <Type> bit </Type>\r\n" +
            "    <Type> byte </Type>\r\n" +
            "    <Type> signed8 </Type>\r\n" +
            "    <Type> unsigned8 </Type>\r\n" +
            "    <Type> word </Type>\r\n" +
            "    <Type> signed16 </Type>\r\n" +
            "    <Type> unsigned16 </Type>\r\n" +
            "    <Type> signed24 </Type>\r\n" +
            "    <Type> unsigned24 </Type>\r\n" +
            "    <Type> dword </Type>\r\n" +
            "    <Type> signed32 </Type>\r\n" +
            "    <Type> unsigned32 </Type>\r\n" +
            "    <Type> signed40 </Type>\r\n" +
            "    <Type> unsigned40 </Type>\r\n" +
            "    <Type> signed48 </Type>\r\n" +
            "    <Type> unsigned48 </Type>\r\n" +
            "    <Type> signed56 </Type>\r\n" +
            "    <Type> unsigned56 </Type>\r\n" +
            "    <Type> lword </Type>\r\n" +
            "    <Type> signed64 </Type>\r\n" +
            "    <Type> unsigned64 </Type>\r\n" +
            "    <Type> real32 </Type>\r\n" +
            "    <Type> real64 </Type>\r\n" +
            "   <!-- <Type> string </Type>\r\n" +
            "    <Type> wstring </Type>-->\r\n" +
            "  </AllowedPDITypes>\r\n" +
            "  <AllowedArrayTypes>\r\n" +
            "    <Type> bit </Type>\r\n" +
            "    <Type> byte </Type>\r\n" +
            "  </AllowedArrayTypes>\r\n" +
            "  <TransformingRules>\r\n" +
            "    <SignalNeutral>\r\n" +
            "       <Change_to>\r\n" +
            "          <SignalNeutral  allowed = 'yes'/>\r\n" +
            "          <SignalUnsigned allowed = 'yes'/>\r\n" +
            "          <SignalSigned   allowed = 'yes'/>\r\n" +
            "       </Change_to>\r\n" +
            "       <Split_to>\r\n" +
            "          <SignalNeutral allowed = 'yes'/>\r\n" +
            "          <SignalUnsigned allowed = 'yes'/>\r\n" +
            "          <SignalSigned allowed = 'yes'/>\r\n" +
            "       </Split_to>\r\n" +
            "       <Group_to>\r\n" +
            "          <SignalNeutral  allowed = 'yes'/>\r\n" +
            "          <SignalUnsigned allowed = 'yes'/>\r\n" +
            "          <SignalSigned   allowed = 'yes'/>\r\n" +
            "       </Group_to>\r\n" +
            "    </SignalNeutral>\r\n" +
            "    <SignalUnsigned>\r\n" +
            "       <Change_to>\r\n" +
            "          <SignalNeutral allowed = 'yes'/>\r\n" +
            "          <SignalUnsigned allowed = 'yes'/>\r\n" +
            "          <SignalSigned allowed = 'no'/>\r\n" +
            "       </Change_to>\r\n" +
            "       <Split_to>\r\n" +
            "          <SignalNeutral  allowed = 'yes'/>\r\n" +
            "          <SignalUnsigned allowed = 'yes'/>\r\n" +
            "          <SignalSigned   allowed = 'no'/>\r\n" +
            "       </Split_to>\r\n" +
            "       <Group_to>\r\n" +
            "          <SignalNeutral allowed = 'yes'/>\r\n" +
            "          <SignalUnsigned allowed = 'yes'/>\r\n" +
            "          <SignalSigned allowed = 'no'/>\r\n" +
            "       </Group_to>\r\n" +
            "    </SignalUnsigned>\r\n" +
            "    <SignalSigned>\r\n" +
            "       <Change_to>\r\n" +
            "          <SignalNeutral  allowed = 'yes'/>\r\n" +
            "          <SignalUnsigned allowed = 'no'/>\r\n" +
            "          <SignalSigned   allowed = 'yes'/>\r\n" +
            "       </Change_to>\r\n" +
            "       <Split_to>\r\n" +
            "          <SignalNeutral allowed = 'yes'/>\r\n" +
            "          <SignalUnsigned allowed = 'no'/>\r\n" +
            "          <SignalSigned allowed = 'no'/>\r\n" +
            "       </Split_to>\r\n" +
            "       <Group_to>\r\n" +
            "          <SignalNeutral  allowed = 'no'/>\r\n" +
            "          <SignalUnsigned allowed = 'no'/>\r\n" +
            "          <SignalSigned   allowed = 'no'/>\r\n" +
            "       </Group_to>\r\n" +
            "    </SignalSigned>\r\n" +
            "  </TransformingRules>\r\n" +
            "</SignalConfiguration>";

        #endregion DEFAULT_RULES

        public TransformRules()
        {
            // Loading the defaults here means a new instance never starts with empty lists.
            Update(DefaultTransformRules);
        }

        public static string CreateBitSignalAccessPath(int byteOffset, int bitOffset)
        {
            // For example (2, 5) gives "2.5", the form GetBitSignalOffsets parses back.
            return String.Format("{0}.{1}", byteOffset, bitOffset);
        }

        public static string CreateSignalName(string basicName, SignalDataType sigDT, int byteOffset, int bitOffset)
        {
            // For example, ("In", bit, 2, 5) gives "In_Byte_2_Bit_5". For any other type the
            // bit offset is dropped, giving "In_Byte_2".
            string retName = String.Format("{0}_Byte_{1}", basicName, byteOffset);

            if (sigDT == SignalDataType.bit)
            {
                retName = String.Format("{0}_Bit_{1}", retName, bitOffset);
            }

            return retName;
        }

        /// <summary>
        /// Returns false with both offsets 0 when no byte digits lead the path.
        /// </summary>
        public static bool GetBitSignalOffsets(string accessPath, out int byteOffset, out int bitOffset)
        {
            bool offsetsOK = true;

            //defaults
            byteOffset = 0;
            bitOffset = 0;

            // Group 1 takes the leading byte digits and group 2 the digits after one separator
            // character. For example ".5" leaves group 1 empty.
            Regex rx = new Regex(@"([0-9]*).{0,1}([0-9]*){0,1}");
            if( rx.IsMatch(accessPath))
            {
               // Split puts the captured groups right after the text before the first match, so
               // parts[1] and parts[2] hold the byte and bit digits of that match.
               String[] parts = rx.Split(accessPath);
               if (parts[1].Length > 0 )
               {
                  byteOffset = Convert.ToInt32(parts[1]) ;
                  bitOffset  = parts[2].Length > 0 ? Convert.ToInt32(parts[2]) : 0;
                  
                  // A bit offset of 8 or more carries into the byte offset. For example "2.13"
                  // gives byte 3 and bit 5.
                  byteOffset = byteOffset + (bitOffset/8) ;
                  bitOffset  = bitOffset % 8;
               }
               else 
               {
                  offsetsOK = false;
               }
            }
            else
            {
                offsetsOK = false;
            }

            return offsetsOK;
        }

        /// <summary>
        /// Non-numeric or out-of-range text yields 0, the same result as "0".
        /// </summary>
        public static int GetSignalByteOffset(string accessPath)
        {
            int offset = 0;

            try
            {
                offset = Convert.ToInt32(accessPath);
            }
            catch (Exception) /*FormatException, OverflowException*/
            {
            }
 
            return offset;
        }

        public bool IsTransformToArraySupported()
        {
            return transformToArraySupported;
        }

        /// <summary>
        /// Returns allowed types whose bit length equals the group length, plus array element types
        /// when arrays are enabled and the length is a whole number of bytes.
        /// </summary>
        public List<SignalDataType> GetMatchingGroupTypes(uint groupBitLength)
        {
            List<SignalDataType> retVal = new List<SignalDataType>
            (
                listAllowedDataTypes.Where
                (
                    dt => (SignalType.BitLength(dt) == groupBitLength)
                ).ToList()
            );

            //after all we can add also array types ;-)
            if(IsTransformToArraySupported() && groupBitLength % 8 == 0)
            {
               foreach (var at in listAllowedArrayTypes)
               {
                  // bit always qualifies. Any other type needs the group to divide evenly into
                  // more than one element. For example, an 8-bit type fits a 16-bit group as 2
                  // elements but not an 8-bit group, where it is only 1 element. A zero bit length
                  // gives a NaN remainder instead of an exception, and && then skips the integer
                  // division.
                  if(at == SignalDataType.bit || ((float)groupBitLength % SignalType.BitLength(at) == 0 && groupBitLength / SignalType.BitLength(at) > 1))
                  {
                     // Keeps each type once when it already came from the exact-length match.
                     if (!retVal.Contains(at))
                     {
                        retVal.Add(at);
                     }
                  }                  
               }
            }

            return retVal;
        }

        /// <summary>
        /// Same element test as GetMatchingGroupTypes, but it returns only array types, does not
        /// require whole bytes, and returns an empty list for a zero length.
        /// </summary>
        public List<SignalDataType> GetMatchingArrayTypes(uint groupBitLength)
        {
            List<SignalDataType> retVal = new List<SignalDataType>();

            if (IsTransformToArraySupported() && groupBitLength>0)
            {
                foreach(var at in listAllowedArrayTypes)
                {
                    if(at == SignalDataType.bit || ((float)groupBitLength % SignalType.BitLength(at) == 0 && groupBitLength / SignalType.BitLength(at) > 1))
                    {
                       retVal.Add(at);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Starts from the map entry, where every type is no longer than sigDataType, and keeps
        /// only those of exactly its length, which includes sigDataType itself when it is allowed.
        /// A type without a map entry gives an empty list.
        /// </summary>
        public List<SignalDataType> GetMatchingNativeTypes(SignalDataType sigDataType)
        {
            List<SignalDataType> types;
            
            if (!mapMatchingSplitTypes.TryGetValue(sigDataType, out types))
            {
                types = new List<SignalDataType>();
            }

            types = (types.Where(dt => SignalType.BitLength(dt) == SignalType.BitLength(sigDataType))).ToList();

            return types;
        }

        /// <summary>
        /// The list returned is the one stored in the map, not a copy. The callers in this class
        /// wrap it in a new list, and a change made through it would alter the rules until the next
        /// Update.
        /// </summary>
        public List<SignalDataType> GetMatchingSplitTypes(SignalDataType sigDataType)
        {
            List<SignalDataType> types;
            
            if (!mapMatchingSplitTypes.TryGetValue(sigDataType, out types))
            {
                types = new List<SignalDataType>();
            }

            return types;
        }

        /// <summary>
        /// For an array, any allowed type that fits within the array's total bits is a split
        /// candidate.
        /// </summary>
        public List<SignalDataType> GetMatchingSplitArraysTypes(uint arrayBitLength)
        {
            return new List<SignalDataType>
            (
                listAllowedDataTypes.Where
                (
                    dt => (SignalType.BitLength(dt) <= arrayBitLength)
                ).ToList()
            );
        }

        /// <summary>
        /// Lists every count of newSDT that fits in the original's total bits, as 1 to n, or in
        /// steps of 8 when the target is bit.
        /// </summary>
        public List<long> GetPossibleSplitCounts(SignalDataType origSDT, int arrayElements, SignalDataType newSDT)
        {
            long count = 1;
            List<long> res = new List<long>();
            // Without array support a byte split has one option: all whole bytes. For example 3
            // elements of 16 bits give {6}.
            if (newSDT == SignalDataType.@byte && !IsTransformToArraySupported())
            {
                res.Add((SignalType.BitLength(origSDT) * arrayElements) / 8);
            }
            else 
            {           
               // Bit targets step by 8 so each option covers whole bytes. A single bit signal has
               // 1 bit, so it keeps step 1 and still gets the option {1}.
               int mul  = newSDT == SignalDataType.bit ? 8 : 1;
               if ((origSDT == SignalDataType.bit) && (arrayElements == 1))
               {
                  mul = 1;
               }

               // For example, a 32-bit original and a 16-bit target give 32-16 and 32-32, both at
               // least 0, so {1, 2}. A 16-bit original split to bit gives {8, 16}.
               while( (SignalType.BitLength(origSDT) * arrayElements - (count * mul * SignalType.BitLength(newSDT)))>=0)
               {
                  try{
                     res.Add(count * mul);
                     count++;
                  }
                  catch (Exception)/*InvalidCastException OverflowException*/
                  {
                      break;
                  }
               }
            }

            return res;
        }

        /// <summary>
        /// Produces count copies of newSDT, then fills whole leftover bytes as byte. For
        /// example, a dword split into one word gives {word, byte, byte}. Bits beyond the last
        /// whole byte are dropped.
        /// </summary>
        public List<SignalDataType> GetTransformedTypes(SignalDataType origSDT, int arrayElements, SignalDataType newSDT, long count)
        {
            List<SignalDataType> matchingTypes = null;
            List<SignalDataType> resultTypes = new List<SignalDataType>();

            // Arrays are checked against their total bits, and single values against the
            // precomputed map entry.
            if (arrayElements > 1)
            {
                //it is array, but new is parameter
                matchingTypes = GetMatchingSplitArraysTypes((uint )(SignalType.BitLength(origSDT)*arrayElements));
            }
            else
            {
                matchingTypes = new List<SignalDataType>(GetMatchingSplitTypes(origSDT));
            }

            
            // A target that is not allowed, or a count needing more bits than the original has,
            // returns an empty list.
            if (matchingTypes.Contains(newSDT))
            {
                var remainingBits = SignalType.BitLength(origSDT) * arrayElements - count * SignalType.BitLength(newSDT);
                if (remainingBits >= 0)
                {
                    for (long i = 0; i < count; i++)
                    {
                        resultTypes.Add(newSDT);
                    }

                    if (remainingBits > 0)
                    {
                        // For example, a 32-bit original split into three 8-bit parts leaves 8
                        // bits, which become one byte.
                        var bytes = remainingBits / 8;
                        for (long i = 0; i < bytes; i++)
                        {
                            resultTypes.Add(SignalDataType.@byte);
                        }
                    }
                }
            }
            return resultTypes;
        }

        /// <summary>
        /// Like GetTransformedTypes, but each entry pairs a type with an element count, and
        /// createAsArray chooses between count entries of (newSDT, 1) and a single (newSDT, count)
        /// entry.
        /// </summary>
        public List<KeyValuePair<SignalDataType, long>> GetTransformedTypesEx(SignalDataType origSDT, int arrayElements, SignalDataType newSDT, long count, bool createAsArray)
        {
            List<KeyValuePair<SignalDataType, long>> resultTypes = new List<KeyValuePair<SignalDataType, long>>();
            List<SignalDataType> matchingTypes = null;

            if (arrayElements > 1)
            {
                //it is array, but new is parameter
                matchingTypes = GetMatchingSplitArraysTypes((uint )(SignalType.BitLength(origSDT)*arrayElements));
            }
            else
            {
                matchingTypes = new List<SignalDataType>(GetMatchingSplitTypes(origSDT));
            }
            
            if (matchingTypes.Contains(newSDT))
            {
                var remainingBits = SignalType.BitLength(origSDT) * arrayElements - count * SignalType.BitLength(newSDT);
                if (remainingBits >= 0)
                {
                    // The leftover handling below is the same for both forms.
                    if (!createAsArray)
                    {
                       for (long i = 0; i < count; i++)
                       {
                          resultTypes.Add(new KeyValuePair<SignalDataType, long>(newSDT, 1));
                       }
                    }
                    else
                    {
                       resultTypes.Add(new KeyValuePair<SignalDataType, long>(newSDT, count));
                    }
                    if (remainingBits > 0)
                    {
                        var bytes = remainingBits/8;
                        long rest  = 0;
                        // A single value pads its leftover bits with whole bytes only, and a
                        // partial byte is dropped.
                        if (arrayElements == 1)
                        {
                            //this is simple primitive type.
                            for (int i = 0; i < bytes; i++)
                            {
                                resultTypes.Add(new KeyValuePair<SignalDataType, long>(SignalDataType.@byte, 1));
                            }
                        }
                        else
                        {
                           //handle special cases for the end of array
                           //bit[1] items arrays splitted can end with bytes
                           //smaller then origSDT
                           //for example real64[2] has 128 bits total
                           // split to 8 bytes first:{real64} and then {B,B,B,B,B,B,B,B}
                           // we must handle specially the rest of bytes.

                           rest = remainingBits % SignalType.BitLength(origSDT);
                           // The loop runs while i is below this fractional value, so a partial
                           // byte rounds up. For example a rest of 12 bits gives 1.5 and adds 2
                           // bytes.
                           float bytesForRemainingData = rest / (float)8;
                           for (int i = 0; i < bytesForRemainingData; i++)
                           {
                              resultTypes.Add(new KeyValuePair<SignalDataType, long>(SignalDataType.@byte, 1));
                           }

                           //if there are still left some bytes - try to add them as less dimensionaional array
                           long remainingBytes = (remainingBits - rest)/ SignalType.BitLength(origSDT);
                           if (remainingBytes > 0)
                           {
                              resultTypes.Add(new KeyValuePair<SignalDataType, long>(origSDT, remainingBytes));
                           }
                        }
                    }
                }
            }
            return resultTypes;
        }

        /// <summary>
        /// State is reset first, so XML that fails to parse leaves arrays off and all lists and the
        /// map empty, and every query then returns an empty list.
        /// </summary>
        public void Update(string xmlTransformRules)
        {
            transformToArraySupported = false;
            // The map is rebuilt with Add at the end, which would throw on keys left from an
            // earlier call.
            mapMatchingSplitTypes.Clear();
            listAllowedDataTypes.Clear();
            listAllowedArrayTypes.Clear();

            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops the document from fetching external entities or DTDs while
            // loading.
            xmlDoc.XmlResolver = null;

            try
            {
               xmlDoc.LoadXml(xmlTransformRules);
            }
            catch (XmlException)
            {
               return;
            }


            // get attribute of node SignalConfiguration
            XmlNode nodeAttribute = xmlDoc.SelectSingleNode("//@transformToArray");
            if (nodeAttribute != null)
            {
                // Only the exact value "yes" enables arrays. Any other value leaves them off.
                if (nodeAttribute.Value == "yes")
                {
                    transformToArraySupported = true;
                }
            }

            // get allowed signal data types
            XmlNodeList dtList = xmlDoc.SelectNodes("//AllowedPDITypes/Type");
            foreach (XmlNode typeNode in dtList)
            {
                // Matches by walking the enum range. This relies on the data types running
                // contiguously from bit to wstring.
                for (SignalDataType dt = SignalDataType.bit; dt <= SignalDataType.wstring; dt++)
                {
                    // Whitespace around the type name is ignored, so " bit " matches.
                    if (SignalType.AsString(dt) == typeNode.InnerText.Trim())
                    {
                        listAllowedDataTypes.Add(dt);
                    }
                }
            }


            // get allowed signal array types
            if (transformToArraySupported == true)
            {
                XmlNodeList arrayTypeList = xmlDoc.SelectNodes("//AllowedArrayTypes/Type");
                foreach (XmlNode typeNode in arrayTypeList)
                {
                    for (SignalDataType dt = SignalDataType.bit; dt <= SignalDataType.wstring; dt++)
                    {
                        // An array type is kept only if it is also an allowed data type.
                        if (SignalType.AsString(dt) == typeNode.InnerText.Trim() && listAllowedDataTypes.Contains(dt))
                        {
                            listAllowedArrayTypes.Add(dt);
                        }
                    }
                }
                // This tests the number of Type elements, not the number of matches, so listed
                // names that match nothing leave the list empty rather than falling back to bit
                // and byte.
                if(arrayTypeList.Count == 0)
                {
                   listAllowedArrayTypes.Add(SignalDataType.bit);
                   listAllowedArrayTypes.Add(SignalDataType.@byte);
                }
            }

            //go through all signal data types
             for (SignalDataType type = SignalDataType.bit; type <= SignalDataType.wstring; type++)
             {
                 // This must run after listAllowedDataTypes is filled. Each entry keeps the
                 // allowed types in their listed order.
                 List<SignalDataType> matchingTypes = listAllowedDataTypes.Where(dt => SignalType.BitLength(dt) <= SignalType.BitLength(type)).ToList();
                mapMatchingSplitTypes.Add(type, matchingTypes);
          } 
        }
    }
}
