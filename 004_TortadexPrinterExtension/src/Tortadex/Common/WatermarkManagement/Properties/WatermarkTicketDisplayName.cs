using Tortadex.Common.Resources;

namespace Tortadex.Common.WatermarkManagement.Properties
{
    /// <summary>
    /// Name of a watermark, as lists and the print ticket show it.
    /// </summary>
    public static class WatermarkTicketDisplayName
    {
        /// <summary>
        /// Longest name (the rename dialog allows as much).
        /// </summary>
        public const int MaxLength = 64;

        private static readonly string _default = ResourceSystem.GetString("WatermarkFeatureLabel") ?? string.Empty;

        /// <summary>
        /// Name a new watermark starts from.
        /// </summary>
        public static string Default
        {
            get { return _default; }
        }

        public static bool IsValidObject(object value)
        {
            string name = value as string;
            return name != null && name.Length <= MaxLength;
        }
    }
}
