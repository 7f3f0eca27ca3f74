using Tortadex.Common.Diagnostics;
using Tortadex.PrinterExtension.Status;
using System;
using System.Windows.Data;
using System.Windows.Media;
using Diag = System.Diagnostics;

namespace Tortadex.PrinterExtension.DataConverter
{
    /// <summary>
    /// Converts a toner color to the brush of that name. 
    /// </summary>
    public class TonerColorConverter : IValueConverter
    {
        /// <summary>
        /// Return a converted brush
        /// </summary>
        /// <param name="value">toner color for converting</param>
        /// <param name="targetType">type for converting</param>
        /// <param name="parameter">using in case of need more parameters for converting.don't used</param>
        /// <param name="culture">culture information</param>
        /// <returns>converted brush</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(Brush))
            {
                Log.Msg(LogLevel.WARNING, "TonerColorConverter: TargetType should be of type Brush");
                throw new InvalidOperationException();
            }

            TonerColor tc = (TonerColor)value;
            return new BrushConverter().ConvertFromInvariantString(tc.ToString());
        }

        /// <summary>
        /// Doesn't support convertion back from brush to Enum
        /// </summary>
        /// <param name="value">object to convert</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">using in case of need more parameters for converting</param>
        /// <param name="culture">culture information</param>
        /// <returns>not supported</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Log.Msg(LogLevel.WARNING, "ConvertBack method is not supported");
            throw new NotImplementedException("TonerColorConverter: The ConvertBack Operation is not supported");
        }
    }
}
