using Tortadex.Common.Resources;

namespace Tortadex.Common.WatermarkManagement.Properties
{
    /// <summary>
    /// Text of a watermark; it may hold dynamic-text tokens.
    /// </summary>
    public static class WatermarkText
    {
        public const int MaxLength = 255;

        private static readonly string _default = ResourceSystem.GetString("WatermarkFeatureLabel") ?? string.Empty;

        /// <summary>
        /// Text of a new watermark, and the text that stands in for an emptied one.
        /// </summary>
        public static string Default
        {
            get { return _default; }
        }

        public static bool IsValidObject(object value)
        {
            string text = value as string;
            return text != null && text.Length <= MaxLength;
        }
    }
}
