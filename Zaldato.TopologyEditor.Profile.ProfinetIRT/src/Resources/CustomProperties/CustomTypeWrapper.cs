/*
 * Acts as a custom type descriptor for the property grid. Subclasses call SetPropertyDescription
 * in their constructor. GetProperties then turns each recorded description into a
 * DescribedPropertyDescriptor, which reads and writes the real property on the description's Owner
 * by reflection. Texts, read-only state, editor, order and expansion are taken from the
 * description each time the grid asks. NotifyToRefreshAllProperties lets a subclass make bound
 * views re-read every row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Zaldato.TopologyEditor.Resources.CustomProperties
{
    /// <summary>
    /// Shows an item in the property grid with only the rows its subclass describes, in the
    /// order they are described.
    /// </summary>
    public class CustomTypeWrapper : CustomTypeDescriptor, INotifyPropertyChanged
    {
        /// <summary>
        /// Kept in registration order, and a new descriptor collection is built from it on each
        /// GetProperties call.
        /// </summary>
        private List<PropertyDescription> descriptions = new List<PropertyDescription>();

        public CustomTypeWrapper(object item)
        {
            this.WrappedObject = item;
        }

        public object WrappedObject { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void SetPropertyDescription(PropertyDescription description)
        {
            descriptions.Add(description);
        }

        /// <summary>
        /// Tells bound views that every row may have changed.
        /// </summary>
        protected void NotifyToRefreshAllProperties()
        {
            // The handler is copied to a local, so an unsubscribe between the check and the call
            // can't leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                // For INotifyPropertyChanged, an empty property name means that all properties may
                // have changed.
                handler(this, new PropertyChangedEventArgs(string.Empty));
            }
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return new PropertyDescriptorCollection(
                descriptions.Select(d => (PropertyDescriptor)new DescribedPropertyDescriptor(d)).ToArray());
        }

        /// <summary>
        /// The attribute filter is ignored: every described row is returned, including those marked
        /// Browsable(false).
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return GetProperties();
        }

        public override AttributeCollection GetAttributes()
        {
            // The wrapper type's own class attributes, such as a subclass's CustomDisplayName.
            // Passing true bypasses the custom descriptor, so this call doesn't come back into the
            // wrapper.
            return TypeDescriptor.GetAttributes(this, true);
        }

        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Rows built here report the description's Owner, so editors act on the model rather
            // than on the wrapper. Any other descriptor stays with the wrapper.
            DescribedPropertyDescriptor described = pd as DescribedPropertyDescriptor;
            return described != null ? described.Described.Owner : this;
        }

        /// <summary>
        /// One described row: texts from the resources, read-only as the predicate says, editor,
        /// order and expansion as grid attributes.
        /// </summary>
        private class DescribedPropertyDescriptor : PropertyDescriptor
        {
            public DescribedPropertyDescriptor(PropertyDescription description)
                : base(description.PropertyInfo.Name, GetAttributes(description))
            {
                this.Described = description;
            }

            public PropertyDescription Described { get; private set; }

            /// <summary>
            /// Maps the description onto the attributes the grid reads: Browsable and PropertyOrder
            /// always, Editor only when an editor type is set, and ExpandableObject only when asked
            /// for.
            /// </summary>
            private static Attribute[] GetAttributes(PropertyDescription description)
            {
                List<Attribute> attributes = new List<Attribute>();
                attributes.Add(new BrowsableAttribute(description.IsBrowsable));
                attributes.Add(new PropertyOrderAttribute(description.PropertyOrder));
                if (description.EditorType != null)
                {
                    // The same type is passed as both the editor and the editor base type.
                    attributes.Add(new EditorAttribute(description.EditorType, description.EditorType));
                }
                if (description.IsExpandable)
                {
                    attributes.Add(new ExpandableObjectAttribute());
                }
                return attributes.ToArray();
            }

            public override string DisplayName
            {
                // A null text (no resource for the key) falls back to the property name.
                // Description has no fallback and may be null.
                get { return Described.GetTextFunc(Described.KeyOfDisplayName) ?? Name; }
            }

            public override string Description
            {
                get { return Described.GetTextFunc(Described.KeyOfDescription); }
            }

            public override bool IsReadOnly
            {
                // Asked again on every read. No predicate means the row is editable.
                get { return Described.IsReadOnlyPredicate != null && Described.IsReadOnlyPredicate(); }
            }

            public override Type ComponentType
            {
                get { return Described.PropertyInfo.DeclaringType; }
            }

            public override Type PropertyType
            {
                get { return Described.PropertyInfo.PropertyType; }
            }

            public override object GetValue(object component)
            {
                // The component argument is ignored: the value always comes from Owner, the same
                // object GetPropertyOwner reports.
                return Described.PropertyInfo.GetValue(Described.Owner, null);
            }

            public override void SetValue(object component, object value)
            {
                Described.PropertyInfo.SetValue(Described.Owner, value, null);
                // OnValueChanged calls the handlers added with AddValueChanged for this component.
                OnValueChanged(component, EventArgs.Empty);
            }

            public override bool CanResetValue(object component)
            {
                // No reset is offered, and ResetValue does nothing.
                return false;
            }

            public override void ResetValue(object component)
            {
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }
        }
    }
}
