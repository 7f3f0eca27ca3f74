using Tortadex.Common.Resources;

namespace Tortadex.Common.WatermarkManagement.Properties
{
    /// <summary>
    /// Font family of a watermark's text.
    /// </summary>
    public static class WatermarkFontName
    {
        private static readonly string _default = ResourceSystem.GetString("WatermarkFontnameName");

        /// <summary>
        /// Font of a new watermark (localized, since the font must hold the language's script).
        /// </summary>
        public static string Default
        {
            get { return string.IsNullOrEmpty(_default) ? "Arial" : _default; }
        }

        public static bool IsValidObject(object value)
        {
            string name = value as string;
            return !string.IsNullOrEmpty(name);
        }
    }
}
