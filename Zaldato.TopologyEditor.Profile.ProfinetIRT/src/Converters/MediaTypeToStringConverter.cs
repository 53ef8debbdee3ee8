/*
 * One-way converter from an EnumMediaTypes value to its localized display text. Input that is not
 * that enum, null included, becomes null, and converting back throws NotImplementedException.
 */
using System;
using System.Windows.Data;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT.Converters
{
    /// <summary>
    /// Conversion of media types to string
    /// </summary>
    public class MediaTypeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is EnumMediaTypes)
            {
                EnumMediaTypes status = (EnumMediaTypes)value;
            }
            else
            {
                return null;
            }
            // Only Cupper and FiberOptic are mapped; any other value is returned as the enum value
            // itself.
            object retVal = value;
            switch ((EnumMediaTypes)value)
            {
                case EnumMediaTypes.Cupper:
                    retVal = getTextFunc("ProfinetPort_MediaTypes_Cupper");
                    break;
                case EnumMediaTypes.FiberOptic:
                    retVal = getTextFunc("ProfinetPort_MediaTypes_FiberOptic");
                    break;
            }
            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Resolves a resource key to localized text; a missing key yields null.
        /// </summary>
        private Func<string, string> getTextFunc = key => Properties.Resources.ResourceManager.GetString(key);
    }
}
