using System;
using System.IO;
using Jigfdt.Fdt100;
using Zaldato.SignalConfigurationsControl;

namespace FdtFrame
{
    /// <summary>
    /// Opens the signal configuration control on a DTM that holds the PDI fragment of the file named on the command line.
    /// </summary>
    static class Signals
    {
        internal static int Run(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: FdtFrame signals <PDI fragment file>");
                return 2;
            }

            Host.SignalsDtm dtm = new Host.SignalsDtm();
            dtm.Parameters["/pdif:PDIFragmentWorking"] = File.ReadAllText(args[1]);
            dtm.CommonData[Host.PdiCommonData.InterfaceId] = new Host.PdiCommonData();

            SignalConfigurationsControl control = new SignalConfigurationsControl();
            control.OnError += error => Console.Error.WriteLine(error);
            // The control and the DTM each implement DtmBaseLib interfaces compiled into their own assembly
            // (TypeIdentifier), which the compiler cannot match here, so both are converted through object.
            IDtmActiveXControl activeX = (IDtmActiveXControl)(object)control;
            if (!activeX.Init("1", "signals", (IDtm)(object)dtm))
            {
                Console.Error.WriteLine("The control did not take the DTM.");
            }
            return Program.Show(control, activeX.PrepareToRelease);
        }
    }
}
