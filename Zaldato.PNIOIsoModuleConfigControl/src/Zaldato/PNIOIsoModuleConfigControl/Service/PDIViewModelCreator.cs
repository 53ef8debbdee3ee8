using System;
using System.Collections.Generic;
using System.Linq;
using Zaldato.PNIOIsoModuleConfigControl.Interfaces;
using Zaldato.PNIOIsoModuleConfigControl.Serialization;
using Zaldato.PNIOIsoModuleConfigControl.ViewModels;
using Zaldato.XML.ProcessData;

namespace Zaldato.PNIOIsoModuleConfigControl.Service
{
    /// <summary>
    /// A <see cref="PDIViewModelCreator"/> can be used to parse a <see cref="ProcessData"/> object into <see cref="ViewModelBase"/>.
    /// </summary>
    class PDIViewModelCreator
    {
        /// <summary>
        /// The device PDI property id for isochronous devices that is used in the GSDML-Extension.
        /// </summary>
        private static readonly UInt32 IsochronousDevicePropertyID = 0x19D3;

        /// <summary>
        /// The module PDI property id for isochronous modules that is used in the GSDML-Extension.
        /// </summary>
        private static readonly UInt32 IsochronousModulPropertyID = 0x19D2;

        /// <summary>
        /// Parses the was XML serialized <see cref="ProcessData"/> object into a <see cref="PDIRootViewModel"/>.
        /// </summary>
        /// <param name="processData">The process data of the DTM to parse.</param>
        /// <param name="userLevel">The user level mode as <see cref="DTMBaseLib.userLevel"/>.</param>
        /// <param name="onlineState">The online state as <see cref="DTMBaseLib.E_ONLINE_STATUS"/>.</param>
        public static PDIRootViewModel CreatePDIViewModel(ProcessData processData, DTMBaseLib.userLevel userLevel, DTMBaseLib.E_ONLINE_STATUS onlineState)
        {
            // Fail early, because the queries below would otherwise throw only later, when they
            // are enumerated.
            if (processData == null)
            {
                throw new ArgumentNullException("processData");
            }

            // prepare a list with all devices that contain at least one isochronous submodule
            var deviceList = from controller in processData.Controller
                             from channel in controller.Channel
                             from device in channel.Device
                             from module in device.Module
                             from subModule in module.SubModule
                             from property in subModule.Property
                             where property.id == IsochronousModulPropertyID
                             select device;

            // remove all duplicated devices on the list
            var uniqueDeviceList = from x in deviceList
                                   group x by x.systemTag into y
                                   select y.First();

            // parse all devices on the list to DeviceViewModels
            var deviceViewModelList = CreateDeviceViewModelList(uniqueDeviceList);

            // Devices are deduplicated by systemTag, keeping the first one found. GroupBy keeps
            // the order in which keys first appear, so the tree follows the stored order of
            // controllers, channels and devices. If a device has several marked submodules, the
            // query yields it once per marking property, and grouping collapses those repeats.
            return new PDIRootViewModel(deviceViewModelList, userLevel, onlineState);
        }

        /// <summary>
        /// Parses the was XML serialized <see cref="Device"/> (and all submodules) object into an ViewModel.
        /// </summary>
        /// <param name="device">The device object to parse.</param>
        private static ITriState CreateDeviceViewModel(Device device)
        {
            //get list with all modules that contain isochronous submodules
            var moduleList = from module in device.Module
                             from subModule in module.SubModule
                             from property in subModule.Property
                             where property.id == IsochronousModulPropertyID
                             select module;


            // remove all duplicated modules on the list
            var uniqueModuleList = from x in moduleList
                                   group x by x.systemTag into y
                                   select y.First();
            
            // parse all modules to ViewModels
            var moduleViewModelList = CreateModuleList(uniqueModuleList);

            // try to parse serialized class with isochronous values of the device
            var propertyScdMode = GetIsochronousProperty<IsochronousDevice>(device.Property, IsochronousDevicePropertyID);
            // A device is picked because one of its submodules carries the module property, but it
            // must also carry the device property. If it doesn't, this throws, and nothing in this
            // class catches it, so one such device aborts the whole tree.
            if (propertyScdMode == null)
            {
                throw new ArgumentException(string.Format("The provided device has no property id {0} so it is not a isochronous device.", IsochronousDevicePropertyID));
            }

            // return ViewModel for device
            return new PDIDeviceViewModel(device, moduleViewModelList, propertyScdMode);
        }

