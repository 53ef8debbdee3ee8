using System;
using System.ComponentModel;
using System.Globalization;
using Zaldato.PNIOIsoModuleConfigControl.Properties;

namespace Zaldato.GatewayDtm.ConfigurationControl.Metadata
{
    /// <summary>
    /// Shows an enum value by its localized name, the resource "Type_Member" (e.g.
    /// "Calculation_Automatic"), and by its identifier when there is no such resource.
    /// </summary>
    public class LocalizedEnumConverter : EnumConverter
    {
        public LocalizedEnumConverter(Type type)
            : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && value.GetType() == this.EnumType)
            {
                string text = Resources.ResourceManager.GetString(this.EnumType.Name + "_" + value, culture);
                if (text != null)
                {
                    return text;
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
