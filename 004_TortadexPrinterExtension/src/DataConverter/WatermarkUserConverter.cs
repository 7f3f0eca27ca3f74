/*
 * Reports whether a watermark was defined by the user, as either Visibility or bool depending on
 * the binding target. A User source gives Visible or true, any other source gives Collapsed or
 * false, and a null value is treated as not a user watermark. Other target types and non-watermark
 * values are logged and thrown.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.WatermarkManagement;

namespace Tortadex.PrinterExtension.DataConverter
{
    public class WatermarkUserConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(Visibility) && targetType != typeof(bool))
            {
                Log.Msg(LogLevel.Error, "Error: Target type should be a Visibility or Boolean");
                throw new InvalidOperationException("Invalid target type, target should be a Visibility or Boolean");
            }

            if (value != null)
            {
                // Any non-null value must implement IReadOnlyWatermark, and a wrong type throws
                // rather than falling back to hidden.
                var activeWatermark = value as IReadOnlyWatermark;
                if (activeWatermark == null)
                {
                    Log.Msg(LogLevel.Error, "Error: Value type should be a IReadOnlyWatermark");
                    throw new InvalidOperationException("Invalid value type, value should be of type IReadOnlyWatermark");
                }

                if (targetType == typeof(Visibility))
                {
                    return (activeWatermark.Source == WatermarkType.User) ? Visibility.Visible : Visibility.Collapsed;
                }

                return (activeWatermark.Source == WatermarkType.User);
            }

            // With no watermark bound, the element is hidden or the flag is false.
            if (targetType == typeof(Visibility))
            {
                return Visibility.Collapsed;
            }
            if (targetType == typeof(bool))
            {
                return false;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
