namespace Tortadex.Common.WatermarkManagement.Properties
{
    /// <summary>
    /// Transparency of a watermark in percent: 0 is opaque, 100 invisible.
    /// </summary>
    public static class WatermarkTransparency
    {
        public const int Minimum = 0;
        public const int Maximum = 100;

        public static int Default
        {
            get { return 70; }
        }

        public static bool IsValidObject(object value)
        {
            return WatermarkValues.IsInRange(value, Minimum, Maximum);
        }
    }
}
