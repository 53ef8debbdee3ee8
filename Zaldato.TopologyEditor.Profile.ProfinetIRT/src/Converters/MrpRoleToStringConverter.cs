/*
 * One-way converter from an EnumMrpRoleTypes value to localized text, with a bool
 * ConverterParameter that can force the not-supported text. A non-enum input, null included, gives
 * null. A false parameter gives Property_NotSupported for every role. Otherwise each known role
 * gets its own key, and an unknown value also falls back to Property_NotSupported.
 */
using System;
using System.Windows.Data;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface;
using System.Windows;
using Zaldato.TopologyEditor.Common;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT.Converters
{
    /// <summary>
    /// Conversion of MRP role types to string
    /// </summary>
    public class MrpRoleToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is EnumMrpRoleTypes)
            {
                EnumMrpRoleTypes status = (EnumMrpRoleTypes)value;
            }
            else
            {
                return null;
            }
            object retVal = value;
            // A missing or non-bool parameter counts as supported, so a binding with no
            // ConverterParameter shows role names.
            bool isSupported = true;
            if(parameter != null && parameter is bool)
            {
                isSupported = (bool)parameter;
            }
            // Checked before the switch, so with a false parameter even a known role such as
            // RingManager is shown only as not supported.
            if (!isSupported)
            {
                retVal = getTextFunc("Property_NotSupported");
                return retVal;
            }
            switch ((EnumMrpRoleTypes)value)
            {
                case EnumMrpRoleTypes.NotInRing:
                    retVal = getTextFunc("ProfinetPort_MrpRoleTypes_NotInRing");
                    break;
                case EnumMrpRoleTypes.RingClient:
                    retVal = getTextFunc("ProfinetPort_MrpRoleTypes_RingClient");
                    break;
                case EnumMrpRoleTypes.RingManager:
                    retVal = getTextFunc("ProfinetPort_MrpRoleTypes_RingManager");
                    break;
                case EnumMrpRoleTypes.RingManagerAuto:
                    retVal = getTextFunc("ProfinetPort_MrpRoleTypes_RingManagerAuto");
                    break;
                // Unlike the other enum converters here, an unmapped value becomes the
                // not-supported text rather than the raw enum value.
                default:
                    retVal = getTextFunc("Property_NotSupported");
                    break;
            }
            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        private Func<string, string> getTextFunc = key => Properties.Resources.ResourceManager.GetString(key);
    }
}
