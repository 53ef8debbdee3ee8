using System;
using System.IO;
using Zaldato.PNIOIsoModuleConfigControl;

namespace FdtFrame
{
    /// <summary>
    /// Plays the frame for the isochronous-module configuration: the DTM holds the process data file named
    /// on the command line as its working process data; on close the frame commits the edits into the DTM.
    /// </summary>
    static class Isochronous
    {
        const string ProcessDataPath = "/pdi:PDIWorking";

        internal static int Run(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: FdtFrame isochronous <process data file>");
                return 2;
            }

            Host.Dtm dtm = new Host.Dtm();
            dtm.Parameters[ProcessDataPath] = File.ReadAllText(args[1]);
            PNIOIsoModuleConfigControl control = new PNIOIsoModuleConfigControl();
            Jigfdt.Fdt100.IDtmActiveXControl activeX = (Jigfdt.Fdt100.IDtmActiveXControl)(object)control;
            control.OnChangedContent += () => Console.WriteLine("changed");
            control.OnError += error => Console.Error.WriteLine(error);
            if (!activeX.Init("1", "isochronous", dtm))
            {
                Console.Error.WriteLine("no isochronous configuration in " + args[1]);
                return 1;
            }

            // the frame's user is a planning engineer (userLevel 3)
            control.SetUserLevel(3);
            return Program.Show(control, () =>
            {
                string before = dtm.GetParameters(ProcessDataPath);
                control.Commit();
                Console.WriteLine(before == dtm.GetParameters(ProcessDataPath) ? "nothing to save" : "saved into the DTM");
                return activeX.PrepareToRelease();
            });
        }
    }
}
