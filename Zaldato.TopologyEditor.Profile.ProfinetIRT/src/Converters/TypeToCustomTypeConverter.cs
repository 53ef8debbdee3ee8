/*
 * Expandable type converter that lets a property grid show a topology element through a custom
 * type descriptor wrapper. For an ITopologyElement, it asks the global
 * CustomTypeDescriptorMappingServiceSingleton which descriptor type belongs to the element's
 * runtime type and creates an instance of that type around the element. Null values and values
 * that are not elements go to the base ExpandableObjectConverter.
 */
using Zaldato.TopologyEditor.Core;
using Zaldato.TopologyEditor.Interface;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Zaldato.TopologyEditor.Resources;
using Zaldato.TopologyEditor.Resources.CustomProperties;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT.Converters
{
    public class TypeToCustomTypeConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Reports that any destination type can be produced, whatever the context.
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
                    object value, Type destinationType)
        {
            if (value != null)
            {
                ITopologyElement element = value as ITopologyElement;

                // Anything that is not a topology element is handled by the base converter.
                if (element == null)
                {
                    return base.ConvertTo(context, culture, value, destinationType);
                }

                object retVal = value;
                ICustomTypeDescriptorMappingService service = CustomTypeDescriptorMappingServiceSingleton.Service;

                // With no service registered, or no descriptor type mapped, the element itself is
                // returned unchanged.
                if (service != null)
                {
                    Type valueType = element != null ? element.GetType() : value.GetType();
                    Type customPropType = service.GetCustomTypeDescriptor(valueType);

                    if (customPropType != null)
                    {
                        // The descriptor type must have a public constructor that takes the
                        // element as its single argument, or Activator.CreateInstance throws.
                        retVal = Activator.CreateInstance(customPropType, new object[] { element != null ? element : value });
                    }
                }
                return retVal;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
