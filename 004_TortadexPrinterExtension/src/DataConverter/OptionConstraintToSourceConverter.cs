/*
 * Multi-binding converter that gives the small warning icon when the second bound value is true,
 * and no image otherwise. It needs at least two values, and only the second one is read.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Tortadex.Common.Diagnostics;

namespace Tortadex.PrinterExtension.DataConverter
{
    public class OptionConstraintToSourceConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(ImageSource))
            {
                Log.Msg(LogLevel.Warn, "Target type is not ImageSource");
                throw new InvalidOperationException("OptionConstraintToSourceConverter: The target must be a ImageSource");
            }

            if (values == null || values.Length < 2)
            {
                Log.Msg(LogLevel.Warn, string.Format("OptionConstraintToSourceConverter: Unexpected number of values: {0}.", values));
                throw new InvalidOperationException("OptionConstraintToSourceConverter: Unexpected number of values");
            }

            try
            {
                // Unboxing a non-bool value, such as an unset binding value, raises
                // InvalidCastException, which is silently turned into a null result. A null value
                // instead raises NullReferenceException, which is logged at error level before
                // null is returned.
                bool isWarnCO = (bool)values[1];
                if (isWarnCO)
                {
                    return Application.Current.Resources["warnIcon16Source"];
                }
            }
            catch (InvalidCastException)
            {
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Err, ex, "");
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            Log.Msg(LogLevel.Warn, "ConvertBack method is not supported");
            throw new NotImplementedException("OptionConstraintToSourceConverter: The ConvertBack Operation is not supported");
        }

    }

}
