/*
 * A WPF control that draws one connection using a default style keyed to its own type, with Path,
 * Stroke and StrokeThickness as dependency properties for that template to bind. Pressing a mouse
 * button on it makes the bound data item, if it implements ISelectable, the only selected item and
 * moves keyboard focus to the enclosing TopologyCanvas.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Zaldato.TopologyEditor.UI.Interface;


namespace Zaldato.TopologyEditor.UI.Views
{
    public class ConnectionView : Control
    {
        public static DependencyProperty PathProperty;
        public static DependencyProperty StrokeThicknessProperty;
        public static DependencyProperty StrokeProperty;

        public Path Path
        {
            get { return (Path )GetValue(PathProperty); }
            set { SetValue(PathProperty, value); }
        }

        public Brush Stroke
        {
            get { return (Brush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }

        public double StrokeThickness
        {
            get { return (double)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }

        static ConnectionView()
        {
            // Without this override WPF would apply the style for Control, not a theme style for
            // ConnectionView.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ConnectionView), new FrameworkPropertyMetadata(typeof(ConnectionView)));

            // These are registered without metadata, so Path and Stroke default to null and
            // StrokeThickness to 0.0.
            PathProperty = DependencyProperty.Register("Path", typeof(Path), typeof(ConnectionView));
            StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(double), typeof(ConnectionView));
            StrokeProperty = DependencyProperty.Register("Stroke", typeof(Brush), typeof(ConnectionView));
        }

        public ConnectionView()
        {
            MouseDown +=new MouseButtonEventHandler(ConnectionView_MouseDown);
        }

        //-----------------непосредственно обработка щелчка мыши
        void ConnectionView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DependencyObject parent = this.Parent;

            //------------------------------let'-s try to cast data context to ISelectable interface to see if this is a real object
            ISelectable connection = DataContext as ISelectable;

            if (connection != null)
            {
                // Clearing the shared selection manager first leaves exactly one selected item.
                connection.SelectionManager.UnselectAll();
                connection.IsSelected = true;

                if (parent != null)
                {
                    // If Parent is null, the item is still selected but focus is not moved.
                    TopologyCanvas canvas = UIHelper.FindParent<TopologyCanvas>(parent);

                    if (canvas != null)
                    {
                        canvas.Focus();
                    }
                }

               // Only presses on selectable items are marked handled, so other presses keep
               // bubbling to the canvas.
               e.Handled = true;
            }
        }

    }
}
