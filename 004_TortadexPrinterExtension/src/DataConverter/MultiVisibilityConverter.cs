using Diag = System.Diagnostics;

using System;

using System.Windows;
using System.Windows.Data;

using Tortadex.Common.Diagnostics;

namespace Tortadex.PrinterExtension.DataConverter
{
    /// <summary>
    /// Takes multiple boolean values, and outputs Visible if all of them are True,
    /// if any of the VALUES is FALSE, it'll return COLLAPSED
    /// </summary>
    public sealed class MultiVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts an array of booleans, into a visibility,
        /// if any of the values is false it'll return Collapsed
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(Visibility))
            {
                Log.Msg(LogLevel.WARNING, "Target type is not Visibility");
                throw new InvalidOperationException("MultiVisibilityConverter: The target must be a Visibility");
            }

            if (Array.Exists(values, x => x == null || x == DependencyProperty.UnsetValue))
            {
                return Visibility.Collapsed;
            }

            if (Array.Exists(values, x => !(x is bool) || !(x is bool?)))
            {
                Log.Msg(LogLevel.WARNING, "Source type could not be converted to Visibility");
                throw new ArgumentException("MultiVisibilityConverter: The source must be a Visibility, bool, or bool?.");
            }

            if (Array.TrueForAll(values, x => (bool)x))
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        /// <summary>
        /// Just not supported
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
