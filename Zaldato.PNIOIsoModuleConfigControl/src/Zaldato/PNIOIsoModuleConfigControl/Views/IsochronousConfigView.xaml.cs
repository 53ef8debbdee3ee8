/*
 * Code-behind of the isochronous configuration view; the constructor only loads the layout defined
 * in XAML through InitializeComponent.
 */
using System.Windows.Controls;

namespace Zaldato.PNIOIsoModuleConfigControl.Views
{
    /// <summary>
    /// Interaction logic for IsochronousConfigView.xaml
    /// </summary>
    public partial class IsochronousConfigView : UserControl
    {
        public IsochronousConfigView()
        {
            InitializeComponent();
        }
    }
}
