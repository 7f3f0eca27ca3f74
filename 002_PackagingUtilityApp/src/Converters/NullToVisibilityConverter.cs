/*
 * Binding converter that shows an element only while the bound value is null and collapses it
 * otherwise; the reverse direction hands the value back unchanged.
 */
using System;
using System.Windows;
using System.Windows.Data;
using PackagingUtility.App.Common;

namespace PackagingUtility.App.Converters
{
    /// <summary>
    /// A Generic Null To Visibility Converter
    /// </summary>
    public class NullToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any non-null value, even an empty string or a boxed zero, gives Collapsed, and
            // Collapsed takes the element out of layout rather than just hiding it.
            return value == null ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
