using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Tortadex.PrinterExtension.DataConverter
{
    /// <summary>
    /// Convert an orientation to a boolean
    /// </summary>
    [ValueConversion(typeof(BaseData), typeof(bool?))]
    public class OrientationToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Convert an orientation to a boolean
        /// </summary>
        /// <param name="value">The current orientation</param>
        /// <param name="targetType">bool</param>
        /// <param name="parameter">The orientation to compare with</param>
        /// <param name="culture">not used</param>
        /// <returns>True if the orientation matches the provided orientation</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(bool?))
            {
                Log.Msg(LogLevel.Error, "Target type is not bool");
                throw new InvalidOperationException("OrientationToBoolConverter: The target must be a boolean");
            }

            if (value == null || parameter == null)
            {
                return false;
            }

            BaseData val = (BaseData)value;

            BaseData param = (BaseData)parameter;

            if(val.Id.Equals(param.Id))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Convert a boolean back to an orientation
        /// </summary>
        /// <param name="value">boolean</param>
        /// <param name="targetType">not used</param>
        /// <param name="parameter">The orientation to return when the value is true</param>
        /// <param name="culture">not used</param>
        /// <returns>The provided orientation if the value is true, otherwise Binding.DoNothing</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool)value)
            {
                return parameter;
            }

            return Binding.DoNothing;
        }
    }
}
