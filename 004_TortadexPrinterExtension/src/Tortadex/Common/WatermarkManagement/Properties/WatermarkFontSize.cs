/*
 * Describes watermark font sizes in points: a preset list for pickers, a default of 72, and a
 * check that accepts any whole size in range, not only the presets.
 */
using System.Collections.Generic;

namespace Tortadex.Common.WatermarkManagement.Properties
{
    /// <summary>
    /// Font size of a watermark's text, in points.
    /// </summary>
    public static class WatermarkFontSize
    {
        public const int Minimum = 1;
        public const int Maximum = 999;

        private static readonly int[] _options = { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 60, 72, 96, 120, 144, 200 };

        public static int Default
        {
            get { return 72; }
        }

        public static IEnumerable<int> Options
        {
            get { return _options; }
        }

        /// <summary>
        /// Only a boxed int passes: 13 passes though not a preset, while 0, 1000 or a long 72 fail.
        /// </summary>
        public static bool IsValidObject(object value)
        {
            return WatermarkValues.IsInRange(value, Minimum, Maximum);
        }
    }
}
