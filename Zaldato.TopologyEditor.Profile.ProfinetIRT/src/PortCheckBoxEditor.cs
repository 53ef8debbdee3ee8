using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT
{
    /// <summary>
    /// Check box for a port's switch, disabled while the row is read-only. Each edit is validated
    /// by the port under the row's property name, so the host's refusal shows at the row.
    /// </summary>
    public class PortCheckBoxEditor : ITypeEditor
    {
        #region ITypeEditor Member

        public FrameworkElement ResolveEditor(Xceed.Wpf.Toolkit.PropertyGrid.PropertyItem propertyItem)
        {
            IPNPort port = ((ProfinetPortWrapper)propertyItem.Instance).WrappedObject as IPNPort;
            CheckBox checkBox = new CheckBox();
            checkBox.IsEnabled = !propertyItem.IsReadOnly;
            Binding binding = new Binding("Value");
            binding.Source = propertyItem;
            binding.ValidatesOnExceptions = true;
            binding.NotifyOnValidationError = true;
            binding.ValidationRules.Add(new PortParameterValidation(port, propertyItem.PropertyDescriptor.Name));
            binding.Mode = propertyItem.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay;
            BindingOperations.SetBinding(checkBox, ToggleButton.IsCheckedProperty, binding);
            return checkBox;
        }

        #endregion
    }
}
