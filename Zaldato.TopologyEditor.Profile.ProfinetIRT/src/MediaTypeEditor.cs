/*
 * Builds the property grid's editor for a port's media type: a TextBlock bound one way to the
 * row's Value through MediaTypeToStringConverter, so the medium shows as text and can't be changed
 * there.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Converters;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT
{
    /// <summary>
    /// Read-only text of a port's medium in the current language.
    /// </summary>
    public class MediaTypeEditor : ITypeEditor
    {
        #region ITypeEditor Member

        public FrameworkElement ResolveEditor(Xceed.Wpf.Toolkit.PropertyGrid.PropertyItem propertyItem)
        {
            TextBlock textBlock = new TextBlock();
            // The path "Value" is resolved on the PropertyItem that is set as Source below, not on
            // the TextBlock's DataContext.
            Binding binding = new Binding("Value");
            binding.Source = propertyItem;
            binding.Mode = BindingMode.OneWay;
            binding.Converter = new MediaTypeToStringConverter();
            BindingOperations.SetBinding(textBlock, TextBlock.TextProperty, binding);
            textBlock.Margin = WrapperConsts.ElementMargin;
            return textBlock;
        }

        #endregion
    }
}
