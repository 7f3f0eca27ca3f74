namespace Tortadex.Common.WatermarkManagement.Properties
{
    /// <summary>
    /// Angle of a watermark with manual orientation, in degrees counter-clockwise.
    /// </summary>
    public static class WatermarkAngle
    {
        public const int Minimum = -90;
        public const int Maximum = 90;

        public static int Default
        {
            get { return 0; }
        }

        public static bool IsValid(int value)
        {
            return IsValidObject(value);
        }

        public static bool IsValidObject(object value)
        {
            return WatermarkValues.IsInRange(value, Minimum, Maximum);
        }
    }
}
