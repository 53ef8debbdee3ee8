/*
 * Validation rule that lets a Profinet device judge a proposed value for one of its named
 * properties through PNDevice.InvokePropertyChanged, returning the device's verdict and error text
 * as the WPF ValidationResult. The two device name text-box editors attach it with the names Name
 * and NameOfStation.
 */
using System.Globalization;
using System.Windows.Controls;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT
{
    class DeviceParameterValidation : ValidationRule
    {
        private IPNDevice device;
        private string propertyName;
        public DeviceParameterValidation(IPNDevice device, string propertyName)
        {
            this.device = device;
            this.propertyName = propertyName;
        }
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string errorText = null;
            bool valid = true;
            // A device that is null or not a PNDevice is never asked, so the value passes with no
            // error text.
            PNDevice pnDevice = device as PNDevice;
            if (pnDevice != null)
            {
                valid = pnDevice.InvokePropertyChanged(propertyName, value, out errorText);
            }

            return new ValidationResult(valid, errorText);
        }
    }
}
