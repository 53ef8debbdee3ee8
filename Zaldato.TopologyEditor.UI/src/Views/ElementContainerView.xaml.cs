/*
 * Control with no logic of its own; its look comes entirely from the default style registered for
 * its type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zaldato.TopologyEditor.UI.Views
{
    /// <summary>
    /// Interaction logic for ElementContainerView.xaml
    /// </summary>
    public class ElementContainerView : Control
    {
        static ElementContainerView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ElementContainerView), new FrameworkPropertyMetadata(typeof(ElementContainerView)));
        }

        public ElementContainerView()
        {
           
        }
    }
}
