/*
 * One-way converter that shows a bool as the localized PNPort_MrpPort_InRing text when true or
 * PNPort_MrpPort_NotInRing text when false; non-bool input, null included, gives null, and
 * ConvertBack throws.
 */
using System;
using System.Windows.Data;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT.Converters
{
    public class MRPPortInRingToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Overwritten in both bool cases, so the original value is never returned.
            object retVal = value;
            if (value is bool)
            {                
                bool status = (bool)value;
                if (status)
                {
                    retVal = getTextFunc("PNPort_MrpPort_InRing");
                }
                else
                {
                    retVal = getTextFunc("PNPort_MrpPort_NotInRing");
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
        /// Resolves a resource key to localized text; a missing key yields null.
        /// </summary>
        private Func<string, string> getTextFunc = key => Properties.Resources.ResourceManager.GetString(key);
    }
}
