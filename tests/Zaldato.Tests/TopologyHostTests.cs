/*
 * Checks the topology manager against the real core editor, and the conversion between the
 * profile's enums and the controller library's enums. The first test drives
 * TopologyEditorDataManager through create, find and remove calls by ID. The second checks that
 * every enum member reaches its partner both ways: ConvertEnum parses the name, then the value is
 * cast by number.
 */
using System;
using Xunit;
using Zaldato.TopologyEditor.Interface;
using Zaldato.TopologyEditor.Manager;
using Zaldato.TopologyEditor.PNIO.UI;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface;
using Controller = PNIOControllerInterfaceLib;

namespace Zaldato.Tests
{
    public class TopologyHostTests
    {
        /// <summary>
        /// The manager's data side with the real Core, which catalogues the test profile in Profiles/ (PNDevice,
        /// PNPort, PNConnection, no plugin): the wrapper mirrors the controller's topology through these calls.
        /// </summary>
        [Fact]
        public void DataManagerCreatesFindsAndRemovesElementsThroughTheProfile()
        {
            TopologyEditorDataManager manager = new TopologyEditorDataManager("PN", null);
            // The manager's factory is the core editor itself, so elements are created from the
            // profile catalogued for PN.
            Assert.Same(manager.TopologyEditor, manager.TopologyFactory);
            ITopologyDevice first = manager.CreateDevice("d1", false);
            // Passing true makes d2 the editor's LastDroppedDeviceID.
            manager.CreateDevice("d2", true);
            // The device created is the profile's own type.
            Assert.Equal("TopologyTestProfile.Device", first.GetType().FullName);
            Assert.Equal("d2", manager.TopologyEditor.LastDroppedDeviceID);
            Assert.Equal("p1", manager.CreatePort("p1", "d1").ID);
            manager.CreatePort("p2", "d2");
            // A cable is created from the device and port IDs of both ends, and keeps the port IDs
            // as its source and destination.
            ITopologyConnection cable = manager.CreateConnection("c1", "d1", "p1", "d2", "p2");
            Assert.Equal(new[] { "p1", "p2" }, new[] { cable.SourcePortID, cable.DestinationPortID });
            Assert.Same(first, manager.GetDeviceByID("d1"));
            // The port found by ID is the same object that the device's Ports list holds.
            Assert.Same(first.Ports[0], manager.GetPortByID("p1"));
            Assert.Same(cable, manager.GetConnectionByID("c1"));

            manager.RemoveConnectionByID("c1");
            Assert.Null(manager.GetConnectionByID("c1"));
            manager.CreateConnection("c2", "d1", "p1", "d2", "p2");
            // Removing p2 also removes c2, the cable on it. Removing d1 afterwards also removes
            // its port p1.
            manager.RemovePortByID("p2");
            Assert.Null(manager.GetPortByID("p2"));
            Assert.Null(manager.GetConnectionByID("c2"));
            manager.RemoveDeviceByID("d1");
            Assert.Null(manager.GetDeviceByID("d1"));
            Assert.Null(manager.GetPortByID("p1"));

            // no profile name, or one the catalogue has no elements for: nothing is created
            Assert.Null(new TopologyEditorDataManager(string.Empty, null).CreateDevice("d3", false));
            Assert.Null(new TopologyEditorDataManager("IO", null).CreateDevice("d3", false));
        }

        /// <summary>
        /// The wrapper converts an edited value to the controller by the profile member's name, then by number, and
        /// the controller's values to the profile by number: every member must land on its partner.
        /// </summary>
        [Fact]
        public void ProfileAndControllerEnumsConvertMemberForMember()
        {
            AssertPartners<EnumConnectionDelayLength, Controller.EnumConnectionDelayLength>("Undefined=eCableLengthUndefined",
                "SmallerThen25m=eCableLengthSmallerThen25m", "SmallerThen50m=eCableLengthSmallerThen50m",
                "SmallerThen100m=eCableLengthSmallerThen100m", "eCableLengthByTime=eCableLengthByTime");
            AssertPartners<EnumIrtSyncRoleTypes, Controller.EnumIrtSyncRoleTypes>("RtUnsync=eRT_Unsync", "IrtSyncMaster=eIrtSyncMaster",
                "IrtSyncSlave=eIrtSyncSlave", "IrtSyncMasterRedundant=eIrtSyncMasterRedundant",
                "IRT_SYNC_MASTER_OPTION=eIrtSyncMasterOption", "IRT_SYNC_SLAVE_OPTION=eIrtSyncSlaveOption");
            AssertPartners<EnumMrpRoleTypes, Controller.EnumMrpRoleTypes>("NotInRing=eMrpDisabled", "RingClient=eMrpClient",
                "RingManager=eMrpManager", "RingManagerAuto=eMrpManagerAuto");
            AssertPartners<EnumMediaTypes, Controller.EnumMediaTypes>("Cupper=eCupper", "FiberOptic=eFiberOptic");
        }

        static void AssertPartners<TProfile, TController>(params string[] partners)
        {
            // Each enum must have exactly as many members as there are pairs, so a member added on
            // either side fails the test until it is given a partner.
            Assert.Equal(partners.Length, Enum.GetValues(typeof(TProfile)).Length);
            Assert.Equal(partners.Length, Enum.GetValues(typeof(TController)).Length);
            foreach (string partner in partners)
            {
                string[] names = partner.Split('=');
                // The profile value converted by number must print the partner's name, so partners
                // must share the same underlying value.
                TProfile edited = TopoEditHelper.ConvertEnum<TProfile>(names[0]);
                Assert.Equal(names[1], Enum.ToObject(typeof(TController), edited).ToString());
                // The reverse direction goes from the controller's name back to the profile's
                // name, again by number.
                TController reported = TopoEditHelper.ConvertEnum<TController>(names[1]);
                Assert.Equal(names[0], Enum.ToObject(typeof(TProfile), reported).ToString());
            }
        }
    }
}
