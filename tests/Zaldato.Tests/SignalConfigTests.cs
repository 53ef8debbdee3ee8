/*
 * Checks TransformRules, which decides the data types a signal can be changed to, split into or
 * grouped as. The rules come either from the default rules text or from an edited copy of it
 * passed to Update. Names joins each result with spaces, so the expected order is part of every
 * assertion. ArrayRules turns array transforming on and swaps the default AllowedArrayTypes
 * section for the one given. The static helpers that parse and build access paths and signal names
 * are tested without any rules.
 */
using System.Collections.Generic;
using Xunit;
using Zaldato.SignalConfigurationsControl;
using Zaldato.XML.ProcessData;

namespace Zaldato.Tests
{
    /// <summary>
    /// The transform rules that the signal configuration's edit, split and merge commands ask (jobs S2, S3).
    /// The rows and the model hold WPF collection views and cannot load under Mono.
    /// </summary>
    public class SignalConfigTests
    {
        /// <summary>
        /// Joins the items' ToString texts, so enum members appear by name and pairs appear as
        /// "[word, 1]".
        /// </summary>
        static string Names<T>(IEnumerable<T> items)
        {
            return string.Join(" ", items);
        }

        static TransformRules ArrayRules(string arrayTypes)
        {
            TransformRules rules = new TransformRules();
            // Both search strings must match the default text exactly, including its CRLF breaks
            // and indentation. If they don't, Replace changes nothing and the array tests see the
            // default rules. An empty arrayTypes removes the section.
            rules.Update(TransformRules.DefaultTransformRules.Replace("transformToArray = 'no'", "transformToArray = 'yes'")
                .Replace("<AllowedArrayTypes>\r\n    <Type> bit </Type>\r\n    <Type> byte </Type>\r\n  </AllowedArrayTypes>", arrayTypes));
            return rules;
        }

        [Fact]
        public void DefaultRulesOfferChangeSplitAndGroupTargetsButNoArrays()
        {
            TransformRules rules = new TransformRules();

            Assert.Equal("dword signed32 unsigned32 real32", Names(rules.GetMatchingNativeTypes(SignalDataType.dword)));
            Assert.Equal("bit byte signed8 unsigned8", Names(rules.GetMatchingSplitTypes(SignalDataType.unsigned8)));
            // For dword only the number of split targets is checked, not their names.
            Assert.Equal(13, rules.GetMatchingSplitTypes(SignalDataType.dword).Count);
            Assert.Equal("bit byte signed8 unsigned8 word signed16 unsigned16", Names(rules.GetMatchingSplitArraysTypes(16)));
            Assert.Equal("word signed16 unsigned16", Names(rules.GetMatchingGroupTypes(16)));
            // No group type is 12 bits wide, so a width that matches no whole type gives an empty
            // list.
            Assert.Empty(rules.GetMatchingGroupTypes(12));
            Assert.False(rules.IsTransformToArraySupported());
            Assert.Empty(rules.GetMatchingArrayTypes(16));
        }

        [Fact]
        public void SplitCountsAndTransformedTypesFillTheSignal()
        {
            TransformRules rules = new TransformRules();

            // One dword splits into 8, 16, 24 or 32 bits, but only into exactly 4 bytes.
            Assert.Equal("8 16 24 32", Names(rules.GetPossibleSplitCounts(SignalDataType.dword, 1, SignalDataType.bit)));
            Assert.Equal("4", Names(rules.GetPossibleSplitCounts(SignalDataType.dword, 1, SignalDataType.@byte)));
            // Two words split into words give the counts 1 and 2. A single bit splits only into
            // itself.
            Assert.Equal("1 2", Names(rules.GetPossibleSplitCounts(SignalDataType.word, 2, SignalDataType.word)));
            Assert.Equal("1", Names(rules.GetPossibleSplitCounts(SignalDataType.bit, 1, SignalDataType.bit)));

            // A dword turned into one word leaves 16 bits, which are filled here by two bytes.
            Assert.Equal("word byte byte", Names(rules.GetTransformedTypes(SignalDataType.dword, 1, SignalDataType.word, 1)));
            // Both cases are empty because the target needs more bits than the source holds: two
            // words out of one word, or a dword out of a word.
            Assert.Empty(rules.GetTransformedTypes(SignalDataType.word, 1, SignalDataType.word, 2));
            Assert.Empty(rules.GetTransformedTypes(SignalDataType.word, 1, SignalDataType.dword, 1));

            // The Ex form returns pairs of type and element count.
            Assert.Equal("[word, 1] [byte, 1] [byte, 1]", Names(rules.GetTransformedTypesEx(SignalDataType.dword, 1, SignalDataType.word, 1, false)));
            // Eight bits out of a word leave 16 - 8 = 8 bits, which become one byte.
            Assert.Equal("[bit, 8] [byte, 1]", Names(rules.GetTransformedTypesEx(SignalDataType.word, 1, SignalDataType.bit, 8, true)));
            // the rest of an array that whole elements fill stays an array of the source type
            Assert.Equal("[byte, 1] [byte, 1] [word, 1]", Names(rules.GetTransformedTypesEx(SignalDataType.word, 2, SignalDataType.@byte, 2, false)));
            // bytes left over that fill no whole element give no array part of zero elements
            Assert.Equal("[byte, 1] [byte, 1] [byte, 1] [byte, 1]", Names(rules.GetTransformedTypesEx(SignalDataType.word, 2, SignalDataType.@byte, 3, false)));
            // the bits of a bit array left over after whole bytes stay a bit array
            Assert.Equal("[bit, 8] [bit, 4]", Names(rules.GetTransformedTypesEx(SignalDataType.bit, 12, SignalDataType.bit, 8, true)));
        }

