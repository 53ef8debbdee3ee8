using System;
using Host;
using Zaldato.TopologyEditor.PNIO.UI;
using PNIOControllerInterfaceLib;

namespace FdtFrame
{
    /// <summary>
    /// Plays the frame for the topology editor (009): the DTM hands out the PNIO controller, which holds a small
    /// topology (the controller and two devices, two ports each, one cable) and can create devices of one type.
    /// </summary>
    static class Topology
    {
        const ushort IrtRoles = (ushort)(EnumIrtSyncRoleTypes.eRT_Unsync | EnumIrtSyncRoleTypes.eIrtSyncMaster | EnumIrtSyncRoleTypes.eIrtSyncSlave);
        const ushort MrpRoles = (ushort)(EnumMrpRoleTypes.eMrpDisabled | EnumMrpRoleTypes.eMrpClient | EnumMrpRoleTypes.eMrpManager);

        internal static int Run(string[] args)
        {
            PnioController controller = new PnioController();
            PnioController.Device plc = controller.Add(Device("PLC", "pnio-controller", "plc", "192.168.0.1", EnumIrtSyncRoleTypes.eIrtSyncMaster, EnumMrpRoleTypes.eMrpManager));
            PnioController.Device first = controller.Add(Device("Remote IO", "pnio-device", "io-1", "192.168.0.2", EnumIrtSyncRoleTypes.eIrtSyncSlave, EnumMrpRoleTypes.eMrpClient));
            controller.Add(Device("Remote IO", "pnio-device", "io-2", "192.168.0.3", EnumIrtSyncRoleTypes.eRT_Unsync, EnumMrpRoleTypes.eMrpDisabled));
            controller.Connect(plc, plc.Ports[0], first, first.Ports[0]);
            controller.Catalog["Host.PnioDevice.1"] = Device("Remote IO", "pnio-device", "io", string.Empty, EnumIrtSyncRoleTypes.eRT_Unsync, EnumMrpRoleTypes.eMrpDisabled);

            Dtm dtm = new Dtm();
            dtm.CommonData[PnioController.InterfaceId] = controller;

            TopoEditControl control = new TopoEditControl();
            // The control implements 002's DTMBaseLib.IDTMBaseActiveX, compiled into its own assembly (TypeIdentifier),
            // which the compiler cannot match here, so it is converted through object.
            Fdt100Lib.IDtmActiveXControl activeX = (Fdt100Lib.IDtmActiveXControl)(object)control;
            if (!activeX.Init("1", "topology", dtm))
            {
                Console.Error.WriteLine("The control found no PNIO controller.");
            }
            return Program.Show(control, () =>
            {
                try
                {
                    return activeX.PrepareToRelease();
                }
                catch (ArgumentException)
                {
                    // the control releases the DTM as a COM object, which the managed stand-in is not
                    return false;
                }
            });
        }

        static PnioController.Device Device(string name, string type, string nameOfStation, string ipAddress,
            EnumIrtSyncRoleTypes irtRole, EnumMrpRoleTypes mrpRole)
        {
            PnioController.Device device = new PnioController.Device
            {
                Name = name, Type = type, Description = type, NameOfStation = nameOfStation, IpAddress = ipAddress, GraphicPath = string.Empty,
                IrtSupported = true, SupportedIrtSyncRolesMask = IrtRoles, ActiveIrtSyncRole = irtRole, SyncDomainName = "syncdomain-default",
                SupportedMrpRolesMask = MrpRoles, ActiveMrpRole = mrpRole, MrpDomainName = "mrpdomain-1",
            };
            bool inRing = mrpRole != EnumMrpRoleTypes.eMrpDisabled;
            device.Ports.Add(new PnioController.Port { Name = "Port 1", Description = string.Empty, MrpSupported = true, MrpDefaultPort = true, MrpPortInRing = inRing, DisablePortSupported = true });
            device.Ports.Add(new PnioController.Port { Name = "Port 2", Description = string.Empty, MrpSupported = true, MrpDefaultPort = true, MrpPortInRing = inRing, DisablePortSupported = true });
            return device;
        }
    }
}
