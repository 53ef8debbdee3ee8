/*
 * Validation rule that passes a proposed value for one named connection property to the
 * connection's own InvokePropertyChanged check and reports the resulting verdict and error text to
 * WPF. ConnectionDelayTimeEditor attaches it with the name ConnectionDelayTimeValue.
 */
using System.Windows.Controls;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT
{
    class ConnectionParameterValidation : ValidationRule
    {
        private IPNConnection connection;
        private string propertyName;
        public ConnectionParameterValidation(IPNConnection connection, string propertyName)
        {
            this.connection = connection;
            this.propertyName = propertyName;
        }
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string errorText = null;
            bool valid = true;
            // A connection that is null or not a PNConnection is never checked, so the value
            // passes with no error text.
            PNConnection pnConnection = connection as PNConnection;
            if (pnConnection != null)
            {
                // Under WPF's default validation step, the value is the raw proposed input, such
                // as the TextBox string, before any conversion.
                valid = pnConnection.InvokePropertyChanged(propertyName, value, out errorText);
            }

            return new ValidationResult(valid, errorText);
        }
    }
}
