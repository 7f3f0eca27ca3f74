/*
 * Picks the label shown for a device: its series name when one is set, otherwise its model name.
 */
using System;
using System.Windows.Data;
using PackagingUtility.App.Common;
using System.Globalization;

namespace PackagingUtility.App.Converters
{
    /// <summary>
    /// Series Model Converter
    /// </summary>
    public class SeriesModelConverter : IValueConverter
    {
        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Stays empty for a null value or for anything that is not a DeviceInfo.
            var seriesNames = "";
            var device = value as DeviceInfo;
            if (device != null)
            {
                // Both a null and an empty series name fall back to the model name; for example,
                // series "" with model "M" shows "M", while series "S" shows "S" whatever the
                // model is.
                if (device.SeriesName != null && device.SeriesName.Length > 0)
                    seriesNames = device.SeriesName;
                else
                    seriesNames = device.ModelName;
            }
            return seriesNames;
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>the original value</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Passes the edited text straight back without mapping it to a device.
            return value;
        }

    }
}
