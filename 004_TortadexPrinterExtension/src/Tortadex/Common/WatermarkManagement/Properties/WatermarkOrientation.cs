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

        private static readonly BaseData[] _options = { Horizontal, Diagonal, Manual };

        /// <summary>
        /// The value of a new watermark.
        /// </summary>
        public static BaseData Default
        {
            get { return Diagonal; }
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
