using System;
using System.Collections.Generic;
using System.Linq;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;

namespace Tortadex.Common.WatermarkManagement.Properties
{
    /// <summary>
    /// Whether a watermark is printed over or under the page content.
    /// </summary>
    public static class WatermarkLayering
    {
        public static readonly BaseData Overlay = new BaseData("Overlay", ResourceSystem.GetString("WatermarkLayeringOverlayName"));
        public static readonly BaseData Underlay = new BaseData("Underlay", ResourceSystem.GetString("WatermarkLayeringUnderlayName"));

        /// <summary>
        /// The value of a new watermark.
        /// </summary>
        public static BaseData Default
        {
            get { return Overlay; }
        }

        public static IEnumerable<BaseData> Options
        {
            get
            {
                yield return Overlay;
                yield return Underlay;
            }
        }

        /// <summary>
        /// The option with this id, or null.
        /// </summary>
        public static BaseData FromId(string id)
        {
            return Options.FirstOrDefault(o => string.Equals(o.Id, id, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Accepts one of the options (by id).
        /// </summary>
        public static bool IsValidObject(object value)
        {
            BaseData data = value as BaseData;
            return data != null && FromId(data.Id) != null;
        }
    }
}
