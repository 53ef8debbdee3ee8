/*
 * Merges a newly loaded process-data tree into an existing one in place, and recalculates signal
 * offsets. The Rearrange methods walk down from ProcessData through controllers or adapters,
 * channels, devices and modules to signals. At each level they pair every original child with its
 * new counterpart and copy the new values onto the original objects, so the original object graph
 * is kept. Most levels pair children by systemTag and the types' equality and hash codes, while
 * modules under a device and their signals are paired by the value of their pdiReferenceId
 * property. RecalcOffsets and RecalcOffset walk devices and modules recursively and stop at the
 * first result that is not S_OK.
 */
namespace Zaldato.Model.PdiDataStorage.ProcessDataMethodExtension
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Zaldato.XML.ProcessData;
    using Zaldato.Model.PdiDataStorage.Constants;
    using System.Diagnostics;
    using Zaldato.Model.PdiDataStorage.Comparer;

      public static class SignalAcyclicMethodExtension
    {
       
        /// <summary>
        /// Updates the original acyclic signal from the new one without replacing the object:
        /// shared properties are updated, new properties are appended and the scalar attributes are
        /// overwritten.
        /// </summary>
        public static void Rearrange( this SignalAcyclic origSignalAcyclic,SignalAcyclic newSignalAcyclic)
        {
            // When the systemTags differ the two are not the same signal, and the original is left
            // untouched.
            if (origSignalAcyclic.systemTag == newSignalAcyclic.systemTag )
            {
                // Intersect yields the original Property objects that have an equal element in the
                // new list, so it is the originals that receive the update.
                foreach (Property property in origSignalAcyclic.Property.Intersect<Property>(newSignalAcyclic.Property))
                {
                    // Intersect already matched an element with this hash code, so First finds a
                    // partner; if several new properties share the hash code, the first in list
                    // order is used.
                    property.Update(newSignalAcyclic.Property.First<Property>(m => (m.GetHashCode() == property.GetHashCode())));
                }

                //Add newer properties
                origSignalAcyclic.Add(newSignalAcyclic.Property.Except(origSignalAcyclic.Property).ToArray());

                // systemTag is not copied because the guard above already requires it to be equal.
                origSignalAcyclic.displayName = newSignalAcyclic.displayName;
                origSignalAcyclic.signalTypeAcyclic = newSignalAcyclic.signalTypeAcyclic;
                origSignalAcyclic.signalAccessPath = newSignalAcyclic.signalAccessPath;
                origSignalAcyclic.dataType = newSignalAcyclic.dataType;
                origSignalAcyclic.arrayElements = newSignalAcyclic.arrayElements;
                origSignalAcyclic.displayMode = newSignalAcyclic.displayMode;
                origSignalAcyclic.blockNumber = newSignalAcyclic.blockNumber;
                origSignalAcyclic.opc = newSignalAcyclic.opc;
           
            }
        }

      
    }


    public static class ModuleMethodExtensions
    {
        /// <summary>
        /// Linear search returning the first module whose pdiReferenceId value equals value, or
        /// null for an empty list or no match.
        /// </summary>
        public static Module GetModuleByValuePdiReferenceId(Module[] moduleList, string value)
        {
            foreach (Module m in moduleList)
            {

                if (GetValuePdiReferenceId(m) == value)
                    return m;

            }

            return null;
        }

        public static string GetValuePdiReferenceId(Module module)
        {
            // Stays empty when the module has no pdiReferenceId property, so such modules compare
            // equal to an empty value in GetModuleByValuePdiReferenceId.
            string strRetVal = string.Empty;

            IEnumerable<Property> result = from eachProperty in module.Property
                                           where eachProperty.id == (uint)PropertyId.pdiReferenceId
                                           select eachProperty;
            // With several pdiReferenceId properties, only the first one's value is returned.
            if (0 < result.Count())
                strRetVal = result.ElementAt(0).value;

            return strRetVal;

        }

        /// <summary>
        /// Recursive merge keyed on systemTag and equality: matching submodules, signals and
        /// acyclic signals are updated in place, and new signals and acyclic signals are appended.
        /// </summary>
        public static void Rearrange(this Module origModule,  Module newModule)
        {
            if (origModule.systemTag == newModule.systemTag)
            {
                // Recurses into each submodule that also exists in the new module, pairing it by
                // hash code.
                foreach (Module subModule in origModule.SubModule.Intersect<Module>(newModule.SubModule))
                    Rearrange(subModule, newModule.SubModule.First<Module>(m => (m.GetHashCode() == subModule.GetHashCode())));

                foreach (Signal signal in origModule.Signal.Intersect<Signal>(newModule.Signal))
                {
                    signal.Rearrange(newModule.Signal.First<Signal>(m => (m.GetHashCode() == signal.GetHashCode())),true, true, true);
                }

                //Add newer signals
                origModule.Add(newModule.Signal.Except(origModule.Signal).ToArray());

                foreach (SignalAcyclic signalAcyclic in origModule.SignalAcyclic.Intersect<SignalAcyclic>(newModule.SignalAcyclic))
                {
                    signalAcyclic.Rearrange(newModule.SignalAcyclic.First<SignalAcyclic>(s => (s.GetHashCode() == signalAcyclic.GetHashCode()) ));
                }

                //Add newer signals
                origModule.Add(newModule.SignalAcyclic.Except(origModule.SignalAcyclic).ToArray());
            }
        }

        /// <summary>
        /// Comparer has to be done be the systemTag attribut and the pdiReferenceId property
        /// user can change the display name and should be consistent with the referenceId inside the fragment xml.
        /// because the data get loaded with hash comparer the returned modules are the same objects as in origModuleList
        /// </summary>
        /// <param name="origModule"></param>
        /// <param name="newModule"></param>
        public static void RearrangeModule(this Module origModule, Module newModule)
        {
            //first to the sub modules
            origModule.SubModule.RearrangeModules(newModule.SubModule);
            //Arrange signals 
            origModule.RearrangeSignals(newModule); 
            // Only acyclic signals present in both modules are merged here; unlike Rearrange, new
            // acyclic signals are not appended.
            foreach (SignalAcyclic signalAcyclic in origModule.SignalAcyclic.Intersect<SignalAcyclic>(newModule.SignalAcyclic))
                signalAcyclic.Rearrange(newModule.SignalAcyclic.First<SignalAcyclic>(s => (s.GetHashCode() == signalAcyclic.GetHashCode())));
        }

        /// <summary>
        /// Pairs each original module with the fragment module that has the same pdiReferenceId
        /// value, so a changed display name does not break the match.
        /// </summary>
        public static void RearrangeModules(this Module[] origModuleList, Module[] fragmentModuleList)
        {
            foreach (Module origModule in origModuleList)
            {
                // get origModule.Property[pdiID] value
                string pdiId = GetValuePdiReferenceId(origModule);

                //get module from fragment 
                Module newModule = GetModuleByValuePdiReferenceId(fragmentModuleList, pdiId);

                // Original modules with no counterpart in the fragment are left unchanged, and
                // fragment modules that match no original are not added here.
                if (newModule != null)
                    origModule.RearrangeModule(newModule);

            }
        }

        /// <summary>
        /// Rearenge the signals in the orignModule. After re-arange the modules looks as the newModule
        /// because the data get loaded with hash comparer the returned signals are the same objects as in orignModule
        /// </summary>
        /// <param name="origModule"></param>
        /// <param name="newModule"></param>
        public static void RearrangeSignals(this Module origModule, Module newModule)
        {
            // Removing before adding means that after these two calls the signal set matches
            // newModule under SignalComparer, while surviving signals are still the original
            // objects.
            origModule.RemoveUnusedSignals(newModule.Signal);
            origModule.AddNewSignals(newModule.Signal);

            // Updates each signal from the fragment signal with the same pdiReferenceId value.
            foreach (Signal signalOrig in origModule.Signal)
            {

                IEnumerable<Property> orgModulePropertyPdiReferenceId = from eachProperty in signalOrig.Property
                                                                        where eachProperty.id == (uint)PropertyId.pdiReferenceId
                                                                        select eachProperty;
                // Signals without a pdiReferenceId are skipped and keep their current values.
                if (orgModulePropertyPdiReferenceId.Count() == 0)
                { 
                    Trace.WriteLine("Property pdi refernce id not found, loading an old project");
                    continue;
                }

                // Every fragment signal is checked, so if several share the same pdiReferenceId
                // the original signal is updated once for each of them.
                foreach (Signal fragmentSignal in newModule.Signal)
                {
                    IEnumerable<Property> newModelPropertyPdiReferenceId = from eachProperty in fragmentSignal.Property
                                                                           where eachProperty.id == (uint)PropertyId.pdiReferenceId
                                                                           select eachProperty;
                    if (newModelPropertyPdiReferenceId.Count() == 0)
                    {
                        // A fragment signal without a pdiReferenceId triggers an assertion failure
                        // and is then skipped.
                        Trace.Assert(false, "newModelPropertyPdiReferenceId.Count() = 0");
                        continue;
                    }


                    //if pdiRefId is the same ...
                    if (newModelPropertyPdiReferenceId.ElementAt(0).value == orgModulePropertyPdiReferenceId.ElementAt(0).value)
                    {
                        // The tag is saved so the swap below lasts only for the Rearrange call and
                        // the signal keeps its own systemTag afterwards.
                        string origSystemTag = signalOrig.systemTag;

                        //override systemTag for rearan gen. Then no new object is made
                        signalOrig.systemTag = fragmentSignal.systemTag;

                        //override new information
                        signalOrig.Rearrange(fragmentSignal, true, false, false);

                        signalOrig.systemTag = origSystemTag;



                    }

                }
            }
            
            // Sorts signals by their access path read as a number and truncated to int; for
            // example "3.7" sorts as 3, just ahead of "4". The query runs inside ToArray, so if
            // any path fails to convert the exception is caught, Signal is not reassigned and the
            // previous order stays.
            try
            {
                var orderedSignals = from signal in origModule.Signal
                        orderby (int)Convert.ToDouble(signal.signalAccessPath)
                        select signal;
               
                origModule.Signal = orderedSignals.ToArray();
            }
            catch (Exception)
            {
               
            }
          

           
        }

        /// <summary>
        /// adds new signla to origModule if not exist
        /// </summary>
        /// <param name="origModule"></param>
        /// <param name="newSignals"></param>
        private static void AddNewSignals(this Module origModule, Signal[] newSignals)
        {
            // Except keeps the fragment signals that SignalComparer finds no match for in the
            // module, without duplicates among them, and these are appended at the end of the
            // array.
            IEnumerable<Signal> signalToAdd = newSignals.Except(origModule.Signal, new SignalComparer());

            if (signalToAdd.Count() != 0)
            {
                List<Signal> existingSignals = origModule.Signal.ToList();

                foreach (Signal signalNew in signalToAdd)
                {
                    existingSignals.Add(signalNew);
                }

                origModule.Signal = existingSignals.ToArray();
            }
        }

        /// <summary>
        /// if not used in new Signal remove it from orgModul
        /// </summary>
        /// <param name="origModule"></param>
        /// <param name="newSignals"></param>
        private static void RemoveUnusedSignals(this Module origModule, Signal[] newSignals)
        {
            // Module signals that SignalComparer matches to no new signal are removed, and the
            // order of the rest is kept.
            IEnumerable<Signal> signalToRemove = origModule.Signal.Except(newSignals, new SignalComparer());

            if (signalToRemove.Count() != 0)
            {
                List<Signal> existingSignals = origModule.Signal.ToList();

                foreach (Signal unusedSignal in signalToRemove)
                {
                    existingSignals.Remove(unusedSignal);
                }

                origModule.Signal = existingSignals.ToArray();
            }

        }

        /// <summary>
        /// Passes this module's input and output bit offsets, read from its properties, to each of
        /// its signals, then recurses into submodules. The first result that is not S_OK is
        /// returned at once, and signals and submodules after it are not processed.
        /// </summary>
        public static long RecalcOffset(this Module origModule, uint inputByteBoundary, uint outputByteBoundary, uint moduleByteAlignment)
        {
            int offsetInputArea = 0;
            SimpleStorage.GetPropertyValue(origModule.Property, (uint)PropertyId.moduleInBitOffset, out offsetInputArea);

            int offsetOutputArea = 0;
            SimpleStorage.GetPropertyValue(origModule.Property, (uint)PropertyId.moduleOutBitOffset, out offsetOutputArea);

            // With no signals and no submodules the method returns S_OK.
            long hr = HRESULT.S_OK;
            foreach (Signal signal in origModule.Signal)
            {
                hr = signal.RecalcSignalOffset((uint)offsetInputArea, (uint)offsetOutputArea, inputByteBoundary, outputByteBoundary);
                if (HRESULT.S_OK != hr)
                    return hr;
            }

            // Submodules get the same boundaries and alignment; each one reads its own bit
            // offsets.
            foreach (Module module in origModule.SubModule)
            {
                hr = module.RecalcOffset(inputByteBoundary, outputByteBoundary, moduleByteAlignment);
                if (HRESULT.S_OK != hr)
                    return hr;
            }


            return hr;
        }
    }

    public static class DeviceMethodExtensions
    {
        /// <summary>
        /// Recalculates each module in order and returns the first result that is not S_OK, or S_OK
        /// if all succeed or the device has no modules.
        /// </summary>
        public static long RecalcOffsets(this Device origDevice, uint inputByteBoundary, uint outputByteBoundary, uint moduleByteAlignment)
        {
            long hr = HRESULT.S_OK;
            foreach (Module module in origDevice.Module)
            {
                hr = module.RecalcOffset(inputByteBoundary, outputByteBoundary, moduleByteAlignment);
                if (HRESULT.S_OK != hr)
                    return hr;

            }
            return hr;

        }

        


        /// <summary>
        /// Device-level merge pairs modules by pdiReferenceId through RearrangeModules, not by
        /// systemTag.
        /// </summary>
        public static void Rearrange(this Device origDevice, Device newDevice)
        {
            origDevice.Module.RearrangeModules(newDevice.Module);
        }
    }

    public static class ChannelMethodExtensions
    {
        public static void Rearrange(this Channel origChannel,Channel newChannel)
        {
            // Only devices present in both channels are merged; devices in only one of them are
            // left as they are.
            if (origChannel.systemTag == newChannel.systemTag)
                foreach (Device device in origChannel.Device.Intersect<Device>(newChannel.Device))
                    device.Rearrange(newChannel.Device.First<Device>(m => (m.GetHashCode() == device.GetHashCode())));
        }

    }

    public static class AdapterMethodExtensions
    {
        public static void Rearrange(this Adapter origAdapter,Adapter adapter)
        {
            // Same pairing as the controller path, applied to the adapter's channels.
            if (origAdapter.systemTag == adapter.systemTag)
            {
                foreach (Channel channel in origAdapter.Channel.Intersect<Channel>(adapter.Channel))
                        channel.Rearrange(adapter.Channel.First<Channel>(m => (m.GetHashCode() == channel.GetHashCode())));
            }
        }
    }

    public static class ControllerMethodExtensions
    {
        public static void Rearrange(this Controller origController,Controller newController)
        {
            if (origController.systemTag == newController.systemTag)
                foreach (Channel channel in origController.Channel.Intersect<Channel>(newController.Channel))
                    channel.Rearrange(newController.Channel.First<Channel>(m => (m.GetHashCode() == channel.GetHashCode())));
        }

    }

    public static class ProcessDataMethodExtensions
    {
        public static void Rearrange(this ProcessData origProcessData, ProcessData newDataObject)
        {
            // Skips the merge when both arguments are the same object, since merging a tree into
            // itself would change nothing.
            if (newDataObject != origProcessData)//because sonst new loading reference geht verloren
            {
                foreach (Controller controller in origProcessData.Controller.Intersect<Controller>(newDataObject.Controller))
                    controller.Rearrange(newDataObject.Controller.First<Controller>(m => (m.GetHashCode() == controller.GetHashCode())));

                foreach (Adapter adapter in origProcessData.Adapter.Intersect<Adapter>(newDataObject.Adapter))
                    adapter.Rearrange(newDataObject.Adapter.First<Adapter>(a => (a.GetHashCode() == adapter.GetHashCode())));

                // Version is copied only after all controllers and adapters have been merged.
                origProcessData.Version = newDataObject.Version;
            }

        }


    }
}
