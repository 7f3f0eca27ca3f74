/*
 * Decides the visibility of two related elements from one binding, using a watermark sequence and
 * a Boolean switch, with the parameter naming the element asked about. When the switch is on and
 * there are no User watermarks, "ErrorTextBox" is shown and "ListBox" is hidden; in every other
 * case it is the reverse. The default is Collapsed, which also covers unrecognised parameters and
 * values of the wrong types.
 */
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features.Watermark;
using Tortadex.Common.WatermarkManagement;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Tortadex.PrinterExtension.DataConverter
{
    public sealed class WatermarksUserMultiVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(Visibility))
            {
                Log.Msg(LogLevel.Error, "Target type is not Visibility");
                throw new InvalidOperationException("WatermarksUserMultiVisibilityConverter: The target must be a Visibility");
            }

            var visibility = Visibility.Collapsed;

            // A null parameter also fails this test, so it throws the same parameter-count error
            // as a wrong number of values.
            if (values.Count() == 2 && parameter != null)
            {
                var source = values[0] as IEnumerable<IReadOnlyWatermark>;
                var boolCondition = values[1] as bool?;

                // Values of the wrong types skip the logic and leave the result Collapsed instead
                // of throwing.
                if (source != null && boolCondition != null)
                {
                    if (boolCondition != null)
                    {
                        var count = source.Where(x => x.Source.Equals(WatermarkType.User)).Count();

                        // For example, two Admin watermarks with the switch on give a count of 0,
                        // so the error box shows. With the switch off, the list box shows even
                        // though it would be empty.
                        if (count <= 0 && boolCondition.Value)
                        {
                            if (parameter.Equals("ErrorTextBox"))
                            {
                                visibility = Visibility.Visible;
                            }
                            else if (parameter.Equals("ListBox"))
                            {
                                visibility = Visibility.Collapsed;
                            }
                        }
                        else
                        {
                            // This branch is reached when User watermarks exist or the switch is
                            // off.
                            if (parameter.Equals("ErrorTextBox"))
                            {
                                visibility = Visibility.Collapsed;
                            }
                            else if (parameter.Equals("ListBox"))
                            {
                                visibility = Visibility.Visible;
                            }
                        }
                    }
                    else
                    {
                        Log.Msg(LogLevel.Error, "The source values are of incorrect types");
                        throw new ArgumentException("WatermarksUserMultiVisibilityConverter: The sources must be of the types IEnumerable<IReadOnlyWatermark> and bool");
                    }
                }
            }
            else
            {
                Log.Msg(LogLevel.Error, "Incorrect number of parameters");
                throw new ArgumentException("WatermarksUserMultiVisibilityConverter: Should have exactly two parameters");
            }

            return visibility;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("WatermarksUserMultiVisibilityConverter: ConvertBack not supported");
        }
    }
}
