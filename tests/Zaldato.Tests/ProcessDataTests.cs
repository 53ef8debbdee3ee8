/*
 * Round-trips process data XML through the model. A string is parsed by the Create methods, the
 * object tree is edited in place, written out with XML() and parsed again, so every assertion on
 * the second parse checks that an edit survived serialisation. The last test checks SignalType's
 * conversions of 64-bit values between text, objects and bytes.
 */
using System;
using System.Linq;
using Xunit;
using Zaldato.Model.ProcessData;
using Zaldato.XML.ProcessData;

namespace Zaldato.Tests
{
    public class ProcessDataTests
    {
        /// <summary>
        /// Default namespace written on the root element of each document the tests parse.
        /// </summary>
        const string Ns = "x-schema:ProcessDataSchema.xml";

        static string Fragment()
        {
            // The module's moduleAddress attribute is empty, yet the test below expects the parsed
            // module to report "0".
            return "<PDIFragment xmlns=\"" + Ns + "\"><Device systemTag=\"dev1\" displayName=\"Device 1\">"
                + "<Module systemTag=\"m1\" displayName=\"Module 1\" moduleAddress=\"\">"
                + "<Signal systemTag=\"s1\" displayName=\"In 1\" signalType=\"input\" dataType=\"byte\" arrayElements=\"\" />"
                + "</Module></Device></PDIFragment>";
        }

        [Fact]
        public void FragmentIsParsedChangedAndSerialisedAgain()
        {
            PDIFragment fragment = PDIFragment.CreatePDIFragment(Fragment());
            Module module = fragment.Device.Module.Single();
            Assert.Equal("0", module.moduleAddress);
            Assert.Equal(SignalDataType.@byte, module.Signal.Single().dataType);

            // Add appends after the parsed signal, so the reparsed order is the existing signal
            // first, then the added one.
            module.Add(new[] { new Signal { systemTag = "s2", displayName = "Out 1", signalType = SignalSignalType.output, dataType = SignalDataType.word } });
            // Renaming after Add checks that a change to an element that was already parsed also
            // reaches XML().
            module.Signal[0].displayName = "Renamed";

            PDIFragment again = PDIFragment.CreatePDIFragment(fragment.XML());
            Signal[] signals = again.Device.Module.Single().Signal;
            Assert.Equal(new[] { "Renamed", "Out 1" }, signals.Select(s => s.displayName));
            Assert.Equal(SignalDataType.word, signals[1].dataType);
        }

        [Fact]
        public void ProcessDataKeepsAddedAdapterAndPropertyValues()
        {
            string xml = "<ProcessData xmlns=\"" + Ns + "\"><Controller systemTag=\"c1\" displayName=\"Controller\">"
                + "<Channel systemTag=\"ch1\"><Device systemTag=\"dev1\" displayName=\"Device 1\" /></Channel></Controller></ProcessData>";
            ProcessData data = ProcessData.CreateProcessData(xml);
            Adapter added = null;
            // The handler keeps the single adapter carried by the event, so the assertion below
            // confirms that Add raised AdapterAdded.
            data.AdapterAdded += (s, e) => added = e.Adapters.Single();

            data.Add(new[] { new Adapter { systemTag = "a1", displayName = "Adapter" } });
            Device device = data.Controller.Single().Channel.Single().Device.Single();
            // The property values are a string with a non-ASCII letter, a uint and a bool.
            // Assert.Equal compares them as objects, so the reparse must give back each value with
            // its original type, not only equal text.
            device.Add(new[] { new Property { id = 6611, Value = "text ä" }, new Property { id = 1, Value = 42u }, new Property { id = 2, Value = true } });

            ProcessData again = ProcessData.CreateProcessData(data.XML());
            Assert.Equal("a1", added.systemTag);
            Assert.Equal("a1", again.Adapter.Single().systemTag);
            Property[] props = again.Controller.Single().Channel.Single().Device.Single().Property;
            Assert.Equal("text ä", props[0].Value);
            Assert.Equal(42u, props[1].Value);
            Assert.Equal(true, props[2].Value);
            // After one adapter is added, the reparsed data is expected to hold two entries in
            // CommunicationDevices.
            Assert.Equal(2, again.CommunicationDevices.Length);
        }

        [Fact]
        public void SignalTypeConvertsSixtyFourBitValues()
        {
            // The text "-2" in decimal mode must become a value whose bytes equal BitConverter's
            // eight bytes for the long -2.
            object signed = SignalType.ToObject(SignalDataType.signed64, "-2", SignalDisplayMode.dec);
            Assert.Equal(BitConverter.GetBytes(-2L), SignalType.GetBytes(signed));
            // The full 20-digit maximum shows that unsigned64 values are printed as unsigned in
            // decimal mode.
            Assert.Equal("18446744073709551615", SignalType.ToString(SignalDataType.unsigned64, ulong.MaxValue, SignalDisplayMode.dec));
        }
    }
}
