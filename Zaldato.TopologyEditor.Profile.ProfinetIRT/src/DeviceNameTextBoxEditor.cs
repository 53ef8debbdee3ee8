/*
 * Builds a text-box editor for a Profinet device's name, bound to the property item's Value. The
 * proposed text is first checked by DeviceParameterValidation under the property name Name, which
 * asks the device itself. A rejection is shown as a WPF validation error with the device's error
 * text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface;
using Zaldato.TopologyEditor.Resources.CustomProperties;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT
{
    public class DeviceNameTextBoxEditor : ITypeEditor
    {
        #region ITypeEditor Member

        public FrameworkElement ResolveEditor(Xceed.Wpf.Toolkit.PropertyGrid.PropertyItem propertyItem)
        {
            IPNDevice device = null;
            // When the instance is not a wrapped IPNDevice, device stays null and the rule accepts
            // every value.
            if ((propertyItem.Instance != null) && (propertyItem.Instance is CustomTypeWrapper) &&
                ((ProfinetDeviceWrapper)propertyItem.Instance).WrappedObject is IPNDevice)
            {
                device = (IPNDevice)((ProfinetDeviceWrapper)propertyItem.Instance).WrappedObject;
            }            
            TextBox textBox = new TextBox();
            Binding comboBoxValuesBinding = new Binding("Value");
            comboBoxValuesBinding.Source = propertyItem;
            comboBoxValuesBinding.ValidatesOnExceptions = true;
            comboBoxValuesBinding.ValidatesOnDataErrors = true;
            comboBoxValuesBinding.NotifyOnValidationError = true;
            // Name tells the device's InvokePropertyChanged which property the proposed text is
            // meant for.
            comboBoxValuesBinding.ValidationRules.Add(new DeviceParameterValidation(device, "Name"));
            // Read-only properties get a one-way binding, so typed text is not written back.
            comboBoxValuesBinding.Mode = propertyItem.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay;
            BindingOperations.SetBinding(textBox, TextBox.TextProperty, comboBoxValuesBinding);            
            return textBox;
        }

        #endregion
    }
}
