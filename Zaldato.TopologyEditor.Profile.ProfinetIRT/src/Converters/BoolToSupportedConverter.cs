/*
 * One-way converter that turns a bool into the localized Property_Supported or
 * Property_NotSupported text; any other input, null included, yields null, and converting back
 * throws.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT.Converters
{
    public class BoolToSupportedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object retVal = value;
            if (value is bool)
            {                
                bool supported = (bool)value;
                if (supported)
                {
                    retVal = getTextFunc("Property_Supported");
                }
                else
                {
                    retVal = getTextFunc("Property_NotSupported");
                }
            }
            else
            {
                return null;
            }
            return retVal;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Resolves a resource key to localized text; a missing key yields null rather than an
        /// exception.
        /// </summary>
        private Func<string, string> getTextFunc = key => Properties.Resources.ResourceManager.GetString(key);
    }
}
