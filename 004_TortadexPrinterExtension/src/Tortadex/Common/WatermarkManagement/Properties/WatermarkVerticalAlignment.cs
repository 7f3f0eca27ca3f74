using System;
using System.Collections.Generic;
using System.Linq;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;

namespace Tortadex.Common.WatermarkManagement.Properties
{
    /// <summary>
    /// Vertical position of a watermark.
    /// </summary>
    public static class WatermarkVerticalAlignment
    {
        public static readonly BaseData Top = new BaseData("Top", ResourceSystem.GetString("WatermarkVerticalAlignmentTopName"));
        public static readonly BaseData Center = new BaseData("Center", ResourceSystem.GetString("WatermarkVerticalAlignmentCenterName"));
        public static readonly BaseData Bottom = new BaseData("Bottom", ResourceSystem.GetString("WatermarkVerticalAlignmentBottomName"));

        /// <summary>
        /// The value of a new watermark.
        /// </summary>
        public static BaseData Default
        {
            get { return Center; }
        }

        public static IEnumerable<BaseData> Options
        {
            get
            {
                yield return Top;
                yield return Center;
                yield return Bottom;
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
