/*
 * Builds the property-grid editor for a Profinet device's IRT sync role. When the wrapped device
 * reports IRT support, the device's role mask is split into single enum values. Those values fill
 * a combo box whose selection is bound two-way to the property item's Value, and each entry is
 * shown as text through IrtSyncRoleToStringConverter. Otherwise the current value is shown as
 * converted text in a TextBlock. Each call creates a new control, template and converter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface;
using Zaldato.TopologyEditor.Common;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Converters;
using System.Windows.Controls.Primitives;
using System;
using Zaldato.TopologyEditor.Resources.CustomProperties;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT
{
    public class ActiveIrtSyncRoleEditor : ITypeEditor
    {
        #region ITypeEditor Member

        public FrameworkElement ResolveEditor(Xceed.Wpf.Toolkit.PropertyGrid.PropertyItem propertyItem)
        {            
            // The instance is cast to ProfinetDeviceWrapper and its wrapped object to IPNDevice
            // before any check, so the property item must belong to a wrapped Profinet device.
            if (((IPNDevice)((ProfinetDeviceWrapper)propertyItem.Instance).WrappedObject).IrtSupported)
            {
                // Stays null if the instance check below fails, which leaves the combo box with no
                // items.
                IEnumerable<EnumIrtSyncRoleTypes> availableValues = null;
                ushort supportedRoles;

                //available 
                if ((propertyItem.Instance != null) && (propertyItem.Instance is CustomTypeWrapper) &&
                    ((ProfinetDeviceWrapper)propertyItem.Instance).WrappedObject is IPNDevice)
                {
                    supportedRoles = ((IPNDevice)((ProfinetDeviceWrapper)propertyItem.Instance).WrappedObject).SupportedIrtSyncRulesMask;

                    //Unpack all applicable values into a list of single values
                    availableValues = SplitEnumerable.SplitUshort<EnumIrtSyncRoleTypes>(supportedRoles);
                }

                //Template for combo box values (ItemsSource)
                DataTemplate template = new DataTemplate();
                FrameworkElementFactory factory = new FrameworkElementFactory(typeof(TextBlock));
                // The binding has no path, so it takes each item's DataContext, which is the enum
                // value itself, and the converter turns that value into display text.
                factory.SetBinding(TextBlock.TextProperty, new Binding() { Converter = new IrtSyncRoleToStringConverter() });
                template.VisualTree = factory;

                //Create combo box
                ComboBox cb = new ComboBox();
                cb.ItemsSource = availableValues;
                cb.ItemTemplate = template;
                Binding comboBoxValuesBinding = new Binding("Value");
                comboBoxValuesBinding.Source = propertyItem;
                comboBoxValuesBinding.Mode = BindingMode.TwoWay;
                // No SelectedValuePath is set, so SelectedValue is the selected enum item itself;
                // a Value that is not among the items leaves nothing selected.
                BindingOperations.SetBinding(cb, Selector.SelectedValueProperty, comboBoxValuesBinding);
                return cb;
            }
            else
            {
                //not supported 
                TextBlock textBlock = new TextBlock();                
                Binding binding = new Binding("Value");
                binding.Source = propertyItem;
                binding.ValidatesOnExceptions = true;
                binding.ValidatesOnDataErrors = true;
                // A read-only property gets a one-way binding, so the TextBlock only reflects the
                // source.
                binding.Mode = propertyItem.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay;                
                binding.Converter = new IrtSyncRoleToStringConverter();
                BindingOperations.SetBinding(textBlock, TextBlock.TextProperty, binding);                
                return textBlock;
            }

        }

        #endregion
    }
}
