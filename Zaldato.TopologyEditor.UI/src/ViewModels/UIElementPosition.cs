using Zaldato.TopologyEditor.UI.Interface;

namespace Zaldato.TopologyEditor.UI.ViewModels
{
    /// <summary>
    /// The saved place of one element. The saved layout is a list of these serialised by
    /// XmlSerializer: ArrayOfUIElementPosition/UIElementPosition with ID, X, Y and Index.
    /// </summary>
    public class UIElementPosition : IUIElementPosition
    {
        public string ID { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Index { get; set; }
    }
}
