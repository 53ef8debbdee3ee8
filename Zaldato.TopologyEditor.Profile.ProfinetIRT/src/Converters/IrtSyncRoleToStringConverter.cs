/*
 * One-way converter from an EnumIrtSyncRoleTypes value to its localized display text, used by
 * ActiveIrtSyncRoleEditor for both the combo box items and the TextBlock. Input that is not that
 * enum, null included, becomes null, and converting back throws.
 */
using System;
using System.Windows.Data;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT.Converters
{
    /// <summary>
    /// Conversion of IRT sync role types to string
    /// </summary>
    public class IrtSyncRoleToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is EnumIrtSyncRoleTypes)
            {
                EnumIrtSyncRoleTypes status = (EnumIrtSyncRoleTypes)value;
            }
            else
            {
                return null;
            }
            // A role with no case below is returned as the enum value itself rather than as
            // localized text.
            object retVal = value;
            switch ((EnumIrtSyncRoleTypes)value)
            {
                case EnumIrtSyncRoleTypes.RtUnsync:
                    // Each key is ProfinetDevice_IrtSyncRoleTypes_ followed by the member name.
                    retVal = getTextFunc("ProfinetDevice_IrtSyncRoleTypes_RtUnsync");
                    break;
                case EnumIrtSyncRoleTypes.IrtSyncMaster:
                    retVal = getTextFunc("ProfinetDevice_IrtSyncRoleTypes_IrtSyncMaster");
                    break;
                case EnumIrtSyncRoleTypes.IrtSyncMasterRedundant:
                    retVal = getTextFunc("ProfinetDevice_IrtSyncRoleTypes_IrtSyncMasterRedundant");
                    break;
                case EnumIrtSyncRoleTypes.IrtSyncSlave:
                    retVal = getTextFunc("ProfinetDevice_IrtSyncRoleTypes_IrtSyncSlave");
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
