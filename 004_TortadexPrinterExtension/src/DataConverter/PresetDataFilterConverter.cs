/*
 * Filters a sequence of PresetData by the parameter string "All", "User" or "Predefined" and drops
 * null entries. It returns a new list, so the result is a snapshot rather than a live view.
 */
using Tortadex.Common.Presets;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Tortadex.PrinterExtension.DataConverter
{
    public sealed class PresetDataFilterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Matching by type name accepts the non-generic IEnumerable. A generic IEnumerable
            // target has a backtick suffix in its name and is rejected.
            if (targetType != null && targetType.Name.Equals("IEnumerable"))
            {
                var vals = value as IEnumerable<PresetData>;
                // The list starts empty, so a value that is not a PresetData sequence, or an
                // unrecognised parameter, yields an empty list instead of null.
                IReadOnlyCollection<PresetData> data = new List< PresetData>();
                if (vals != null)
                {
                    if (parameter.Equals("All"))
                    {
                        data = vals.Where(x => x != null).ToList();
                    }
                    else if (parameter.Equals("User"))
                    {
                        data = vals.Where(x => x != null && x.Source == PresetType.User).ToList();
                    }
                    else if (parameter.Equals("Predefined"))
                    {
                        // Predefined means any source other than User.
                        data = vals.Where(x => x != null && x.Source != PresetType.User).ToList();
                    }
                }

                return data;
            }

            throw new InvalidOperationException("PresetDataFilterConverter: The target must be a IEnumerable");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("PresetDataFilterConverter: The ConvertBack Operation is not supported");
        }
    }
}
