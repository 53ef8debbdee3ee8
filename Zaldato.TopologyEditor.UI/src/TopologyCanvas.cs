using System.Windows;
using System.Windows.Controls;
using Zaldato.TopologyEditor.UI.ViewModels;

namespace Zaldato.TopologyEditor.UI
{
    /// <summary>
    /// The drawing area of the editor: the rows with their nodes and the connections, all placed
    /// in its coordinates. It takes the keyboard focus on a click, so the editor's keys reach the
    /// control, and has the view size worked out again after each layout pass.
    /// </summary>
    public class TopologyCanvas : Canvas
    {
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register("Model", typeof(TopologyEditorViewModel), typeof(TopologyCanvas));

        public TopologyEditorViewModel Model
        {
            get { return (TopologyEditorViewModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        public TopologyCanvas()
        {
            Focusable = true;
            MouseDown += delegate { Focus(); };
            LayoutUpdated += delegate
            {
                if (Model != null)
                {
                    Model.Topology.UpdateViewParameters();
                }
            };
        }
    }
}
