/*
 * Converts a bound list of MSI applications into one without repeats, as MsiEqualityComparer
 * judges them; the binding can only run one way, since converting back throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using PackagingUtility.App.Common;

namespace PackagingUtility.App.Converters
{
    /// <summary>
    /// Leaves one MSI application per upgrade code (the first) in a list of applications.
    /// </summary>
    public class DistinctConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IEnumerable<MsiApplicationInfo> apps = value as IEnumerable<MsiApplicationInfo>;
            // Any other value, null included, gives an empty sequence instead of an error, so the
            // bound list shows nothing.
            if (apps == null)
            {
                return Enumerable.Empty<MsiApplicationInfo>();
            }
            // Distinct keeps the first of each group of equal items, in list order; ToList runs it
            // once here.
            return apps.Distinct(new MsiEqualityComparer()).ToList();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
