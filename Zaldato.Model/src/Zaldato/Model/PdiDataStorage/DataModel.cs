namespace Zaldato.Model.PdiDataStorage
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Zaldato.Model.ConfigurationDataSource;
    using Zaldato.Model.PdiDataStorage.Constants;
    using Zaldato.Model.PdiDataStorage.ProcessDataMethodExtension;
    using Zaldato.XML.ProcessData;

    /// <summary>
    /// The process data of the master device together with the signal fragments of its child devices
    /// (by system tag). The configuration data source keeps a persistent, a working and a topology copy.
    /// </summary>
    public class DataModel
    {
        private Dictionary<string, ChildDeviceProxy> childDtmProxies = new Dictionary<string, ChildDeviceProxy>();

        public DataModel()
        {
        }

        /// <summary>
        /// Deep copy: the process data is serialised and read again, the child proxies are copied.
        /// </summary>
        public DataModel(DataModel source)
        {
            if (null != source.ProcessDataInstance)
                this.ProcessDataInstance = ProcessData.CreateProcessData(source.ProcessDataInstance.XML());

            foreach (KeyValuePair<string, ChildDeviceProxy> child in source.ChildDtmProxies)
                this.childDtmProxies.Add(child.Key, new ChildDeviceProxy(child.Value));
        }

        /// <summary>
        /// Fragments of the child devices (ProcessData-rooted text) by the child's system tag.
        /// </summary>
        public Dictionary<string, ChildDeviceProxy> ChildDtmProxies
        {
            get { return this.childDtmProxies; }
            set { this.childDtmProxies = value; }
        }

        /// <summary>
        /// The process data; null until loaded.
        /// </summary>
        public ProcessData ProcessDataInstance { get; private set; }

        /// <summary>
        /// Reads the process data from its XML; returns E_FAIL and keeps the old data when the text can't be read.
        /// </summary>
        public int LoadProcessData(string xml)
        {
            try
            {
                this.ProcessDataInstance = ProcessData.CreateProcessData(xml);
                return HRESULT.S_OK;
            }
            catch (Exception)
            {
                return HRESULT.E_FAIL;
            }
        }

        /// <summary>
        /// Merges the edited data into a copy of the topology: the signals of the edited data first, then the
        /// fragments of the child devices; the properties of the devices and modules are taken from the edited
        /// data (e.g. the isochronous settings), since the rearrange chain merges signals only; the module bit offsets
        /// stay the topology's.
        /// </summary>
        public static DataModel MergeDataModel(DataModel topology, DataModel data)
        {
            DataModel merged = new DataModel(topology);
            ProcessData edited = new DataModel(data).ProcessDataInstance;
            merged.ProcessDataInstance.Rearrange(edited);

            foreach (KeyValuePair<string, ChildDeviceProxy> child in merged.ChildDtmProxies)
            {
                // The proxy holds the fragment with its root renamed to ProcessData: name it PDIFragment again.
                XDocument document = XDocument.Parse(child.Value.PdiFragment);
                document.Root.Name = document.Root.Name.Namespace + "PDIFragment";
                PDIFragment fragment = PDIFragment.CreatePDIFragment(document.ToString());

                if (null != fragment.Device)
                    foreach (Device device in Devices(merged.ProcessDataInstance).Where(d => d.systemTag == child.Key))
                        device.Rearrange(fragment.Device);

                if (null != fragment.Adapter)
                    foreach (Adapter adapter in merged.ProcessDataInstance.Adapter.Where(a => a.systemTag == child.Key))
                        adapter.Rearrange(fragment.Adapter);
            }

            foreach (Device device in Devices(merged.ProcessDataInstance))
            {
                Device editedDevice = Devices(edited).FirstOrDefault(d => d.systemTag == device.systemTag);
                if (null == editedDevice)
                    continue;

                device.Property = KeepProperties(device.Property, editedDevice.Property);
                KeepProperties(device.Module, editedDevice.Module);
            }

            return merged;
        }

        /// <summary>
        /// Recalculates the signal offsets of every device, drops the pdi reference ids when asked and writes the
        /// XML into parameter. Returns S_OK or the first other result of the recalculation (DISP_E_OVERFLOW when a
        /// byte boundary is passed, E_INVALIDARG for an empty array); parameter is then left as it is.
        /// </summary>
        public long Export(ref string parameter, bool filterOutReferenceIds, uint inputByteBoundary, uint outputByteBoundary, uint moduleByteAlignment)
        {
            foreach (Device device in Devices(this.ProcessDataInstance))
            {
                long result = device.RecalcOffsets(inputByteBoundary, outputByteBoundary, moduleByteAlignment);
                if (HRESULT.S_OK != result)
                    return result;
            }

            if (filterOutReferenceIds)
                foreach (Device device in Devices(this.ProcessDataInstance))
                    RemoveReferenceIds(device.Module);

            parameter = this.ProcessDataInstance.XML();
            return HRESULT.S_OK;
        }

        /// <summary>
        /// Equal when the process data has the same XML and the child fragments are the same.
        /// </summary>
        public override bool Equals(object obj)
        {
            DataModel other = obj as DataModel;
            if (null == other)
                return false;

            return Xml(this) == Xml(other)
                && this.ChildDtmProxies.Count == other.ChildDtmProxies.Count
                && this.ChildDtmProxies.All(child => other.ChildDtmProxies.ContainsKey(child.Key)
                    && other.ChildDtmProxies[child.Key].PdiFragment == child.Value.PdiFragment);
        }

        public override int GetHashCode()
        {
            return this.ChildDtmProxies.Count;
        }

        private static string Xml(DataModel model)
        {
            return null == model.ProcessDataInstance ? null : model.ProcessDataInstance.XML();
        }

        /// <summary>
        /// The devices in the channels of all controllers and adapters.
        /// </summary>
        private static IEnumerable<Device> Devices(ProcessData processData)
        {
            return processData.Controller.SelectMany(controller => controller.Channel)
                .Concat(processData.Adapter.SelectMany(adapter => adapter.Channel))
                .SelectMany(channel => channel.Device);
        }

        /// <summary>
        /// Properties present in both take the edited values; those only in the edited data are added.
        /// </summary>
        private static Property[] KeepProperties(Property[] properties, Property[] editedProperties)
        {
            foreach (Property property in properties.Intersect(editedProperties))
                property.Update(editedProperties.First(p => p.GetHashCode() == property.GetHashCode()));

            return properties.Union(editedProperties).ToArray();
        }

        /// <summary>
        /// Takes the properties of the edited modules and sub modules, matched by system tag, except the module bit
        /// offsets, which are the master DTM's.
        /// </summary>
        private static void KeepProperties(Module[] modules, Module[] editedModules)
        {
            foreach (Module module in modules.Intersect(editedModules))
            {
                Module editedModule = editedModules.First(m => m.GetHashCode() == module.GetHashCode());
                module.Property = KeepProperties(module.Property, editedModule.Property
                    .Where(p => p.id != (uint)PropertyId.moduleInBitOffset && p.id != (uint)PropertyId.moduleOutBitOffset).ToArray());
                KeepProperties(module.SubModule, editedModule.SubModule);
            }
        }

        private static void RemoveReferenceIds(Module[] modules)
        {
            foreach (Module module in modules)
            {
                module.Remove(module.Property.Where(p => p.id == (uint)PropertyId.pdiReferenceId).ToArray());
                foreach (Signal signal in module.Signal)
                    signal.Remove(signal.Property.Where(p => p.id == (uint)PropertyId.pdiReferenceId).ToArray());

                RemoveReferenceIds(module.SubModule);
            }
        }
    }
}
