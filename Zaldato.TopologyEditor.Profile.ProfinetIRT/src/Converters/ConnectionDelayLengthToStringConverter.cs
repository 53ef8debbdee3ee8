/*
 * One-way converter from an EnumConnectionDelayLength value to its localized display text, used
 * for the items of the delay-length combo box. Any input that is not that enum, null included,
 * becomes null, and ConvertBack throws NotImplementedException.
 */
using System;
using System.Windows.Data;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT.Converters
{
    /// <summary>
    /// Conversion for Connection Delay Length types to String 
    /// </summary>
    public class ConnectionDelayLengthToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is EnumConnectionDelayLength)
            {
                EnumConnectionDelayLength status = (EnumConnectionDelayLength)value;
            }
            else
            {
                return null;
            }
            // Starts as the enum value itself, so a value that matches no case below is returned
            // unchanged instead of as text.
            object retVal = value;
            switch ((EnumConnectionDelayLength)value)
            {
                case EnumConnectionDelayLength.Undefined:
                    // Each case maps one member to a resource key built as
                    // ProfinetPort_ConnectionDelayLength_ plus the member name; if that resource
                    // is missing, the result is null.
                    retVal = getTextFunc("ProfinetPort_ConnectionDelayLength_Undefined");
                    break;
                case EnumConnectionDelayLength.SmallerThen25m:
                    retVal = getTextFunc("ProfinetPort_ConnectionDelayLength_SmallerThen25m");
                    break;
                case EnumConnectionDelayLength.SmallerThen50m:
                    retVal = getTextFunc("ProfinetPort_ConnectionDelayLength_SmallerThen50m");
                    break;
                case EnumConnectionDelayLength.SmallerThen100m:
                    retVal = getTextFunc("ProfinetPort_ConnectionDelayLength_SmallerThen100m");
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
