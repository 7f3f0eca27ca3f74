using System;
using System.Collections.Generic;
using System.Linq;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;

namespace Tortadex.Common.WatermarkManagement.Properties
{
    /// <summary>
    /// Horizontal position of a watermark: fixed Left/Right, or Near/Far, which follow the reading direction.
    /// </summary>
    public static class WatermarkHorizontalAlignment
    {
        public static readonly BaseData Left = new BaseData("Left", ResourceSystem.GetString("WatermarkHorizontalAlignmentLeftName"));
        public static readonly BaseData Center = new BaseData("Center", ResourceSystem.GetString("WatermarkHorizontalAlignmentCenterName"));
        public static readonly BaseData Right = new BaseData("Right", ResourceSystem.GetString("WatermarkHorizontalAlignmentRightName"));
        public static readonly BaseData Near = new BaseData("Near", ResourceSystem.GetString("WatermarkHorizontalAlignmentNearName"));
        public static readonly BaseData Far = new BaseData("Far", ResourceSystem.GetString("WatermarkHorizontalAlignmentFarName"));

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
                yield return Left;
                yield return Center;
                yield return Right;
                yield return Near;
                yield return Far;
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
