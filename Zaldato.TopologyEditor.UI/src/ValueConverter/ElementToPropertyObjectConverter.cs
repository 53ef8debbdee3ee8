using System;
using System.Globalization;
using System.Windows.Data;
using Zaldato.TopologyEditor.Core;
using Zaldato.TopologyEditor.UI.ViewModels;

namespace Zaldato.TopologyEditor.UI.ValueConverter
{
    /// <summary>
    /// Turns a selected element of the diagram into the object the property grid shows: the
    /// element's content, wrapped in the custom type descriptor the profile registered for the
    /// content's type, or the content itself when none is registered.
    /// </summary>
    public class ElementToPropertyObjectConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            UIElementViewModelBase element = value as UIElementViewModelBase;
            if (element == null || element.Content == null)
            {
                return null;
            }
            Type wrapperType = CustomTypeDescriptorMappingServiceSingleton.Service.GetCustomTypeDescriptor(element.Content.GetType());
            return wrapperType != null ? Activator.CreateInstance(wrapperType, element.Content) : element.Content;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
