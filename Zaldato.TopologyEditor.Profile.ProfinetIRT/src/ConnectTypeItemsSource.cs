/*
 * Supplies the item list for a property-grid field through the IItemsSource contract; GetValues
 * returns a new ItemCollection with nothing added, so the list is empty.
 */
using System;
using System.Text;
using System.Windows;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using System.Linq.Expressions;
using System.Windows.Controls.Primitives;
using Zaldato.TopologyEditor.Interface;
using Zaldato.TopologyEditor.Resources.CustomProperties;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface;
using Zaldato.TopologyEditor.Core;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT
{    
    public class ConnectTypeItemsSource : IItemsSource
    {
        public ItemCollection GetValues()
        {
            ItemCollection collection = new ItemCollection();
           
            return collection;
        }
        /// <summary>
        /// Looks up localized text by resource key; ResourceManager.GetString yields null for a key
        /// that has no entry.
        /// </summary>
        private Func<string, string> getTextFunc = key => Properties.Resources.ResourceManager.GetString(key);
    }
}