        /// <summary>
        /// Parses the was XML serialized <see cref="Device"/> object with his submodule list into a <see cref="PDIDeviceViewModel"/> enumeration.
        /// </summary>
        /// <param name="deviceList">The device enumeration to parse.</param>
        private static IEnumerable<ITriState> CreateDeviceViewModelList(IEnumerable<Device> deviceList)
        {
            // Results are copied into a List so the view model tree is built once, not again on
            // every enumeration by the root view model.
            var deviceViewModelList = new List<ITriState>();
            // The LINQ queries above are deferred, so the process data is only traversed here, and
            // any exception from CreateDeviceViewModel surfaces during this loop.
            foreach (var device in deviceList)
            {
                var deviceViewModel = CreateDeviceViewModel(device);
                if (deviceViewModel != null)
                {
                    deviceViewModelList.Add(deviceViewModel);
                }
            }
            return deviceViewModelList;
        }

        /// <summary>
        /// Parses the enumeration "was XML serialized <see cref="Module"/>" into a <see cref="PDIModuleViewModel"/> enumeration.
        /// </summary>
        private static IEnumerable<ITriState> CreateModuleList(IEnumerable<Module> moduleList)
        {
            // Copying into a List keeps the module view models as stable instances instead of
            // rebuilding them from the deferred query each time.
            var moduleViewModelList = new List<ITriState>();
            foreach (var module in moduleList)
            {
                var moduleViewModel = CreateModuleViewModel(module);
                if (moduleViewModel != null)
                {
                    moduleViewModelList.Add(moduleViewModel);
                }
            }
            return moduleViewModelList;
        }

        /// <summary>
        /// Parses the was XML serialized <see cref="Module"/> into the corresponding <see cref="PDIModuleViewModel"/>.
        /// </summary>
        /// <param name="module">The module to parse.</param>
        private static ITriState CreateModuleViewModel(Module module)
        {
            // get isochronous module parameters
            var propertyIsochronousMode = GetIsochronousProperty<IsochronousModule>(module.Property, IsochronousModulPropertyID);

            // A property on the module itself takes precedence. The module becomes a single
            // isochronous entry, and its submodules are not examined.
            if (propertyIsochronousMode != null)
            {
                // no submodule, so create ISO submodule viewmodel and return it
                return new PDIIsochronousSubModuleViewModel(module, propertyIsochronousMode);
            }

            // Submodules are handed to CreateModuleList, which is the recursion step. Each
            // submodule is handled like a module, and the recursion stops at an entry that has the
            // property itself or has no marked children.
            var subModuleList = from subModule in module.SubModule
                                from property in subModule.Property
                                where property.id == IsochronousModulPropertyID
                                select subModule;

            // remove all duplicated submodules on the list
            var uniqueSubModuleList = from x in subModuleList
                                      group x by x.systemTag into y
                                      select y.First();

            // parse all submodules recursive....
            var moduleViewModel = CreateModuleList(uniqueSubModuleList);

            // return normal module
            return new PDIModuleViewModel(module, moduleViewModel);
        }

        /// <summary>
        /// Loads an isochronous property as object.
        /// </summary>
        /// <typeparam name="T">The object type that will be used to deserialize.</typeparam>
        /// <param name="propertyList">The property enumeration to search.</param>
        /// <param name="propertyID">The property to search.</param>
        private static T GetIsochronousProperty<T>(IEnumerable<Property> propertyList, UInt32 propertyID)
        {
            // Only the first property with the id is used; any further ones are ignored.
            var property = propertyList.Where(propertyItem => propertyItem.id == propertyID).FirstOrDefault();

            // A missing property yields default(T), which is null for the class types used here.
            // Callers treat that as "not isochronous at this level". The property value is
            // expected to hold the XML text of T.
            return property == null ? default(T) : XMLSerializerService.Deserialize<T>((string)property.Value);
        }
    }
}
