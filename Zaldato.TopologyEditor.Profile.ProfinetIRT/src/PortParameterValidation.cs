using System.Windows.Controls;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT
{
    /// <summary>
    /// A port parameter validation to invoke a change method
    /// </summary>
    class PortParameterValidation : ValidationRule
    {
        IPNPort port;
        string propertyName;

        public PortParameterValidation(IPNPort port, string propertyName)
        {
            this.port = port;
            this.propertyName = propertyName;
        }

        /// <summary>
        /// Invokes an validate call from the @see PNPort class
        /// </summary>
        /// <param name="value">The new value</param>
        /// <param name="cultureInfo">The culture info</param>
        /// <returns>Valid = true if the external application did not deny the change</returns>
        public override System.Windows.Controls.ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string infoMessage = null;
            bool valid = true;

            // Ports of any other IPNPort type pass validation without being sent to the host.
            PNPort pnPort = port as PNPort;
            if (pnPort != null)
            {
                // The host's message becomes the error text shown when it denies the value.
                valid = pnPort.InvokePropertyChanged(propertyName, value, out infoMessage);
            }
            return new ValidationResult(valid, infoMessage);
        }
    }
}
