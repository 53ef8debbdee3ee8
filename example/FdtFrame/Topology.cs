using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Host;
using Zaldato.TopologyEditor.PNIO.UI;
using PNIOControllerInterfaceLib;

namespace FdtFrame
{
    /// <summary>
    /// Plays the frame for the topology editor: the DTM hands out the PNIO controller, which holds a small
    /// topology (the controller and two devices, two ports each, one cable) and can create devices of one type, which the
    /// frame's catalog list beside the editor offers to drag onto it. The help file is the optional argument after "topology".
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
            controller.HelpFile = args.Length > 1 ? args[1] : string.Empty;

            Dtm dtm = new Dtm();
            dtm.CommonData[PnioController.InterfaceId] = controller;

            TopoEditControl control = new TopoEditControl();
            // The control implements Zaldato.PNIOIsoModuleConfigControl's DTMBaseLib.IDTMBaseActiveX, compiled into its own assembly (TypeIdentifier),
            // which the compiler cannot match here, so it is converted through object.
            Fdt100Lib.IDtmActiveXControl activeX = (Fdt100Lib.IDtmActiveXControl)(object)control;
            if (!activeX.Init("1", "topology", dtm))
            {
                Console.Error.WriteLine("The control found no PNIO controller.");
            }

            // The frame's catalog: a drag of an entry hands the editor its DtmInfo document.
            ListBox catalog = new ListBox { Dock = DockStyle.Left, Width = 200 };
            catalog.Items.AddRange(controller.Catalog.Keys.ToArray());
            catalog.MouseDown += (sender, e) =>
            {
                int index = catalog.IndexFromPoint(e.Location);
                if (index >= 0)
                {
                    catalog.DoDragDrop(DtmInfo((string)catalog.Items[index], controller.Catalog[(string)catalog.Items[index]]), DragDropEffects.Copy);
                }
            };
            Panel frame = new Panel();
            control.Dock = DockStyle.Fill;
            frame.Controls.Add(control);
            frame.Controls.Add(catalog);
            return Program.Show(frame, activeX.PrepareToRelease);
        }

        /// <summary>
        /// The catalog entry of a device type: its ProgId, its version information and the PROFINET bus category.
        /// </summary>
        static string DtmInfo(string progId, PnioController.Device type)
        {
            XNamespace sycon = "x-schema:SyConDataTypesSchema.xml";
            XNamespace fdt = "x-schema:FDTDataTypesSchema.xml";
            return new XElement(sycon + "DtmInfo", new XAttribute(sycon + "progId", progId),
                new XElement(fdt + "DtmInfo",
                    new XElement(fdt + "VersionInformation", new XAttribute("name", type.Name)),
                    new XElement(sycon + "SBusCat", new XElement(fdt + "BusCategory", new XAttribute("busCategory", "DFC98364-DAB8-493B-BB92-23B3F92FEBCD"))))).ToString();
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
