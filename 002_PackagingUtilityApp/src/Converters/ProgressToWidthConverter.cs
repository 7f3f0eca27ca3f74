/*
 * Multi-binding converter that turns a percentage (first value) and a full width (second value)
 * into the width of a progress fill, floored to whole units.
 */
using System;
using System.Windows.Data;

namespace PackagingUtility.App.Converters
{
    /// <summary>
    /// Multi Value Converter
    /// </summary>
    public class ProgressToWidthConverter: IMultiValueConverter
    {
        /// <summary>
        /// Converts the specified values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public object Convert(object[] values, Type targetType,
      object parameter, System.Globalization.CultureInfo culture)
        {
            // If the first value is not a boxed int, the cast fails and this 100 stays, so the bar
            // is drawn full.
            int intPercentage = 100;

            try
            {
                intPercentage = (int)values[0];
            }
            catch (InvalidCastException)
            {
            }

            double completeWidth = (double)values[1];
            double displayWidth = Math.Floor((completeWidth * ((double)intPercentage / 100.0)));
            // Example: a width of 200 at 50% gives Floor(100) = 100, and at 37% gives 74; at
            // exactly 100% it gives 196, four units short of the full width.
            return intPercentage == 100 ? displayWidth-4 : displayWidth;
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
      object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException(
          "ProgressToWidthConverter ConvertBack not supported");
        }
    }
}
