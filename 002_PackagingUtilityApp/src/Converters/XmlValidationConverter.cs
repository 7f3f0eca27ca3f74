/*
 * Converts between escaped XML text in the source and plain text on screen: display unescapes
 * entities, and edits are escaped again on the way back.
 */
using System;
using System.Windows.Data;
using PackagingUtility.App.Common;
using System.Security;

namespace PackagingUtility.App.Converters
{
    /// <summary>
    /// Xml Validation Converter
    /// </summary>
    public class XmlValidationConverter : IValueConverter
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

            string str = value as string;

            try
            {
                // Wrapping the string in a dummy element lets SecurityElement parse its entities,
                // and reading Text returns it unescaped, so "a &amp; b" shows as "a & b". If
                // parsing throws, the original string is shown.
                str = SecurityElement.FromString("<test>" + str + "</test>").Text;

            }
            catch (Exception)
            {
            }
            return str;
        }

        /// <summary>
        /// Convert the value back
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string str = value as string;
            // Replaces <, >, quotes, apostrophes and & with entities, so "a & b" is stored as "a
            // &amp; b".
            str = SecurityElement.Escape(str);
            return str;
        }
    }
}
