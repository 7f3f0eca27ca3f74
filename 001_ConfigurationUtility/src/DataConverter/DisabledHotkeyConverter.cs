/*
 * Turns a bool into an opacity for WPF binding: true gives full opacity 1.0 and false gives the
 * level chosen at construction, so a disabled hotkey box is drawn faded. Converting back is not
 * supported and throws.
 */
using ConfigurationUtility.LoggingSystem;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ConfigurationUtility.DataConverter
{
    public class DisabledHotkeyConverter : IValueConverter
    {
        private double _disabledValue = 1.0;
        /// <summary>
        /// Class to convert hotkey state to opacity, so that hotkey box becomes faded when disabled.
        /// </summary>
        /// <param name="disabledValue">value between 0 to 1, it decides degradation level of hotkey box</param>
        public DisabledHotkeyConverter(double disabledValue)
        {
            // Both ends are allowed: 0.0 hides a disabled box fully, while 1.0 leaves it
            // unchanged.
            if (disabledValue < 0.0 || disabledValue > 1.0)
            {
                throw new ArgumentOutOfRangeException("disabledValue", "The disabled value must be between 0 and 1.");
            }
            this._disabledValue = disabledValue;
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is bool))
            {
                Log.Msg(LogLevel.Error, "Error: Value type should be a Boolean");
                throw new InvalidOperationException("Invalid value type, value should be of type Boolean");
            }

            // Only a double target is accepted, which is what an Opacity binding asks for.
            if (targetType != typeof(double))
            {
                Log.Msg(LogLevel.Error, "Error: Target type should be a Double");
                throw new InvalidOperationException("Invalid target type, target should be of type Double");
            }

            // Example: with disabledValue 0.4, false yields 0.4 and true yields 1.0.
            return ((bool)value == true) ? 1.0 : this._disabledValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
