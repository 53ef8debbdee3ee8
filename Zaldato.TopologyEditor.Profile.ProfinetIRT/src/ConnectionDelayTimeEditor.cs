using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface;
using System;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT
{
    /// <summary>
    /// Free-text editor for the connection delay time. Key input is filtered to digits and one
    /// point, and the value is checked by the connection's own property logic.
    /// </summary>
    public class ConnectionDelayTimeEditor : ITypeEditor
    {
        #region ITypeEditor Member

        public FrameworkElement ResolveEditor(Xceed.Wpf.Toolkit.PropertyGrid.PropertyItem propertyItem)
        {
            IPNConnection connection = null;
            if ((propertyItem.Instance != null) && (propertyItem.Instance is Resources.CustomProperties.CustomTypeWrapper) &&
                ((ProfinetConnectionWrapper)propertyItem.Instance).WrappedObject is IPNConnection)
            {
                // Stays null when the instance is not a connection wrapper; the validation rule
                // then accepts every value.
                connection = ((ProfinetConnectionWrapper)propertyItem.Instance).WrappedObject as IPNConnection;
            }    
        
            TextBox textBox = new TextBox();            
            // PreviewTextInput sees only typed or composed text, not pasted text, so the binding
            // validation still has to run.
            textBox.PreviewTextInput += new TextCompositionEventHandler(delegate(object s, TextCompositionEventArgs e)
            {
                //Accept text of max length if there is more then one decimal point
                ushort decimalPlaces = 3; 

                //if the text already contains a point
                string text = ((TextBox)s).Text;
                if (text.Contains("."))
                {
                    //if the new text is a point, prevent it
                    if (e.Text == ".")
                    {
                        e.Handled = true;
                        return;
                    }

                    //restrict the length (decimal places), when the caret lies behind the point in the existing text                    
                    //restrict the length (none at all), when the caret lies before or utop the point in the existing text
                    int selectionStart = ((TextBox)s).SelectionStart;
                    int selectionLength = ((TextBox)s).SelectionLength;

                    int indexPoint = text.IndexOf(".");
                    // Blocks typing behind the point once the text already ends with three
                    // decimals. For example, with "1.234", text.Length is 5 and indexPoint is 1,
                    // so 5 - 1 = 4 > 3 blocks the input. Replacing a selection is still allowed.
                    if ((text.Length - indexPoint > decimalPlaces) && (selectionStart > indexPoint) && selectionLength == 0)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                Regex regex = new Regex("[^0-9.]+");
                // Anything other than digits and a point is rejected. A first point passes here.
                e.Handled = regex.IsMatch(e.Text);
            });
       

            Binding comboBoxValuesBinding = new Binding("Value");
            comboBoxValuesBinding.Source = propertyItem;
            comboBoxValuesBinding.Mode = BindingMode.TwoWay;
            comboBoxValuesBinding.ValidatesOnExceptions = true;
            comboBoxValuesBinding.ValidatesOnDataErrors = true;
            comboBoxValuesBinding.NotifyOnValidationError = true;
            // The name must match the property name the connection expects in
            // InvokePropertyChanged.
            comboBoxValuesBinding.ValidationRules.Add(new ConnectionParameterValidation(connection, "ConnectionDelayTimeValue"));
            
            BindingOperations.SetBinding(textBox, TextBox.TextProperty, comboBoxValuesBinding);
            return textBox;
        }

        #endregion
    }
}
