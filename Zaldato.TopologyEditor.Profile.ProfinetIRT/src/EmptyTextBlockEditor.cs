using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT
{
    /// <summary>
    /// Property-grid editor that shows nothing, for rows that only expand to their own rows.
    /// </summary>
    public class EmptyTextBlockEditor : ITypeEditor
    {
        #region ITypeEditor Member

        public FrameworkElement ResolveEditor(Xceed.Wpf.Toolkit.PropertyGrid.PropertyItem propertyItem)
        {
            return new TextBlock();
        }

        #endregion
    }
}
