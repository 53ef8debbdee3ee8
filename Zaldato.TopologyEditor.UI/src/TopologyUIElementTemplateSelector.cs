/*
 * Picks the WPF data template for each topology view model by testing the item's runtime type
 * against five view model classes and returning the template held in the matching public property.
 */
using Zaldato.TopologyEditor.UI.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Zaldato.TopologyEditor.UI
{
    public class TopologyUIElementTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DeviceTemplate { get; set; }
        public DataTemplate PortTemplate { get; set; }
        public DataTemplate ConnectionTemplate { get; set; }
        public DataTemplate ConnectionInProgressTemplate { get; set; }
        public DataTemplate ElementContainerTemplate { get; set; }

        /// <summary>
        /// The checks run in order and the first match wins, so an item that passes more than one
        /// check gets the earlier template. A matching item whose template property was never set
        /// gets null.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is DeviceViewModel)
            {
                return DeviceTemplate;
            }
            else if (item is PortViewModel)
            {
                return PortTemplate;
            }
            else if (item is ConnectionViewModel)
            {
                return ConnectionTemplate;
            }
            else if (item is ConnectionInProgressViewModel)
            {
                return ConnectionInProgressTemplate;
            }
            else if (item is ElementContainerViewModel)
            {
                return ElementContainerTemplate;
            }
            // Any other item falls back to the base selector, which returns null.
            return base.SelectTemplate(item, container);
        }
    }
}
