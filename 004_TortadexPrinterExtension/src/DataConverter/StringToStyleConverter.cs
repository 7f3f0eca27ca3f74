/*
 * Multi-binding converter that resolves a Style by resource key. values[0] supplies the element
 * whose resource scope is searched, from the element up through its ancestors to the application.
 * values[1] supplies the key.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Tortadex.Common.Diagnostics;

namespace Tortadex.PrinterExtension.DataConverter
{
    /// <summary>
    /// This class implements the Converter interface to convert a string names to a Key resource
    /// </summary>
    [ValueConversion(typeof(FrameworkElement), typeof(Style))]
    public class StringToStyleConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert from string value to a key style
        /// </summary>
        public object Convert(object[] values, System.Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(Style))
            {
                Log.Msg(LogLevel.Warn, "Target type is not Style");
                throw new InvalidOperationException("StringToStyleConverter: The target must be a Style");
            }

            if (values == null || values.Length < 2)
            {
                Log.Msg(LogLevel.Warn, string.Format("StringToStyleConverter: Unexpected number of values: {0}.", values));
                throw new InvalidOperationException("StringToStyleConverter: Unexpected number of values");
            }

            // Wrong types or nulls give a null style rather than an exception; only a null or
            // short values array throws.
            FrameworkElement element = values[0] as FrameworkElement;
            string name = values[1] as string;

            if (name == null || element == null)
            {
                return null;
            }

            // The cast throws InvalidCastException if the key exists but names a resource that is
            // not a Style.
            Style myStyle = (Style)element.TryFindResource(name);
            if (myStyle == null)
            {
                // When the named key is not found, the MyDefaultStyleName resource is used; if
                // that is missing too, null is returned.
                myStyle = (Style)element.TryFindResource("MyDefaultStyleName");
            }

            return myStyle;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            Log.Msg(LogLevel.Warn, "ConvertBack method is not supported");
            throw new NotImplementedException("StringToStyleConverter: The ConvertBack Operation is not supported");
        }

    }
}
