/*
 * Defines the five horizontal alignment options of a watermark, with Center as the default. Lookup
 * by id and validation both go through WatermarkValues against one private option array.
 */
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
        /// FromId and IsValidObject consult only this array, so an option field left out of it can
        /// neither be found by id nor pass validation.
        /// </summary>
        private static readonly BaseData[] _options = { Left, Center, Right, Near, Far };

        /// <summary>
        /// The value of a new watermark.
        /// </summary>
        public static BaseData Default
        {
            get { return Center; }
        }

        /// <summary>
        /// Ids match ignoring case, so "near" finds Near; an id matching no option gives null,
        /// which FromXml in WatermarkManager replaces with the watermark's current value.
        /// </summary>
        public static BaseData FromId(string id)
        {
            return WatermarkValues.FromId(_options, id);
        }

        /// <summary>
        /// Only a BaseData whose id matches an option passes, so a separate BaseData instance with
        /// the id "Left" is accepted too.
        /// </summary>
        public static bool IsValidObject(object value)
        {
            return WatermarkValues.IsOption(_options, value);
        }
    }
}
