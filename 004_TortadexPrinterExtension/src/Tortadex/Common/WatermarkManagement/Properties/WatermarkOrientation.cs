using System;
using System.Collections.Generic;
using System.Linq;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;

namespace Tortadex.Common.WatermarkManagement.Properties
{
    /// <summary>
    /// Direction of a watermark's text: along the page diagonal, horizontal, or at a manual angle.
    /// </summary>
    public static class WatermarkOrientation
    {
        public static readonly BaseData Horizontal = new BaseData("Horizontal", ResourceSystem.GetString("WatermarkOrientationHorizontalName"));
        public static readonly BaseData Diagonal = new BaseData("Diagonal", ResourceSystem.GetString("WatermarkOrientationDiagonalName"));
        public static readonly BaseData Manual = new BaseData("Manual", ResourceSystem.GetString("WatermarkOrientationManualName"));

        /// <summary>
        /// The value of a new watermark.
        /// </summary>
        public static BaseData Default
        {
            get { return Diagonal; }
        }

        public static IEnumerable<BaseData> Options
        {
            get
            {
                yield return Horizontal;
                yield return Diagonal;
                yield return Manual;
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
