/*
 * Builds a combo box for choosing a connection delay length. Unlike the device role editors, it
 * reads no device mask. It combines every member of EnumConnectionDelayLength into one mask and
 * splits that back into single values for the list. The selection is bound two-way to the property
 * item's Value, and each entry is shown through ConnectionDelayLengthToStringConverter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface;
using Zaldato.TopologyEditor.Common;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Converters;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT
{
    public class ConnectionDelayLengthEditor : ITypeEditor
    {
        #region ITypeEditor Member

        public FrameworkElement ResolveEditor(Xceed.Wpf.Toolkit.PropertyGrid.PropertyItem propertyItem)
        {
            //Unpack all enum values into a list of single values            
            int supportedDelayLengthMask = 0;
            // Members are added together; for example, members worth 1, 2 and 4 give a mask of 7,
            // and a member worth 0 adds nothing.
            foreach (var value in System.Enum.GetValues(typeof(EnumConnectionDelayLength)))
            {
                supportedDelayLengthMask += ((int)value);
            }
            
            // The cast to ushort keeps the low 16 bits of the sum, which is the width SplitUshort
            // takes.
            IEnumerable<EnumConnectionDelayLength> availableValues = SplitEnumerable.SplitUshort<EnumConnectionDelayLength>((ushort)supportedDelayLengthMask);

            //Template for combo box values (ItemsSource)
            DataTemplate template = new DataTemplate();
            FrameworkElementFactory factory = new FrameworkElementFactory(typeof(TextBlock));
            factory.SetBinding(TextBlock.TextProperty, new Binding() { Converter = new ConnectionDelayLengthToStringConverter() });
            template.VisualTree = factory;

            //Create combo box
            ComboBox cb = new ComboBox();
            cb.ItemsSource = availableValues;
            cb.ItemTemplate = template;
            Binding comboBoxValuesBinding = new Binding("Value");
            comboBoxValuesBinding.Source = propertyItem;
            comboBoxValuesBinding.Mode = BindingMode.TwoWay;
            // Without a SelectedValuePath, the bound Value is compared with the enum items
            // themselves.
            BindingOperations.SetBinding(cb, Selector.SelectedValueProperty, comboBoxValuesBinding);

            return cb;
        }

        #endregion
    }
}
