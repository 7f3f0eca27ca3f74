using System;
using System.Collections.Generic;
using System.Linq;
using Tortadex.Common.Features;

namespace Tortadex.Common.WatermarkManagement.Properties
{
    /// <summary>
    /// The checks the watermark setting descriptors share: one of a fixed list of options, or a
    /// whole number within a range.
    /// </summary>
    internal static class WatermarkValues
    {
        /// <summary>
        /// The option with this id (in any case), or null.
        /// </summary>
        internal static BaseData FromId(IEnumerable<BaseData> options, string id)
        {
            return options.FirstOrDefault(o => string.Equals(o.Id, id, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Accepts one of the options (by id).
        /// </summary>
        internal static bool IsOption(IEnumerable<BaseData> options, object value)
        {
            BaseData data = value as BaseData;
            return data != null && FromId(options, data.Id) != null;
        }

        /// <summary>
        /// Accepts a whole number from minimum to maximum.
        /// </summary>
        internal static bool IsInRange(object value, int minimum, int maximum)
        {
            return value is int && (int)value >= minimum && (int)value <= maximum;
        }
    }
}
