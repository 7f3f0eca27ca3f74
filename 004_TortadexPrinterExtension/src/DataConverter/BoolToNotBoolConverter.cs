using System;
using System.Windows.Data;
using Tortadex.Common.Diagnostics;

namespace Tortadex.PrinterExtension.DataConverter
{
    /// <summary>
    /// This class implements the Converter interface to convert a boolean to a not boolean
    /// </summary>
    [ValueConversion(typeof (bool), typeof (bool))]
    public class BoolToNotBoolConverter : IValueConverter
    {
        /// <summary>
        /// Convert from Boolean to "not Boolean" value
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof (bool) && targetType != typeof (bool?))
            {
                Log.Msg(LogLevel.Warn, "Target type is not bool");
                throw new InvalidOperationException("BoolToNotBoolConverter: The target must be a boolean");
            }
            return !(bool) value;
        }
        /// <summary>
        /// Convert from Boolean to "not Boolean" value
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof (bool))
            {
                Log.Msg(LogLevel.Warn, "Target type is not bool");
                throw new InvalidOperationException("BoolToNotBoolConverter: The target must be a boolean");
            }
            return !(bool) value;
        }
    }
}
