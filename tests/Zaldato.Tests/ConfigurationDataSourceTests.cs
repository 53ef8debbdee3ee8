/*
 * Tests ConfigurationDataSource against in-memory host objects. Create puts a master DTM holding
 * process data and a child DTM holding a PDI fragment into an FdtContainer, then initialises the
 * source on the master's tag. The tests read and write the working and persistent PDI by parameter
 * path, and merge the child's fragment into the export. They also check the byte-limit overflow
 * and failure paths, and round-trip through save and load. Helpers build XML by joining strings
 * and parse results back with ProcessData.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;
using OLE = Microsoft.VisualStudio.OLE.Interop;
using Zaldato.Model.ConfigurationDataSource;
using Zaldato.Model.PdiDataStorage.Constants;
using Zaldato.XML.ProcessData;

namespace Zaldato.Tests
{
    public class ConfigurationDataSourceTests
    {
        /// <summary>
        /// Default namespace of both the ProcessData root and the PDIFragment root built here.
        /// </summary>
        const string Ns = "x-schema:ProcessDataSchema.xml";
        const string MasterTag = "{C0000000-0000-4000-8000-000000000001}";
        /// <summary>
        /// The child tag is the Device systemTag in both the master's process data and the
        /// fragment, and also the child DTM's key in the container.
        /// </summary>
        const string ChildTag = "{D0000000-0000-4000-8000-0000000000AB}";

        /// <summary>
        /// An int property as XML. Its value is BitConverter's bytes of the int in Base64, e.g.
        /// Prop(6101, 16) carries the four bytes of 16.
        /// </summary>
        static string Prop(uint id, int value)
        {
            return "<Property id=\"" + id + "\" type=\"3\" value=\"" + Convert.ToBase64String(BitConverter.GetBytes(value)) + "\" />";
        }

        /// <summary>
        /// Master(false) leaves the channel without a device, as when the child has left the
        /// topology. Module m1 gets bit offset 16 through property 6101.
        /// </summary>
        static string Master(bool withChild)
        {
            string device = "<Device systemTag=\"" + ChildTag + "\"><Module systemTag=\"m1\">" + Prop(6100, 1) + Prop(6101, 16) + Prop(6102, 0) + "</Module></Device>";
            return "<ProcessData xmlns=\"" + Ns + "\"><Controller systemTag=\"" + MasterTag + "\"><Channel systemTag=\"ch1\">"
                + (withChild ? device : string.Empty) + "</Channel></Controller></ProcessData>";
        }

        // The child's fragment: one word input at start bit 8 of its module (pdi reference id 1).
        static string Fragment()
        {
            return "<PDIFragment xmlns=\"" + Ns + "\"><Device systemTag=\"" + ChildTag + "\"><Module systemTag=\"m1\">" + Prop(6100, 1)
                + "<Signal systemTag=\"s1\" displayName=\"Level\" signalType=\"input\" dataType=\"word\">" + Prop(6100, 7) + Prop(6103, 8)
                + "</Signal></Module></Device></PDIFragment>";
        }

        /// <summary>
        /// The child DTM answers the fragment path with Fragment(). Init is asserted to return
        /// S_OK, so every test using this starts from an initialised source.
        /// </summary>
        static ConfigurationDataSource Create(Host.FdtContainer container)
        {
            container.Dtms[MasterTag] = new Host.Dtm { ProcessData = Master(true) };
            Host.Dtm child = new Host.Dtm();
            child.SetParameters("/pdif:PDIFragment", Fragment());
            container.Dtms[ChildTag] = child;

            ConfigurationDataSource source = new ConfigurationDataSource();
            Assert.Equal(HRESULT.S_OK, source.Init(MasterTag, "channel", container));
            return source;
        }

        static Device Device(string pdi)
        {
            // Single() throws unless there is exactly one controller, channel and device, so each
            // call also checks the document's shape.
            return ProcessData.CreateProcessData(pdi).Controller.Single().Channel.Single().Device.Single();
        }

        // The edit the isochronous control makes: settings in device property 6611 and module property 6610.
        static string Isochronous(string pdi, string value)
        {
            ProcessData data = ProcessData.CreateProcessData(pdi);
            Device device = data.Controller.Single().Channel.Single().Device.Single();
            // Set replaces any existing entry, so applying an edit again changes the value instead
            // of adding a second 6611 or 6610.
            device.Property = Set(device.Property, 6611, value);
            device.Module.Single().Property = Set(device.Module.Single().Property, 6610, value);
            return data.XML();
        }

        static Property[] Set(Property[] properties, uint id, string value)
        {
            // Every property with the id is dropped and the new one is appended at the end,
            // leaving exactly one entry for that id.
            return properties.Where(p => p.id != id).Concat(new[] { new Property { id = id, Value = value } }).ToArray();
        }

        static object PropertyValue(Property[] properties, uint id)
        {
            Property property = properties.FirstOrDefault(p => p.id == id);
            // Null when the id is absent, which lets the tests tell an unset property from any
            // value.
            return null == property ? null : property.Value;
        }

        [Fact]
        public void InitRefusesEmptyArguments()
        {
            ConfigurationDataSource source = new ConfigurationDataSource();
            Host.FdtContainer container = new Host.FdtContainer();
            // Each empty argument is refused on its own. The last call shows the same source still
            // initialises after the refusals.
            Assert.Equal(HRESULT.E_INVALIDARG, source.Init("", "channel", container));
            Assert.Equal(HRESULT.E_INVALIDARG, source.Init(MasterTag, "", container));
            Assert.Equal(HRESULT.E_INVALIDARG, source.Init(MasterTag, "channel", null));
            Assert.Equal(HRESULT.S_OK, source.Init(MasterTag, "channel", container));
        }

        [Fact]
        public void WorkingAndPersistentPdiFollowCommitAndRevertAndKeepTheEditedProperties()
        {
            ConfigurationDataSource source = Create(new Host.FdtContainer());
            string working = source.GetParameters("/pdi:PDIWorking");
            // Master(true) gives the device no property 6611, so the fresh working PDI has none.
            Assert.Null(PropertyValue(Device(working).Property, 6611));

            Assert.True(source.SetParameters("/pdi:PDIWorking", Isochronous(working, "iso")));
            Device edited = Device(source.GetParameters("/pdi:PDIWorking"));
            Assert.Equal("iso", PropertyValue(edited.Property, 6611));
            Assert.Equal("iso", PropertyValue(edited.Module.Single().Property, 6610));
            // The persistent PDI stays as it was until Commit.
            Assert.Null(PropertyValue(Device(source.GetParameters("/pdi:PDI")).Property, 6611));

            source.Revert();
            // Revert makes the working PDI match the persistent one again.
            Assert.Null(PropertyValue(Device(source.GetParameters("/pdi:PDIWorking")).Property, 6611));

            // This edits the copy read before the first edit, which is equal to the working PDI
            // after the revert.
            source.SetParameters("/pdi:PDIWorking", Isochronous(working, "again"));
            source.Commit();
            Assert.Equal("again", PropertyValue(Device(source.GetParameters("/pdi:PDI")).Property, 6611));
            string exported = string.Empty;
            Assert.Equal(HRESULT.S_OK, source.ExportParameter(ref exported));
            Assert.Equal("again", PropertyValue(Device(exported).Module.Single().Property, 6610));
            // Text that is not XML is refused with false, on the persistent path too.
            Assert.False(source.SetParameters("/pdi:PDI", "no xml"));
        }

        [Fact]
        public void ChildFragmentIsMergedIntoTheExportWithRecalculatedOffsets()
        {
            Host.FdtContainer container = new Host.FdtContainer();
            ConfigurationDataSource source = Create(container);
            // The source is told that the child's parameters changed, after which the export holds
            // the child's signal from Fragment().
            source.OnChildParameterChanged(ChildTag);

            string exported = string.Empty;
            Assert.Equal(HRESULT.S_OK, source.ExportParameter(ref exported));
            Signal signal = Device(exported).Module.Single().Signal.Single();
            Assert.Equal("Level", signal.displayName);
            Assert.Equal("3", signal.signalAccessPath);     // (module bit offset 16 + start bit 8) / 8
            Assert.DoesNotContain(signal.Property, p => p.id == 6100);

            // Not filtered for the parameter path; and a second export is not blocked.
            Assert.Contains(Device(source.GetParameters("/pdi:PDI")).Module.Single().Signal.Single().Property, p => p.id == 6100);

            // The master DTM moves the module (input offset 16 -> 24 bits): the export follows it after a Commit.
            ((Host.Dtm)container.Dtms[MasterTag]).ProcessData = Master(true).Replace(Prop(6101, 16), Prop(6101, 24));
            source.Commit();
            Assert.Equal(HRESULT.S_OK, source.ExportParameter(ref exported));
            // The new offset traced: (24 + 8) / 8 = 4, one byte further than the earlier 3.
            Assert.Equal("4", Device(exported).Module.Single().Signal.Single().signalAccessPath);
        }

        [Fact]
        public void OverflowOfTheByteBoundaryIsReported()
        {
            ConfigurationDataSource source = Create(new Host.FdtContainer());
            source.OnChildParameterChanged(ChildTag);

            string exported = string.Empty;
            // The word takes bits 24..39 (module bit offset 16 + start bit 8): past 4 bytes, within 5.
            Assert.Equal(HRESULT.DISP_E_OVERFLOW, source.ExportParameter(ref exported, 4, 5760, 1));
            // The refused export leaves exported empty.
            Assert.Equal(string.Empty, exported);
            // Five bytes hold bits 0 to 39, so the word ending at bit 39 fits.
            Assert.Equal(HRESULT.S_OK, source.ExportParameter(ref exported, 5, 5760, 1));
        }

        // A DTM that exports no process data.
        class PlainDtm : Jigfdt.Fdt100.IDtm
        {
        }

        [Fact]
        public void ExportFailsWithoutTheMasterDtmAndDoesNotBlockTheNextExport()
        {
            Host.FdtContainer container = new Host.FdtContainer();
            ConfigurationDataSource source = new ConfigurationDataSource();
            source.Init(MasterTag, "channel", container);
            string exported = string.Empty;
            // With no DTM under the master tag, the export returns E_FAIL instead of throwing.
            Assert.Equal(HRESULT.E_FAIL, source.ExportParameter(ref exported));

            container.Dtms[MasterTag] = new PlainDtm();
            // A DTM that is not a Host.Dtm makes the export throw InvalidCastException, not return
            // an HRESULT.
            Assert.Throws<InvalidCastException>(() => source.ExportParameter(ref exported));
            container.Dtms[MasterTag] = new Host.Dtm { ProcessData = Master(true) };
            // After both failures the next export succeeds.
            Assert.Equal(HRESULT.S_OK, source.ExportParameter(ref exported));
        }

        // A storage whose streams can't be written, as on a full disk; its sub storages are itself.
        class FullStorage : OLE.IStorage
        {
            /// <summary>
            /// Every sub storage is this same object, so each nested CreateStream reaches the
            /// throwing member below.
            /// </summary>
            public void CreateStorage(string name, uint mode, uint reserved1, uint reserved2, out OLE.IStorage storage) { storage = this; }
            /// <summary>
            /// Every stream creation throws a COMException, whatever the name.
            /// </summary>
            public void CreateStream(string name, uint mode, uint reserved1, uint reserved2, out OLE.IStream stream) { throw new COMException(name, unchecked((int)0x80030070)); }
            public void OpenStream(string name, IntPtr reserved1, uint mode, uint reserved2, out OLE.IStream stream) { throw new NotImplementedException(); }
            public void OpenStorage(string name, OLE.IStorage priority, uint mode, IntPtr exclude, uint reserved, out OLE.IStorage storage) { throw new NotImplementedException(); }
            public void CopyTo(uint count, Guid[] exclude, IntPtr names, OLE.IStorage destination) { throw new NotImplementedException(); }
            public void MoveElementTo(string name, OLE.IStorage destination, string newName, uint flags) { throw new NotImplementedException(); }
            /// <summary>
            /// Commit succeeds, so stream creation is the only step of a save that fails.
            /// </summary>
            public void Commit(uint flags) { }
            public void Revert() { throw new NotImplementedException(); }
            public void EnumElements(uint reserved1, IntPtr reserved2, uint reserved3, out OLE.IEnumSTATSTG elements) { throw new NotImplementedException(); }
            public void DestroyElement(string name) { throw new NotImplementedException(); }
            public void RenameElement(string oldName, string newName) { throw new NotImplementedException(); }
            public void SetElementTimes(string name, OLE.FILETIME[] created, OLE.FILETIME[] accessed, OLE.FILETIME[] modified) { throw new NotImplementedException(); }
            public void SetClass(ref Guid clsid) { throw new NotImplementedException(); }
            public void SetStateBits(uint bits, uint mask) { throw new NotImplementedException(); }
            public void Stat(OLE.STATSTG[] stat, uint flags) { throw new NotImplementedException(); }
        }

        [Fact]
        public void SaveThenLoadGivesTheSameDataAndIsDirtyFollowsEdits()
        {
            Host.FdtContainer container = new Host.FdtContainer();
            ConfigurationDataSource saved = Create(container);
            saved.OnChildParameterChanged(ChildTag);
            saved.SetParameters("/pdi:PDI", Isochronous(saved.GetParameters("/pdi:PDI"), "iso"));
            Host.MemoryStorage storage = new Host.MemoryStorage();
            saved.Save(storage, 1);
            Assert.Throws<COMException>(() => saved.Save(new FullStorage(), 1));    // the container learns of a failed save

            // The loaded source gets the child's fragment from the storage alone.
            container.Dtms.Remove(ChildTag);
            ConfigurationDataSource loaded = new ConfigurationDataSource();
            loaded.Init(MasterTag, "channel", container);
            loaded.Load(storage);
            Assert.Equal(HRESULT.S_FALSE, loaded.IsDirty());     // IPersistStorage: S_OK is dirty, S_FALSE clean
            // The whole persistent PDI text equals the saved source's, including the isochronous
            // edit and the merged signal.
            Assert.Equal(saved.GetParameters("/pdi:PDI"), loaded.GetParameters("/pdi:PDI"));
            Assert.Equal("Level", Device(loaded.GetParameters("/pdi:PDI")).Module.Single().Signal.Single().displayName);

            loaded.SetParameters("/pdi:PDIWorking", Isochronous(loaded.GetParameters("/pdi:PDIWorking"), "edited"));
            Assert.Equal(HRESULT.S_OK, loaded.IsDirty());
            loaded.Commit();
            Assert.Equal(HRESULT.S_OK, loaded.IsDirty());       // committed, not yet saved
            loaded.Save(storage, 1);
            // Only Save makes the source clean again.
            Assert.Equal(HRESULT.S_FALSE, loaded.IsDirty());
        }

        [Fact]
        public void ChildMissingFromTheTopologyIsDroppedFromTheStorage()
        {
            Host.FdtContainer container = new Host.FdtContainer();
            ConfigurationDataSource source = Create(container);
            source.OnChildParameterChanged(ChildTag);
            Host.MemoryStorage storage = new Host.MemoryStorage();
            // The first save stores the child's fragment along with the PDI.
            source.Save(storage, 1);

            ((Host.Dtm)container.Dtms[MasterTag]).ProcessData = Master(false);
            // The second save runs while the master's process data no longer contains the child's
            // device.
            source.Save(storage, 1);

            ConfigurationDataSource loaded = new ConfigurationDataSource();
            loaded.Init(MasterTag, "channel", container);
            loaded.Load(storage);
            ((Host.Dtm)container.Dtms[MasterTag]).ProcessData = Master(true);
            // The master lists the child again, yet the loaded source has no signal, so the second
            // save dropped the child's stored fragment.
            Assert.Empty(Device(loaded.GetParameters("/pdi:PDI")).Module.Single().Signal);
        }
    }
}
