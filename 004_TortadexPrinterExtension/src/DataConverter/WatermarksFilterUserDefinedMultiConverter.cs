/*
 * Filters a bound watermark sequence on a Boolean switch: true keeps only User watermarks, and
 * false passes the sequence through unchanged. The target must be exactly the non-generic
 * IEnumerable, and the two values must be a watermark sequence then a bool, or it logs and throws.
 */
using Tortadex.Common.Diagnostics;
using Tortadex.Common.WatermarkManagement;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Tortadex.PrinterExtension.DataConverter
{
    public sealed class WatermarksFilterUserDefinedMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(System.Collections.IEnumerable))
            {
                Log.Msg(LogLevel.Error, "Target type is not IEnumerable");
                throw new InvalidOperationException("WatermarksFilterUserDefinedMultiConverter: The target must be a IEnumerable");
            }

            if (values.Count() == 2)
            {
                var watermarks = values[0] as IEnumerable<IReadOnlyWatermark>;
                // The as-cast to bool? accepts a boxed bool and gives null for anything else,
                // including a null binding value, which then throws below.
                var boolCondition = values[1] as bool?;

                if(watermarks != null && boolCondition != null)
                {
                    if (boolCondition != null)
                    {
                        if (boolCondition.Value)
                        {
                            // Where is lazy, so the filter runs each time the result is enumerated
                            // and reflects later changes to the source. For [User A, Admin B] it
                            // yields only A.
                            return watermarks.Where(x => x.Source.Equals(WatermarkType.User));
                        }
                        else
                        {
                            // The same sequence instance is returned, not a copy.
                            return watermarks;
                        }
                    }
                }
                else
                {
                    Log.Msg(LogLevel.Error, "The source values are of incorrect types");
                    throw new ArgumentException("WatermarksFilterUserDefinedMultiConverter: The sources must be of the types IEnumerable<IReadOnlyWatermark> and bool");
                }
            }
            else
            {
                Log.Msg(LogLevel.Error, "Incorrect number of parameters");
                throw new ArgumentException("WatermarksFilterUserDefinedMultiConverter: Should have exactly two parameters");
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("WatermarksFilterUserDefinedMultiConverter: ConvertBack not supported");
        }
    }
}
