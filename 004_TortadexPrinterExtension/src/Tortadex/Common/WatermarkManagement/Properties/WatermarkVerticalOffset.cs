namespace Tortadex.Common.WatermarkManagement.Properties
{
    /// <summary>
    /// Vertical offset of a watermark from its aligned position, in microns (at most 9 inches
    /// either way).
    /// </summary>
    public static class WatermarkVerticalOffset
    {
        public const int Minimum = -228600;
        public const int Maximum = 228600;

        public static int Default
        {
            get { return 0; }
        }

        public static bool IsValidObject(object value)
        {
            return WatermarkValues.IsInRange(value, Minimum, Maximum);
        }
    }
}
