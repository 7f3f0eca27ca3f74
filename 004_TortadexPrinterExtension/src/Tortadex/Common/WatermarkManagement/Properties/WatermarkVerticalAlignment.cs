/*
 * Defines the three vertical alignment options, with Center as the default; FromId and
 * IsValidObject both check against the private option array through WatermarkValues.
 */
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

        private static readonly BaseData[] _options = { Top, Center, Bottom };

        /// <summary>
        /// The value of a new watermark.
        /// </summary>
        public static BaseData Default
        {
            get { return Center; }
        }

        /// <summary>
        /// Ids match ignoring case: "BOTTOM" returns Bottom, and an unmatched id returns null.
        /// </summary>
        public static BaseData FromId(string id)
        {
            return WatermarkValues.FromId(_options, id);
        }

        /// <summary>
        /// Only a BaseData whose id is among the options passes; a plain string such as "Top"
        /// fails.
        /// </summary>
        public static bool IsValidObject(object value)
        {
            return WatermarkValues.IsOption(_options, value);
        }
    }
}
