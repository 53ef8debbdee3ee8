/*
 * Extension methods on process-data signals. RecalcSignalOffset sizes a signal in bits and reports
 * an overflow HRESULT when its end passes the byte boundary of the input or output image. When the
 * signal carries a bit offset property, it also rewrites the signal's access path from the
 * module's bit offset plus that offset. Rearrange merges a regenerated signal into an existing one
 * with the same systemTag: it updates shared properties, appends new ones and copies descriptive
 * and layout fields, and flags let callers keep the name, OPC value and access path.
 */
using Zaldato.Model.PdiDataStorage.Constants;
using Zaldato.Model.ProcessData;
using Zaldato.XML.ProcessData;
using System.Linq;

namespace Zaldato.Model.PdiDataStorage.ProcessDataMethodExtension
{
    /// <summary>
    /// Signal extension methods
    /// </summary>
    public static class SignalMethodExtensions
    {

        public static long RecalcSignalOffset(this Signal origSignal, uint moduleInBitOffset, uint moduleOutBitOffset, uint inputByteBoundary, uint outputByteBoundary)
        {
            //if the input byte exceed the input byte boundary OR
            //if the output byte exceed the output byte boundary return DISP_E_OVERFLOW
            long hResult = HRESULT.S_OK;
            // Defaults to one element so scalars and arrays share one size formula; an explicitly
            // specified zero count is rejected with E_INVALIDARG before the signal is touched.
            uint arrayElements = 1;
            if (origSignal.arrayElementsSpecified)
            {
                if (0 < origSignal.arrayElements)
                {
                    arrayElements = origSignal.arrayElements;
                }
                else
                {
                    return HRESULT.E_INVALIDARG;
                }
            }
            uint deltaInSize = 0;
            uint deltaOutSize = 0;
            int startOffset = 0;
            // With a bit offset property, the size is measured from the module start including
            // that offset and the access path is rewritten; without it, only the bare size counts
            // and signalAccessPath is left as it was.
            if (SimpleStorage.GetPropertyValue(origSignal.Property, (uint)PropertyId.signalBitOffset, out startOffset))
            {
                uint accessPathByte = 0;
                uint accessPathBit = 0;
                if (origSignal.signalType == Zaldato.XML.ProcessData.SignalSignalType.input)
                {
                    // Example: startOffset 3 and a type whose BitLength is 16, with 2 elements,
                    // give deltaInSize 3 + 32 = 35 bits.
                    deltaInSize = (uint)startOffset + Zaldato.Model.ProcessData.SignalType.BitLength(origSignal.dataType) * arrayElements;
                    uint address = (uint)((int)moduleInBitOffset + startOffset);
                    // Example: module offset 20 plus signal offset 3 gives address 23, so byte 2
                    // and bit 7; the subtraction is the remainder of address divided by 8.
                    accessPathByte = address / 8;
                    accessPathBit = address - ((address/8)*8);
                }
                else
                {
                    deltaOutSize = (uint)startOffset + Zaldato.Model.ProcessData.SignalType.BitLength(origSignal.dataType) * arrayElements;
                    uint address = (uint)((int)moduleOutBitOffset + startOffset);
                    accessPathByte = address / 8;
                    accessPathBit = address - ((address / 8) * 8);
                }
                // Only one-bit types get a byte.bit path such as "2.7"; wider types are addressed
                // by byte alone, so their bit position is not written.
                if (1 == Zaldato.Model.ProcessData.SignalType.BitLength(origSignal.dataType))
                {
                    origSignal.signalAccessPath = accessPathByte.ToString() + "." + accessPathBit.ToString();
                }
                else
                {
                    origSignal.signalAccessPath = accessPathByte.ToString();
                }
            }
            else
            {
                if (origSignal.signalType == Zaldato.XML.ProcessData.SignalSignalType.input)
                {
                    deltaInSize = Zaldato.Model.ProcessData.SignalType.BitLength(origSignal.dataType) * arrayElements;
                }
                else
                {
                    deltaOutSize = Zaldato.Model.ProcessData.SignalType.BitLength(origSignal.dataType) * arrayElements;
                }
            }

            //check if this signal exceeds the byte boundary of input data block or the byte boundary of the output data block
            if(((moduleInBitOffset + deltaInSize) / 8) > inputByteBoundary)
                return HRESULT.DISP_E_OVERFLOW;
            // Mirrors the input check above: the end bit is divided by 8, so an input module
            // offset of 60 plus 35 bits gives byte 11. The direction the signal does not use has a
            // delta of zero, so its check tests the module offset alone.
            if(((moduleOutBitOffset + deltaOutSize) / 8) > outputByteBoundary)
                return HRESULT.DISP_E_OVERFLOW;
            // Returns S_OK (0). Because the checks run after the access path is written, an
            // overflow return still leaves the new path on the signal.
            return hResult;
        }

        /// <summary>
        /// <para>Rearrange the signals and add/remove the properties.</para>
        /// <para>normalized signal</para>
        /// </summary>
        /// <param name="newSignal"></param>
        public static void Rearrange(this Signal origSignal, Signal newSignal, bool overwriteName = true, bool overwriteOpc = true, bool overwriteAccessPath = true)
        {
            // Signals whose systemTag differs are left unchanged, since the tag is what identifies
            // them as the same signal.
            if (origSignal.systemTag == newSignal.systemTag)
            {
                // fix existing properties first.
                foreach (Zaldato.XML.ProcessData.Property prop in origSignal.Property.Intersect(newSignal.Property))
                {
                    // Intersect matches by property equality, while the First lookup matches by
                    // hash code, so each shared property is updated from the new property that
                    // hashes like it.
                    prop.Update(newSignal.Property.First(m => m.GetHashCode() == prop.GetHashCode()));
                }
                // Except yields the properties of newSignal that origSignal lacks, without
                // duplicates; the deferred query reads origSignal.Property, so ToArray below
                // materializes it before Add changes that collection.
                var propertySet = newSignal.Property.Except(origSignal.Property);

                // now add newly generated properties.
                origSignal.Add(propertySet.ToArray());

                // Each flag defaults to true; passing false keeps origSignal's current value for
                // that field.
                if (overwriteName)
                {
                    origSignal.displayName = newSignal.displayName;
                }
                if(overwriteAccessPath)
                {
                    origSignal.signalAccessPath = newSignal.signalAccessPath;
                }
                if (overwriteOpc)
                {
                    origSignal.opc = newSignal.opc;
                }
                //don't change systemTag !
                origSignal.signalType = newSignal.signalType;
                // The type and layout fields are always taken from newSignal, so a later
                // RecalcSignalOffset sizes the signal by the new data type and element count.
                origSignal.dataType = newSignal.dataType;
                origSignal.arrayElements = newSignal.arrayElements;
                origSignal.displayMode = newSignal.displayMode;
                origSignal.blockNumber = newSignal.blockNumber;
            }
        }
    }
}
