/*
 * A lookless WPF control that exposes a Path shape plus a stroke brush and thickness as bindable
 * dependency properties, and gets its visuals from the default style keyed to its own type.
 * Clicking it makes its DataContext, when that is an ISelectable, the only selected item and moves
 * keyboard focus to the enclosing TopologyCanvas.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Zaldato.TopologyEditor.UI.Interface;

namespace Zaldato.TopologyEditor.UI.Views
{
	public class ConnectionInProgressView : Control
	{
		public static DependencyProperty PathProperty;
		public static DependencyProperty StrokeThicknessProperty;
		public static DependencyProperty StrokeProperty;

		public Path Path
		{
			get { return (Path)GetValue(PathProperty); }
			set { SetValue( PathProperty, value ); }
		}
        public Brush Stroke
        {
            get { return (Brush)GetValue( StrokeProperty ); }
            set { SetValue( StrokeProperty, value ); }
        }
        public double StrokeThickness
        {
            get { return (double)GetValue( StrokeThicknessProperty ); }
            set { SetValue( StrokeThicknessProperty, value ); }
        }


		static ConnectionInProgressView()
		{
            // Points the default style lookup at this type, so the visuals come from a theme style
            // keyed to ConnectionInProgressView rather than from Control's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ConnectionInProgressView),
                new FrameworkPropertyMetadata(typeof(ConnectionInProgressView)));
            // These are registered without metadata, so there are no change callbacks, and
            // StrokeThickness starts at 0 unless a style or binding sets it.
            PathProperty =
				DependencyProperty.Register( "Path", typeof( Path ), typeof( ConnectionInProgressView ), null );
            StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(double), typeof(ConnectionInProgressView), null);
            StrokeProperty = DependencyProperty.Register("Stroke", typeof(Brush), typeof(ConnectionInProgressView), null);
        }


		public ConnectionInProgressView()
		{
			MouseDown += ConnectionInProgressView_MouseDown;
		}

        void ConnectionInProgressView_MouseDown( object sender, System.Windows.Input.MouseButtonEventArgs e )
        {
            var parent = Parent;
            var selectable = DataContext as ISelectable;
            if(selectable != null)
            {
                // Clearing the selection first and then setting IsSelected makes this item the
                // only selection, as a plain click would.
                selectable.SelectionManager.UnselectAll();
                selectable.IsSelected = true;
                if(parent != null)
                {
                    // The search starts from the logical Parent, so a view that has no parent
                    // skips focusing altogether.
                    var canvas = UIHelper.FindParent<TopologyCanvas>(parent);
                    if(canvas != null)
                    {
                        canvas.Focus();
                    }
                }
                // The click is marked handled only when the DataContext is an ISelectable, so
                // other clicks keep bubbling up to ancestors.
                e.Handled = true;
            }
        }
    }

}
