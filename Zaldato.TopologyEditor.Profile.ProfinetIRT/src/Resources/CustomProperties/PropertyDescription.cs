using System;
using System.Reflection;

namespace Zaldato.TopologyEditor.Resources.CustomProperties
{
    /// <summary>
    /// Describes one row that a CustomTypeWrapper shows: the property of its owner, its texts by
    /// resource key, and how the grid edits it.
    /// </summary>
    public class PropertyDescription
    {
        public PropertyDescription(object item, string propertyName)
            : this(item, item, item.GetType().GetProperty(propertyName))
        {
        }

        /// <summary>
        /// The value is read from and written to the owner through the property info; the item
        /// is the object the wrapper shows.
        /// </summary>
        public PropertyDescription(object item, object owner, PropertyInfo propertyInfo)
        {
            this.Owner = owner;
            this.PropertyInfo = propertyInfo;
        }

        public object Owner { get; private set; }
        public PropertyInfo PropertyInfo { get; private set; }

        public string KeyOfDisplayName { get; set; }
        public string KeyOfDescription { get; set; }
        /// <summary>
        /// Asked each time the grid wants to know; no predicate means editable.
        /// </summary>
        public Func<bool> IsReadOnlyPredicate { get; set; }
        public bool IsBrowsable { get; set; }
        public int PropertyOrder { get; set; }
        /// <summary>
        /// Returns the text of a resource key.
        /// </summary>
        public Func<string, string> GetTextFunc { get; set; }
        /// <summary>
        /// The grid's editor of the row (an ITypeEditor), or null for the grid's default editor.
        /// </summary>
        public Type EditorType { get; set; }
        /// <summary>
        /// The value shows as a row of its own properties.
        /// </summary>
        public bool IsExpandable { get; set; }
    }
}
