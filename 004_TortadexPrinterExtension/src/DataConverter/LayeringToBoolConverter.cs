using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.Common.WatermarkManagement.Properties;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Tortadex.PrinterExtension.DataConverter
{
    /// <summary>
    /// Convert a layering value to a boolean
    /// </summary>
    [ValueConversion(typeof(BaseData), typeof(bool?))]
    public class LayeringToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Convert a layering value to a boolean
        /// </summary>
        /// <param name="value">The current layering value</param>
        /// <param name="targetType">bool</param>
        /// <param name="parameter">WatermarkLayering</param>
        /// <param name="culture">not used</param>
        /// <returns>True if the layering value matches the provided layering</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(bool?))
            {
                Log.Msg(LogLevel.Error, "Target type is not bool");
                throw new InvalidOperationException("LayeringToBoolConverter: The target must be a boolean");
            }

            if (value == null || parameter == null)
            {
                return false;
            }

            BaseData val = (BaseData)value;

            BaseData param = (BaseData)parameter;

            if (val.Id.Equals(param.Id))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Convert a boolean back to a layering value
        /// </summary>
        /// <param name="value">boolean</param>
        /// <param name="targetType">not used</param>
        /// <param name="parameter">WatermarkLayering</param>
        /// <param name="culture">not used</param>
        /// <returns>The provided layering if the value is true, otherwise the opposite layering</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool)value)
            {
                return parameter;

            }
            BaseData param = (BaseData)parameter;
            if (param.Id.Equals(WatermarkLayering.Overlay.Id))
            {
                return WatermarkLayering.Underlay;
            }
            else
            {
                return WatermarkLayering.Overlay;
            }
        }
    }
}
