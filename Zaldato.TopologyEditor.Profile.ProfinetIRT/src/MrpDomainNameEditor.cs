using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT
{
    /// <summary>
    /// Property-grid editor for the device's MRP domain name: a drop-down of the plugin's MRP
    /// domains that also takes a typed name. Each edit is validated by the device under the
    /// property name "MrpDomainName".
    /// </summary>
    public class MrpDomainNameEditor : ITypeEditor
    {
        #region ITypeEditor Member

        public FrameworkElement ResolveEditor(Xceed.Wpf.Toolkit.PropertyGrid.PropertyItem propertyItem)
        {
            PNDevice device = ((ProfinetDeviceWrapper)propertyItem.Instance).WrappedObject as PNDevice;

            ComboBox cb = new ComboBox();
            cb.IsEditable = true;
            if (device != null)
            {
                cb.ItemsSource = device.MrpDomains.Select(d => d.Name).ToList();
            }
            Binding comboBoxValuesBinding = new Binding("Value");
            comboBoxValuesBinding.Source = propertyItem;
            comboBoxValuesBinding.ValidatesOnExceptions = true;
            comboBoxValuesBinding.ValidatesOnDataErrors = true;
            comboBoxValuesBinding.NotifyOnValidationError = true;
            comboBoxValuesBinding.ValidationRules.Add(new DeviceParameterValidation(device, "MrpDomainName"));
            comboBoxValuesBinding.Mode = propertyItem.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay;
            BindingOperations.SetBinding(cb, ComboBox.TextProperty, comboBoxValuesBinding);
            return cb;
        }

        #endregion
    }
}
