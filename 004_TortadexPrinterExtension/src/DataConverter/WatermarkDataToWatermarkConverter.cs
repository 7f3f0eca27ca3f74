using System;
using System.Globalization;
using System.Windows.Data;
using Tortadex.Common.Features;
using Tortadex.Common.WatermarkManagement;

namespace Tortadex.PrinterExtension.DataConverter
{
    /// <summary>
    /// Converts the watermark chosen in a watermark feature view (a WatermarkData: the id the
    /// ticket holds and the name) to the watermark itself, so that a preview can show it. Null for
    /// a watermark the WatermarkManager does not know.
    /// </summary>
    [ValueConversion(typeof(BaseData), typeof(IReadOnlyWatermark))]
    public class WatermarkDataToWatermarkConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            BaseData data = value as BaseData;
            return (data == null) ? null : WatermarkManager.FindWatermark(data.Id);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("WatermarkDataToWatermarkConverter: ConvertBack is not supported");
        }
    }
}
