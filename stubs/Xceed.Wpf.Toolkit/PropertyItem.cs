// Compile-level stand-in of the Xceed WPF Toolkit property grid (not served): the row and the editor and
// items-source contracts the topology profile uses.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    /// <summary>
    /// One row of the grid: the object shown (Instance) and the value of the row's property.
    /// </summary>
    public class PropertyItem : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(object), typeof(PropertyItem),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            "IsReadOnly", typeof(bool), typeof(PropertyItem));

        public object Instance { get; set; }

        public PropertyDescriptor PropertyDescriptor { get; set; }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }
    }
}

namespace Xceed.Wpf.Toolkit.PropertyGrid.Editors
{
    public interface ITypeEditor
    {
        FrameworkElement ResolveEditor(PropertyItem propertyItem);
    }
}

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    public class ItemCollection : List<object>
    {
    }

    public interface IItemsSource
    {
        ItemCollection GetValues();
    }

    /// <summary>
    /// Position of a property's row in the grid.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
    {
        public PropertyOrderAttribute(int order)
        {
            Order = order;
        }

        public int Order { get; private set; }
    }

    /// <summary>
    /// Shows a property's value as an expandable row of its own properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ExpandableObjectAttribute : Attribute
    {
    }
}
