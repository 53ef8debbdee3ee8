/*
 * Builds the property-grid editor for a Profinet device's MRP role. A device whose
 * SupportedMrpRolesMask is non-zero gets a combo box listing each role split out of that mask,
 * with the selection bound two-way to the property item's Value. A zero mask gets a TextBlock
 * instead. Both paths format values through MrpRoleToStringConverter and pass the support flag as
 * ConverterParameter, which is true for the combo box and false for the TextBlock.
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
    public class ActiveMrpRoleEditor : ITypeEditor
    {
        #region ITypeEditor Member

        public FrameworkElement ResolveEditor(Xceed.Wpf.Toolkit.PropertyGrid.PropertyItem propertyItem)
        {
            // Support is decided from the mask alone, so any set bit enables the combo box; the
            // casts require the instance to wrap an IPNDevice.
            bool mrpSupported = (((IPNDevice)((ProfinetDeviceWrapper)propertyItem.Instance).WrappedObject).SupportedMrpRolesMask) != 0;
            if (mrpSupported)
            {
                //combo box enable
                IEnumerable<EnumMrpRoleTypes> availableValues = null;
                ushort supportedRolesMask;

                //available 
                if ((propertyItem.Instance != null) && (propertyItem.Instance is CustomTypeWrapper) &&
                    ((ProfinetDeviceWrapper)propertyItem.Instance).WrappedObject is IPNDevice)
                {
                    supportedRolesMask = ((IPNDevice)((ProfinetDeviceWrapper)propertyItem.Instance).WrappedObject).SupportedMrpRolesMask;

                    //Unpack all applicable values into a list of single values
                    availableValues = SplitEnumerable.SplitUshort<EnumMrpRoleTypes>(supportedRolesMask);
                }

                //Template for combo box values (ItemsSource)
                DataTemplate template = new DataTemplate();
                FrameworkElementFactory factory = new FrameworkElementFactory(typeof(TextBlock));
              
                // mrpSupported is always true in this branch, so the converter renders each item
                // by its role name rather than as the not-supported text.
                factory.SetBinding(TextBlock.TextProperty, new Binding() {  Converter = new MrpRoleToStringConverter(), ConverterParameter = mrpSupported});   
                template.VisualTree = factory;

                //Create combo box
                ComboBox cb = new ComboBox();             
                cb.ItemsSource = availableValues;
                cb.ItemTemplate = template;
                Binding comboBoxValuesBinding = new Binding("Value");
                comboBoxValuesBinding.Source = propertyItem;
                comboBoxValuesBinding.Mode = BindingMode.TwoWay;
                // Without a SelectedValuePath, the bound Value is matched against the enum items
                // themselves.
                BindingOperations.SetBinding(cb, Selector.SelectedValueProperty, comboBoxValuesBinding);
                return cb;
            }
            else
            {
                //simple text block
                TextBlock textBlock = new TextBlock();               
                Binding binding = new Binding("Value");
                binding.Source = propertyItem;
                binding.ValidatesOnExceptions = true;
                binding.ValidatesOnDataErrors = true;
                binding.Mode = propertyItem.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay;
                binding.Converter = new MrpRoleToStringConverter();
                // Always false in this branch, so for any EnumMrpRoleTypes value the converter
                // returns the Property_NotSupported text; for example, a stored RingClient is
                // still shown as not supported.
                binding.ConverterParameter = mrpSupported;
                BindingOperations.SetBinding(textBlock, TextBlock.TextProperty, binding);
                // The margin is applied only to this TextBlock, not to the combo box.
                textBlock.Margin = WrapperConsts.ElementMargin;
                return textBlock;
            }
        }

        #endregion
    }
}
