/*
 * Applies FormatString to a bound value, and on the way back strips the surrounding format text
 * with a regex. With no FormatString, both directions pass the value through unchanged.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Data;

namespace Tortadex.PrinterExtension.DataConverter
{
    public class StringFormatConverter : IValueConverter
    {
        //Formats the string to a specific string format.
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (FormatString == null)
            {
                return value;
            }

            return String.Format(FormatString, value);
        }

        //Converts the string from the specified format to the proper format.
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (FormatString == null)
            {
                return value;
            }

            // A null character is formatted in to mark where the value sits, the rest is escaped,
            // and the marker becomes a named capture group. For example, "{0} pt" yields a pattern
            // that matches "12 pt" and captures "12".
            var formatString = string.Format(@"^{0}$", Regex.Escape(String.Format(FormatString, "\0")).Replace("\0", @"(?<Value>.*)"));
            var regex = new Regex(formatString);
            var match = regex.Match(value as string);
            if (match.Success)
            {
                var newValue = match.Groups[@"Value"].Value;
                return newValue;
            }

            return value;
        }

        public string FormatString { get; set; }
    }
}
