/*
 * Builds a small process-data document in memory, attaches serialized isochronous device and
 * module properties to it, and checks the view-model tree that PDIViewModelCreator makes from it.
 * Document supplies the data, and Property and Module6610 serialize the payloads. Root creates the
 * tree through Call, because some of the creator's parameters are enum types. The tests then drive
 * the device, module and submodule view models and count the events they raise. They also check
 * what ActualizeProcessData writes back, and what a fresh parse of the saved XML text reads again.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using MethodInfo = System.Reflection.MethodInfo;
using ParameterInfo = System.Reflection.ParameterInfo;
using System.Xml;
using System.Xml.Serialization;
using Xunit;
using Zaldato.PNIOIsoModuleConfigControl.Enums;
using Zaldato.PNIOIsoModuleConfigControl.Properties;
using Zaldato.PNIOIsoModuleConfigControl.Serialization;
using Zaldato.PNIOIsoModuleConfigControl.Service;
using Zaldato.PNIOIsoModuleConfigControl.ViewModels;
using Zaldato.XML.ProcessData;

namespace Zaldato.Tests
{
    public class IsochronousConfigTests
    {
        /// <summary>
        /// Holds one empty qualified name so the serializer writes each payload without xmlns
        /// declarations; every stored Value is built with it, and Stored parses those strings back.
        /// </summary>
        static readonly XmlSerializerNamespaces NoNamespaces = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });

        /// <summary>
        /// Drive d1: module m1 with isochronous submodules s1 (on) and s2 (off) and a plain s3; module m2 carries
        /// the property itself. Device d2: module m3 with a required submodule s4 (on) and s5 (off).
        /// Times: input 1 (min 0.5, max 2, step 0.001), output 1 (min 0.5, max 2, step 0.125), automatic.
        /// </summary>
        static ProcessData Document(bool withDeviceProperty = true)
        {
            // Only the device and module tree is fixed in the XML; nested Module elements are
            // reached below through SubModule, and all property values are attached afterwards.
            string xml = "<ProcessData xmlns=\"x-schema:ProcessDataSchema.xml\"><Controller systemTag=\"c\"><Channel systemTag=\"ch\">"
                + "<Device systemTag=\"d1\" displayName=\"Drive\" stationAddress=\"1\"><Module systemTag=\"m1\"><Module systemTag=\"s1\" />"
                + "<Module systemTag=\"s2\" /><Module systemTag=\"s3\" /></Module><Module systemTag=\"m2\"><Module systemTag=\"m2s\" /></Module></Device>"
                + "<Device systemTag=\"d2\"><Module systemTag=\"m3\"><Module systemTag=\"s4\" /><Module systemTag=\"s5\" /></Module></Device>"
                + "</Channel></Controller></ProcessData>";
            ProcessData data = ProcessData.CreateProcessData(xml);
            Device[] devices = data.Controller[0].Channel[0].Device;
            // With withDeviceProperty false the loop runs over an empty array, so neither device
            // gets property 6611; the first test expects creating the tree to fail then.
            foreach (Device device in withDeviceProperty ? devices : new Device[0])
            {
                // Times are stored as whole-number strings a million times the shown value:
                // 1000000 reads as 1.0, 125000 as 0.125 and 1000 as 0.001.
                device.Add(new[] { Property(6611, new IsochronousDevice { Item = new IsochronousDeviceItem {
                    UserInputTime = "1000000", UserInputTimeMin = "500000", UserInputTimeMax = "2000000", UserInputTimeInterval = "1000",
                    UserOutputTime = "1000000", UserOutputTimeMin = "500000", UserOutputTimeMax = "2000000", UserOutputTimeInterval = "125000",
                    AutoCalc = "True" } }) });
            }
            // m3's first submodule, s4, is the only entry created as required; s3 gets no property
            // at all, while m2 gets one on itself as well as on its submodule m2s.
            Module m1 = devices[0].Module[0], m2 = devices[0].Module[1], m3 = devices[1].Module[0];
            m1.SubModule[0].Add(new[] { Module6610(true, false) });
            m1.SubModule[1].Add(new[] { Module6610(false, false) });
            m2.Add(new[] { Module6610(false, false) });
            m2.SubModule[0].Add(new[] { Module6610(true, false) });
            m3.SubModule[0].Add(new[] { Module6610(true, true) });
            m3.SubModule[1].Add(new[] { Module6610(false, false) });
            return data;
        }

        static Property Module6610(bool on, bool required)
        {
            // bool.ToString gives True or False, the same spelling the asserts read back from
            // IsochronousMode and AutoCalc.
            return Property(6610, new IsochronousModule { Item = new IsochronousModuleItem { IsochronousMode = on.ToString(), IsochronousModeRequired = required.ToString() } });
        }

        static Property Property<T>(uint id, T value)
        {
            // Value holds the serialized XML as a string; Stored casts it back to string before
            // deserializing.
            return new Property { id = id, Value = XMLSerializerService.Serialize(value, NoNamespaces) };
        }

        static T Stored<T>(Property[] properties, uint id)
        {
            // Single throws when the id is missing or occurs more than once, so a write-back that
            // duplicated a property would fail here.
            return XMLSerializerService.Deserialize<T>((string)properties.Single(p => p.id == id).Value);
        }

        /// <summary>
        /// Zaldato.PNIOIsoModuleConfigControl's DTMBaseLib enums are embedded interop types (TypeIdentifier) that other assemblies cannot
        /// name, so their numbers are passed by reflection: user level 3 = planning engineer, online state 4 =
        /// disconnected.
        /// </summary>
        static object Call(object target, MethodInfo method, params object[] args)
        {
            ParameterInfo[] parameters = method.GetParameters();
            // Each int argument is converted to the enum type of the parameter at the same
            // position and every other argument passes unchanged, so args must line up with the
            // method's parameters.
            return method.Invoke(target, args.Select((a, i) => a is int ? Enum.ToObject(parameters[i].ParameterType, a) : a).ToArray());
        }

        static PDIRootViewModel Root(ProcessData data, int userLevel = 3)
        {
            // The null target calls the static creator; Invoke wraps anything it throws in a
            // TargetInvocationException, whose InnerException is the creator's own exception.
            return (PDIRootViewModel)Call(null, typeof(PDIViewModelCreator).GetMethod("CreatePDIViewModel"), data, userLevel, 4);
        }

        [Fact]
        public void CreatorBuildsTheTreeOfIsochronousDevicesModulesAndSubmodules()
        {
            PDIDeviceViewModel[] devices = Root(Document()).Items.Cast<PDIDeviceViewModel>().ToArray();

            Assert.Equal(new[] { "d1", "d2" }, devices.Select(d => d.SystemTag));
            Assert.Equal("Drive <1>", devices[0].Type);
            // Only s1 and s2 appear under m1: s3 carries no isochronous property and is left out
            // of the tree.
            var m1 = (PDIModuleViewModel)devices[0].Items[0];
            Assert.Equal(new[] { "s1", "s2" }, m1.Items.Cast<PDIIsochronousSubModuleViewModel>().Select(s => s.SystemTag));
            // m2 carries the property itself, so it sits directly under the device as a submodule
            // view model, not as a module.
            var m2 = (PDIIsochronousSubModuleViewModel)devices[0].Items[1];
            Assert.Equal("m2", m2.SystemTag);
            // s1 on and s2 off leave m1 mixed, shown as null, and that mixture carries up to the
            // device.
            Assert.Null(m1.TriState);
            Assert.Null(devices[0].TriState);
            // Only d2 is required, because its s4 was created with IsochronousModeRequired true.
            Assert.False(devices[0].Required);
            Assert.True(devices[1].Required);
            Assert.Equal(1.0, devices[0].UserInputTime);
            Assert.Equal(0.125, devices[0].UserOutputTimeInterval);
            Assert.Equal(Calculation.Automatic, devices[0].SelectedCalculationItem);
            // Without property 6611 the creator fails; the reflection wrapper is peeled off to
            // check that the cause is an ArgumentException.
            Assert.IsType<ArgumentException>(Assert.ThrowsAny<Exception>(() => Root(Document(false))).InnerException);
        }

        [Fact]
        public void TimesOutsideTheLimitsOrOffTheStepAreErrorsAndValidTimesClearThem()
        {
            PDIRootViewModel root = Root(Document());
            var device = (PDIDeviceViewModel)root.Items.First();
            int rootErrorChanges = 0, errorsChanged = 0;
            root.ErrorChanged += (s, e) => rootErrorChanges++;
            ((INotifyDataErrorInfo)device).ErrorsChanged += (s, e) => errorsChanged++;
            device.SelectedCalculationItem = Calculation.Manuel;

            // 3 is above the maximum of 2, so the indexer reports the max message while the stored
            // string keeps 1000000: an invalid time is not written to the property.
            device.UserOutputTime = 3;
            Assert.Equal(string.Format(Resources.ErrorMessageInOutputMax, 2.0), ((IDataErrorInfo)device)["UserOutputTime"]);
            Assert.True(root.HasErrors);
            Assert.Equal("1000000", device.IsochronousProperty.Item.UserOutputTime);
            device.UserOutputTime = 0.1;
            // 0.1 is below the minimum of 0.5; the root's GetError joins the messages with line
            // breaks, and its last line is the min message.
            Assert.Equal(string.Format(Resources.ErrorMessageInOutputMin, 0.5), root.GetError.Split('\n').Last().Trim());
            device.UserOutputTime = 1.1;
            // 1.1 is inside the limits but not on the 0.125 step, so the step message appears; the
            // step is formatted with 25 decimals and trailing zeros cut, which gives 0.125.
            Assert.Contains(string.Format(Resources.ErrorMessageInOutputStepSize, 0.125.ToString("F25").TrimEnd('0')), ((INotifyDataErrorInfo)device).GetErrors("UserOutputTime").Cast<string>());

            // 1.25 is ten steps of 0.125, so every error clears and the value is stored as
            // 1250000.
            device.UserOutputTime = 1.25;
            Assert.False(root.HasErrors);
            Assert.Equal(string.Empty, ((IDataErrorInfo)device)["UserOutputTime"]);
            Assert.Equal("1250000", device.IsochronousProperty.Item.UserOutputTime);
            // Each of the four assignments changes the error state, so both the root and the
            // device report at least four times.
            Assert.True(rootErrorChanges >= 4);
            Assert.True(errorsChanged >= 4);

            // 1.001 is in range and on the 0.001 input step, so it is accepted and stored as
            // 1001000.
            device.UserInputTime = 1.001;
            Assert.False(device.HasErrors);
            Assert.Equal("1001000", device.IsochronousProperty.Item.UserInputTime);
        }

        [Fact]
        public void SwitchingBackToAutomaticRestoresTheReadTimes()
        {
            var device = (PDIDeviceViewModel)Root(Document()).Items.First();
            device.SelectedCalculationItem = Calculation.Manuel;
            device.UserInputTime = 1.5;
            device.UserOutputTime = 0.75;
            // A manual edit writes AutoCalc False into the bound property.
            Assert.Equal("False", device.IsochronousProperty.Item.AutoCalc);

            // Returning to automatic brings back the times read from the document, 1.0 each, and
            // writes them and AutoCalc True into the property again.
            device.SelectedCalculationItem = Calculation.Automatic;

            Assert.Equal(1.0, device.UserInputTime);
            Assert.Equal(1.0, device.UserOutputTime);
            Assert.Equal("True", device.IsochronousProperty.Item.AutoCalc);
            Assert.Equal("1000000", device.IsochronousProperty.Item.UserInputTime);
        }

        [Fact]
        public void TriStateFlowsDownAggregatesUpAndRequiredEntriesHold()
        {
            PDIRootViewModel root = Root(Document());
            PDIDeviceViewModel[] devices = root.Items.Cast<PDIDeviceViewModel>().ToArray();
            var s1 = (PDIIsochronousSubModuleViewModel)devices[0].Items[0].Items[0];
            int changes = 0;
            root.IsochronousChanged += (s, e) => changes++;

            // Setting the device pushes the value down to every module and submodule and into each
            // stored IsochronousMode string.
            devices[0].TriState = true;
            Assert.True(devices[0].Items.All(i => i.TriState == true) && devices[0].Items[0].Items.All(i => i.TriState == true));
            Assert.Equal("True", ((PDIIsochronousSubModuleViewModel)devices[0].Items[0].Items[1]).IsochronousModule.Item.IsochronousMode);
            // Turning one submodule off makes its module and the device mixed, both shown as null.
            s1.TriState = false;
            Assert.Null(devices[0].Items[0].TriState);
            Assert.Null(devices[0].TriState);
            Assert.Equal("False", s1.IsochronousModule.Item.IsochronousMode);
            Assert.True(changes >= 2);

            var s4 = (PDIIsochronousSubModuleViewModel)devices[1].Items[0].Items[0];
            // s4 is required, so setting d2 false leaves s4 on and the device reads mixed rather
            // than false; switching s4 off directly is ignored as well.
            devices[1].TriState = false;
            s4.TriState = false;
            Assert.True(s4.TriState);
            Assert.Null(devices[1].TriState);
            ((PDIIsochronousSubModuleViewModel)devices[1].Items[0].Items[1]).TriState = true;
            Assert.True(devices[1].TriState);
        }

        [Fact]
        public void ActualizeWritesTheEditsBackAndReportsOnlyRealChanges()
        {
            ProcessData data = Document();
            PDIRootViewModel root = Root(data);
            var device = (PDIDeviceViewModel)root.Items.First();
            // On an untouched tree Actualize returns false, because nothing differs from the
            // document.
            Assert.False(ActualizeProcessData.Actualize(data, root.Items));

            device.SelectedCalculationItem = Calculation.Manuel;
            device.UserInputTime = 1.5;
            // SetTriState is called on s1 here instead of the TriState setter; the saved document
            // below shows s1 stored as False.
            device.Items[0].Items[0].SetTriState(false);
            ((PDIIsochronousSubModuleViewModel)device.Items[1]).TriState = true;
            // The first write-back reports changes; a second one with no edits in between reports
            // none.
            Assert.True(ActualizeProcessData.Actualize(data, root.Items));
            Assert.False(ActualizeProcessData.Actualize(data, root.Items));

            // The document is turned into text and parsed again, so the checks read what a save
            // keeps and not the live objects.
            ProcessData saved = ProcessData.CreateProcessData(data.XML());
            Device drive = saved.Controller[0].Channel[0].Device[0];
            IsochronousDeviceItem item = Stored<IsochronousDevice>(drive.Property, 6611).Item;
            Assert.Equal("1500000", item.UserInputTime);
            Assert.Equal("False", item.AutoCalc);
            Assert.Equal("False", Stored<IsochronousModule>(drive.Module[0].SubModule[0].Property, 6610).Item.IsochronousMode);
            Assert.Equal("True", Stored<IsochronousModule>(drive.Module[1].Property, 6610).Item.IsochronousMode);
            // A new tree built from the saved document reads the manual time 1.5 back.
            Assert.Equal(1.5, ((PDIDeviceViewModel)Root(saved).Items.First()).UserInputTime);
        }

        [Fact]
        public void EditingNeedsOfflineAndMoreThanObserverLevel()
        {
            // Level 0 with the disconnected state 4 is not editable.
            PDIRootViewModel root = Root(Document(), 0);
            MethodInfo setUserLevel = typeof(PDIRootViewModel).GetMethod("SetUserLevel");
            Assert.False(root.IsEditable);
            // SetUserLevel takes a user level and an online state, both converted to enums by
            // Call; level 2 with state 4 allows editing, and level 3 with state 2 takes it away
            // again.
            Call(root, setUserLevel, 2, 4);
            Assert.True(root.IsEditable);
            Call(root, setUserLevel, 3, 2);
            Assert.False(root.IsEditable);
        }

        [Fact]
        public void CalculationChoicesAreShownInTheHostLanguage()
        {
            // The Calculation converter picks its display text from the culture passed in: German
            // for de-DE, English for the invariant culture.
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(Calculation));
            Assert.Equal("Manuell", converter.ConvertToString(null, new CultureInfo("de-DE"), Calculation.Manuel));
            Assert.Equal("Manual", converter.ConvertToString(null, CultureInfo.InvariantCulture, Calculation.Manuel));
        }
    }
}
