using System;
using System.IO;
using System.Linq;
using Zaldato.Model.ConfigurationDataSource;
using Zaldato.XML.ProcessData;

namespace FdtFrame
{
    /// <summary>
    /// Plays the frame for the configuration data source of a master DTM: args are "datasource", the process data
    /// the master DTM exports, then the PDI fragment of each child DTM (its device's system tag is read from
    /// the fragment). Prints what ExportParameter returns.
    /// </summary>
    static class Datasource
    {
        internal static int Run(string[] args)
        {
            string[] files = args.Skip(1).ToArray();
            if (files.Length < 1)
            {
                Console.Error.WriteLine("usage: FdtFrame datasource master-pdi.xml [child-fragment.xml ...]");
                return 2;
            }

            Host.FdtContainer container = new Host.FdtContainer();
            string masterPdi = File.ReadAllText(files[0]);
            string masterTag = ProcessData.CreateProcessData(masterPdi).Controller.First().systemTag;
            container.Dtms[masterTag] = new Host.Dtm { ProcessData = masterPdi };

            ConfigurationDataSource dataSource = new ConfigurationDataSource();
            Console.WriteLine("Init: 0x{0:X8}", dataSource.Init(masterTag, "PROFINET IO", container));

            foreach (string file in files.Skip(1))
            {
                Host.Dtm child = new Host.Dtm();
                child.SetParameters("/pdif:PDIFragment", File.ReadAllText(file));
                PDIFragment fragment = PDIFragment.CreatePDIFragment(child.GetParameters("/pdif:PDIFragment"));
                string childTag = null != fragment.Device ? fragment.Device.systemTag : fragment.Adapter.systemTag;
                container.Dtms[childTag] = child;
                dataSource.OnChildParameterChanged(childTag);
                Console.WriteLine("OnChildParameterChanged: " + childTag);
            }

            string parameter = string.Empty;
            long result = dataSource.ExportParameter(ref parameter);
            Console.WriteLine("ExportParameter: 0x{0:X8}", result);
            Console.WriteLine(parameter);
            return 0 == result ? 0 : 1;
        }
    }
}
