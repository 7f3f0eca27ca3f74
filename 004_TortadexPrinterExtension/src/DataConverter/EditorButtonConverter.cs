/*
 * Decides from an int and a string bound together whether an editor button is active, and only a
 * zero int with visible text gives true. Inputs are checked for count and type before use, and any
 * mismatch is logged and thrown rather than converted.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Tortadex.Common.Diagnostics;

namespace Tortadex.PrinterExtension.DataConverter
{
    public sealed class EditorButtonConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(bool))
            {
                Log.Msg(LogLevel.Error, "Target type is not Boolean");
                throw new InvalidOperationException("EditorButtonConverter: The target must be a Boolean.");
            }

            // A null string fails the is-string test, so it throws here instead of reaching the
            // whitespace check.
            if ((values.Length != 2) || !(values[0] is int) || !(values[1] is string))
            {
                Log.Msg(LogLevel.Error, "Invalid source type(s).");
                throw new InvalidOperationException("EditorButtonConverter: Must supply an int and a string to convert.");
            }

            try
            {
                var isSelected = (int)values[0];
                var buttonText = (string)values[1];

                // For example, (0, "Edit") gives true, while (1, "Edit") or (0, "  ") fall through
                // to false.
                if (isSelected == 0 && !string.IsNullOrWhiteSpace(buttonText))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                Log.Msg(LogLevel.Error, "Source types could not be converted to Boolean");
                throw;
            }

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
