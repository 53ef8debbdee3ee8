using System.Windows;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT
{
    /// <summary>
    /// Layout values shared by the property-grid editors.
    /// </summary>
    public static class WrapperConsts
    {
        /// <summary>
        /// Keeps a text in line with the text of the grid's own editors.
        /// </summary>
        public static readonly Thickness ElementMargin = new Thickness(5, 0, 0, 0);
    }
}
