/*
 * Turns a Boolean enabled flag into a double for one-way WPF bindings. True gives 1 and false
 * gives the value fixed at construction, so a disabled element can be dimmed by any amount from 0
 * to 1. ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using Tortadex.Common.Diagnostics;

namespace Tortadex.PrinterExtension.DataConverter
{
    public class DisabledHotkeyConverter : IValueConverter
    {
        private double _disabledValue = 1;

        public DisabledHotkeyConverter(double disabledValue)
        {
            // Both ends of the range are allowed, so 0 and 1 pass, while 1.2 or -0.1 throw.
            if (disabledValue < 0 || disabledValue > 1)
            {
                throw new ArgumentOutOfRangeException("disabledValue", @"The disabled value must be between 0 and 1.");
            }

            _disabledValue = disabledValue;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is bool))
            {
                Log.Msg(LogLevel.Error, @"Error: Value type should be a Boolean");
                throw new InvalidOperationException("Invalid value type, value should be of type Boolean");
            }

            if (targetType != typeof (double))
            {
                Log.Msg(LogLevel.Error, "Error: Target type should be a Double");
                throw new InvalidOperationException("Invalid target type, target should be of type Double");
            }

            var isEnabled = (bool) value;
            // The conditional promotes the int literal 1 to double, so the boxed result is always
            // a double. With 0.4 configured, false yields 0.4.
            return isEnabled ? 1 : _disabledValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
