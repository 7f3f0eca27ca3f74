using Tortadex.Common.Diagnostics;
using System;
using System.Windows.Data;
using Diag = System.Diagnostics;

namespace Tortadex.PrinterExtension.DataConverter
{
    public class PercentageToValueConverter : IValueConverter
    {
        /// <summary>
        /// Converts from int(percentagem) to value, by multiplying the percentage by a max value. 
        /// 50 / 100 * 500 = 250 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter">max value for the convertion</param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(double))
            {
                Log.Msg(LogLevel.WARNING, "TonerLevelToSizeConverter: TargetType should be a Double");
                throw new InvalidOperationException();
            }

            int percentage = (int)value;
            int totalValue = System.Convert.ToInt32((double)parameter);

            if (percentage < 0 || totalValue <= 0)
            {
                Log.Msg(LogLevel.ERROR, "Invalid Percentage {0} or total {1} values", percentage, totalValue);
                return 0;
            }

            return System.Convert.ToDouble((totalValue * percentage) / 100);
        }

        /// <summary>
        /// Not supported operation
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Log.Msg(LogLevel.WARNING, "ConvertBack method is not supported");
            throw new NotImplementedException("TonerLevelToSizeConverter: The ConvertBack Operation is not supported");
        }
    }
}
