/*
 * Produces a preview of watermark body text from a tooltip TextBlock and the body string. As a
 * side effect, it shows the tooltip when the preview differs from the body.
 */
using Tortadex.PrinterExtension.WatermarkManagement;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Tortadex.PrinterExtension.DataConverter
{
    public sealed class WatermarkDynamicTextConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if(values == null || values.Count() != 2 || targetType != typeof(string))
            {
                throw new InvalidOperationException("WatermarkDynamicTextConverter: Invalid arguments");
            }

            var lToolTip = values[0] as TextBlock;
            var lBodyString = values[1] as string;

            var lOutput = string.Empty;

            if (lToolTip != null && !string.IsNullOrEmpty(lBodyString))
            {
                // WatermarkTokens supplies the preview, which is used only when it is non-empty
                // and differs from the body. Text with nothing to expand therefore gives an empty
                // string.
                var lPreview = WatermarkTokens.GetPreviewText(lBodyString);

                if (!lPreview.Equals(lBodyString) && !string.IsNullOrEmpty(lPreview))
                {
                    lOutput = lPreview;
                    // Visibility is only ever set to Visible here, so when there is no preview the
                    // tooltip keeps whatever state it had.
                    lToolTip.Visibility = Visibility.Visible;
                }
            }

            return lOutput;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("WatermarkDynamicTextConverter: The ConvertBack Operation is not supported");
        }
    }
}
