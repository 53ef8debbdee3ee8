using System;
using System.Windows.Forms;

namespace FdtFrame
{
    /// <summary>
    /// Plays the FDT frame for the component named first on the command line; the files it reads follow.
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            switch (args.Length > 0 ? args[0] : string.Empty)
            {
                case "datasource": return Datasource.Run(args);
                case "signals": return Signals.Run(args);
                case "isochronous": return Isochronous.Run(args);
                case "topology": return Topology.Run(args);
                default:
                    Console.Error.WriteLine("usage: FdtFrame topology|signals|isochronous|datasource [files]");
                    return 2;
            }
        }

        /// <summary>
        /// Shows a control in a window until it is closed, then lets the control release the DTM.
        /// </summary>
        internal static int Show(Control control, Func<bool> prepareToRelease)
        {
            using (Form form = new Form())
            {
                form.Text = control.Text;
                form.ClientSize = new System.Drawing.Size(900, 600);
                control.Dock = DockStyle.Fill;
                form.Controls.Add(control);
                form.FormClosed += (sender, e) => prepareToRelease();
                Application.Run(form);
            }
            return 0;
        }
    }
}
