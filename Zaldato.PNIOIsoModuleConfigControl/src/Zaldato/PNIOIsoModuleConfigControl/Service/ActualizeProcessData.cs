using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Zaldato.PNIOIsoModuleConfigControl.Serialization;
using Zaldato.PNIOIsoModuleConfigControl.ViewModels;
using Zaldato.PNIOIsoModuleConfigControl.Interfaces;
using Zaldato.XML.ProcessData;

namespace Zaldato.PNIOIsoModuleConfigControl.Service
{
    /// <summary>
    /// Walks the process data tree from devices down to submodules and writes back the edited
    /// isochronous settings; state is held in static fields, so calls must not overlap.
    /// </summary>
    public static class ActualizeProcessData
    {
        #region Private members

        /// <summary>
        /// ID that indicates where the xml element with isochronous data (describes isochronous devices) is stored 
        /// </summary>
        private static readonly uint IsochronousDevicePropertyID = 6611;

        /// <summary>
        /// ID that indicates where the xml element with isochronous data (describes isochronous modules) is stored 
        /// </summary>
        private static readonly uint IsochronousModulPropertyID = 6610;

        /// <summary>
        /// Value indicates if the changes are been made in the process data container
        /// </summary>
        private static bool isChangeMade = false;

        /// <summary>
        /// A single empty namespace entry keeps the serializer from emitting the default xsi and
        /// xsd declarations, so the text stays comparable with what is stored.
        /// </summary>
        private static XmlSerializerNamespaces nameSpace = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });

        #endregion Private members

        #region Public methods

        /// <summary>
        /// Returns true only if at least one stored property was replaced during this call;
        /// devices, modules and submodules without a matching view model are left untouched.
        /// </summary>
        public static bool Actualize(Zaldato.XML.ProcessData.ProcessData processData, IEnumerable<Object> pdiViewModelList)
        {
            // Reset first because the flag is static and would otherwise carry a true result over
            // from an earlier call.
            isChangeMade = false;

            // Flattens every device of every channel of every controller into one sequence.
            IEnumerable<Device> deviceList = from controller in processData.Controller
                                             let channels = controller.Channel
                                             from channel in channels
                                             let devices = channel.Device
                                             from device in devices
                                             select device;
            // Device view model items
            IEnumerable<PDIDeviceViewModel> deviceViewModelItems = from viewModel in pdiViewModelList
                                                                   where viewModel is PDIDeviceViewModel
                                                                   select viewModel as PDIDeviceViewModel;
            // Pairs each device with the view model that has the same system tag
            IEnumerable<Tuple<Device, PDIDeviceViewModel>> distinctDeviceList = from device in deviceList
                                                                                join deviceViewModel in deviceViewModelItems on device.systemTag equals deviceViewModel.SystemTag
                                                                                select new Tuple<Device, PDIDeviceViewModel>(device, deviceViewModel);
            // Searches and update for the difference beetween the device view model and xml data
            ActualizeProcessDataDevice(distinctDeviceList);

            // The queries run lazily, so all writes have already happened inside the nested loops
            // before this value is read.
            return isChangeMade;
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// An inner join on system tag drops unmatched items on both sides; if two devices or view
        /// models share a tag, each pairing is processed, and the last write wins.
        /// </summary>
        private static void ActualizeProcessDataDevice(IEnumerable<Tuple<Device, PDIDeviceViewModel>> distinctDeviceList)
        {
            foreach (var device in distinctDeviceList)
            {
                // Only the first property with this id is considered; a device without it still
                // has its modules processed.
                Property property = device.Item1.Property.Where(propertyItem => propertyItem.id == IsochronousDevicePropertyID).FirstOrDefault();
                if (property != null)
                {
                    // Serialize returns an empty string on failure, so a failed serialization
                    // differs from the stored text and overwrites it with empty.
                    string serializedObject = XMLSerializerService.Serialize<IsochronousDevice>(device.Item2.IsochronousProperty, nameSpace);
                    // Plain string comparison, so formatting differences such as indentation or
                    // namespace declarations count as changes.
                    if (property.Value.ToString() != serializedObject)
                    {
                        isChangeMade = true;
                        // Update the XML schema with the new isochronous data 
                        property.Value = serializedObject;
                    }
                }

                // Modules view model items
                IEnumerable<PDIModuleViewModel> moduleViewModelItems = from viewModel in device.Item2.Items
                                                                       where viewModel is PDIModuleViewModel
                                                                       select viewModel as PDIModuleViewModel;
                // Pairs each module with the view model that has the same system tag
                IEnumerable<Tuple<Module, PDIModuleViewModel>> distinctModuleList = from module in device.Item1.Module
                                                                                    join moduleViewModel in moduleViewModelItems on module.systemTag equals moduleViewModel.SystemTag
                                                                                    select new Tuple<Module, PDIModuleViewModel>(module, moduleViewModel);
                // Searches and update for the difference beetween the module view model and xml data
                ActualizeProcessDataModule(distinctModuleList);

                // A module that carries the isochronous property itself is shown as one isochronous
                // entry, so it is written back like a submodule
                ActualizeProcessDataSubModule(from module in device.Item1.Module
                                              join subModuleViewModel in device.Item2.Items.OfType<PDIIsochronousSubModuleViewModel>() on module.systemTag equals subModuleViewModel.SystemTag
                                              select new Tuple<Module, PDIIsochronousSubModuleViewModel>(module, subModuleViewModel));
            }
        }

        /// <summary>
        /// Compares the module view model and xml data for the difference
        /// </summary>
        private static void ActualizeProcessDataModule(IEnumerable<Tuple<Module, PDIModuleViewModel>> distinctModuleList)
        {
            // Modules themselves carry no isochronous property here; only their submodules are
            // compared.
            foreach (var module in distinctModuleList)
            {
                // SubModule view model items
                IEnumerable<PDIIsochronousSubModuleViewModel> subModuleViewModelItems = from viewModel in module.Item2.Items
                                                                                        where viewModel is PDIIsochronousSubModuleViewModel
                                                                                        select viewModel as PDIIsochronousSubModuleViewModel;
                // Pairs each submodule with the view model that has the same system tag
                IEnumerable<Tuple<Module, PDIIsochronousSubModuleViewModel>> distinctSubModuleList = from subModule in module.Item1.SubModule
                                                                                                     join subModuleViewModel in subModuleViewModelItems on subModule.systemTag equals subModuleViewModel.SystemTag
                                                                                                     select new Tuple<Module, PDIIsochronousSubModuleViewModel>(subModule, subModuleViewModel);
                // Searches and update for the difference beetween the submodule view model and xml data
                ActualizeProcessDataSubModule(distinctSubModuleList);
            }
        }

        /// <summary>
        /// Compares the submodule view model and xml data for the difference
        /// </summary>
        private static void ActualizeProcessDataSubModule(IEnumerable<Tuple<Module, PDIIsochronousSubModuleViewModel>> distinctSubModuleList)
        {
            foreach (var subModule in distinctSubModuleList)
            {
                // Submodules are typed as Module and use the module property id, not the device
                // one.
                Property property = subModule.Item1.Property.Where(propertyItem => propertyItem.id == IsochronousModulPropertyID).FirstOrDefault();
                if (property != null)
                {
                    string serializedObject = XMLSerializerService.Serialize<IsochronousModule>(subModule.Item2.IsochronousModule, nameSpace);
                    // ToString throws if the stored value is null.
                    if (property.Value.ToString() != serializedObject)
                    {
                        isChangeMade = true;
                        // Update the XML schema with the new isochronous data 
                        property.Value = serializedObject;
                    }
                }
            }
        }

        #endregion Private methods
    }
}
