/*
 * Replaces every "{0}" in a bound string with "rtl" or "ltr", depending on whether the current
 * localization is right-to-left.
 */
using System;
using System.Windows.Data;
using PackagingUtility.App.Models;
using PackagingUtility.App.Common;

namespace PackagingUtility.App.Converters
{
    /// <summary>
    /// Xaml Element Alignment Converter
    /// </summary>
    public class RTLConverter : IValueConverter
    {
        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public object Convert(object value, Type targetType,
      object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-string value becomes null here; the Replace call then throws, the error is
            // logged, and null is returned.
            var content = value as string;
            try
            {
                // Direction is read anew on every conversion.
                var model = LocalizationModel.Current;
                // Example: "arrow_{0}.png" becomes "arrow_rtl.png" for a right-to-left language
                // and "arrow_ltr.png" otherwise; a string without "{0}" comes back unchanged.
                if (model.IsRtl)
                    return content.Replace("{0}", "rtl");
                return content.Replace("{0}", "ltr");
            }
            catch (Exception ex)
            {
                Logger.Current.Error(ex.Message);
            }

            return content;
        }

        /// <summary>
        /// Convert the value back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public object ConvertBack(object value, Type targetType,
      object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way use is supported; converting back throws.
            throw new NotImplementedException();
        }
    }
}
