// Compile-level stand-in of the Xceed WPF Toolkit (not served): the XAML namespace and the child window the
// signal configuration dialog uses.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit.PropertyGrid")]

namespace Xceed.Wpf.Toolkit
{
    public enum WindowState
    {
        Closed,
        Open
    }

    /// <summary>
    /// A window shown inside its parent while WindowState is Open.
    /// </summary>
    public class ChildWindow : ContentControl
    {
        public static readonly DependencyProperty WindowStateProperty = DependencyProperty.Register(
            "WindowState", typeof(WindowState), typeof(ChildWindow),
            new FrameworkPropertyMetadata(WindowState.Closed, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((ChildWindow)d).Visibility = (WindowState)e.NewValue == WindowState.Open ? Visibility.Visible : Visibility.Collapsed));

        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register(
            "Caption", typeof(string), typeof(ChildWindow));

        public ChildWindow()
        {
            Visibility = Visibility.Collapsed;
        }

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public WindowState WindowState
        {
            get { return (WindowState)GetValue(WindowStateProperty); }
            set { SetValue(WindowStateProperty, value); }
        }
    }
}