        [Fact]
        public void AccessPathsAreParsedWithTheBitCarryAndWrittenBack()
        {
            int byteOffset, bitOffset;
            // The bit part carries into the byte: 3.10 means byte 3 plus 10 bits, and 10 = 8 + 2,
            // so the result is byte 4, bit 2.
            Assert.True(TransformRules.GetBitSignalOffsets("3.10", out byteOffset, out bitOffset));
            Assert.Equal("4.2", TransformRules.CreateBitSignalAccessPath(byteOffset, bitOffset));
            // A path with no dot is a byte offset with bit 0.
            Assert.True(TransformRules.GetBitSignalOffsets("7", out byteOffset, out bitOffset));
            Assert.Equal("7.0", TransformRules.CreateBitSignalAccessPath(byteOffset, bitOffset));
            // An empty path fails, and so does a path with no byte part before the dot.
            Assert.False(TransformRules.GetBitSignalOffsets("", out byteOffset, out bitOffset));
            Assert.False(TransformRules.GetBitSignalOffsets(".5", out byteOffset, out bitOffset));

            Assert.Equal(12, TransformRules.GetSignalByteOffset("12"));
            // A plain byte number parses; a path with a bit part gives 0.
            Assert.Equal(0, TransformRules.GetSignalByteOffset("4.3"));
            Assert.Equal("In_Byte_2_Bit_5", TransformRules.CreateSignalName("In", SignalDataType.bit, 2, 5));
            // Only a bit signal gets the _Bit_ part. For other types the bit offset is ignored.
            Assert.Equal("In_Byte_2", TransformRules.CreateSignalName("In", SignalDataType.word, 2, 5));
        }

        [Fact]
        public void RulesWithArraySupportOfferArrayElementTypes()
        {
            // Array support is on, and byte, word and string are listed as array types.
            TransformRules rules = ArrayRules("<AllowedArrayTypes><Type> byte </Type><Type> word </Type><Type> string </Type></AllowedArrayTypes>");

            Assert.True(rules.IsTransformToArraySupported());
            // string is no allowed PDI type in the default rules, so it is no array element type either
            Assert.Equal("byte word", Names(rules.GetMatchingArrayTypes(32)));
            // At 16 bits word drops out, so a width that is only one element of a type does not
            // count as an array of that type.
            Assert.Equal("byte", Names(rules.GetMatchingArrayTypes(16)));
            // With arrays on, byte is offered as a group type after the native 16-bit types.
            Assert.Equal("word signed16 unsigned16 byte", Names(rules.GetMatchingGroupTypes(16)));
            // With arrays on, splitting one word into bytes offers the counts 1 and 2.
            Assert.Equal("1 2", Names(rules.GetPossibleSplitCounts(SignalDataType.word, 1, SignalDataType.@byte)));

            // without an AllowedArrayTypes section bit and byte arrays are allowed
            TransformRules fallback = ArrayRules(string.Empty);
            Assert.Equal("bit byte", Names(fallback.GetMatchingArrayTypes(16)));
            Assert.Equal("bit", Names(fallback.GetMatchingArrayTypes(12)));
            // A 12-bit width admits a bit array but still no group type.
            Assert.Empty(fallback.GetMatchingGroupTypes(12));
        }

        [Fact]
        public void EachUpdateReplacesTheRulesAndMalformedRulesOfferNothing()
        {
            TransformRules rules = ArrayRules(string.Empty);
            // Update replaces all the rules, so loading the defaults again turns array support
            // back off.
            rules.Update(TransformRules.DefaultTransformRules);
            Assert.False(rules.IsTransformToArraySupported());
            Assert.Empty(rules.GetMatchingArrayTypes(16));

            rules = ArrayRules(string.Empty);
            // Unclosed XML does not keep the earlier rules. It leaves none, so every query returns
            // false or empty.
            rules.Update("<SignalConfiguration");
            Assert.False(rules.IsTransformToArraySupported());
            Assert.Empty(rules.GetMatchingNativeTypes(SignalDataType.dword));
            Assert.Empty(rules.GetMatchingSplitTypes(SignalDataType.dword));
            Assert.Empty(rules.GetTransformedTypesEx(SignalDataType.dword, 1, SignalDataType.word, 1, false));
        }
    }
}
