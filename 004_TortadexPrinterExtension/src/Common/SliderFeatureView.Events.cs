/*
 * The second part of SliderFeatureView<T>: follows the view's own property changes. A new item
 * list sets the slider range from the items whose display names are numbers; a new selection
 * moves the slider to the number in its display name. Items with other names (such as a
 * "use printer setting" option) do not count for the range and leave the slider where it is.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Tortadex.Common.Diagnostics;

namespace Tortadex.PrinterExtension.Common
{
    public partial class SliderFeatureView<T>
    {
        void SliderFeatureView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Items"))
            {
                double[] values = (Items == null)
                    ? new double[0]
                    : Items.Select(x => ParseSliderValue(x.DisplayName)).Where(x => !double.IsNaN(x)).ToArray();

                if (values.Length > 0)
                {
                    MinValue = values.Min();
                    MaxValue = values.Max();
                }

                Log.Msg(LogLevel.Verbose, "Slider range {0} - {1}", MinValue, MaxValue);
            }
            else if (e.PropertyName.Equals("Selection"))
            {
                double value = (Selection == null) ? double.NaN : ParseSliderValue(Selection.DisplayName);

                Log.Msg(LogLevel.Verbose, "PropertyName = {0} value={1}", "Selection", value);

                if (!double.IsNaN(value))
                {
                    SliderValue = value;
                }
            }
        }

        static double ParseSliderValue(string displayName)
        {
            double value;
            return double.TryParse(displayName, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : double.NaN;
        }
    }
}
