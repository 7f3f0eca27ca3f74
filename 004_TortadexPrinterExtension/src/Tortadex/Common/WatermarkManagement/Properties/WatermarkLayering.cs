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

        private static readonly BaseData[] _options = { Overlay, Underlay };

        /// <summary>
        /// The value of a new watermark.
        /// </summary>
        public static BaseData Default
        {
            get { return Overlay; }
        }

        public static BaseData FromId(string id)
        {
            return WatermarkValues.FromId(_options, id);
        }

        public static bool IsValidObject(object value)
        {
            return WatermarkValues.IsOption(_options, value);
        }
    }
}
