namespace Tortadex.Common.WatermarkManagement.Properties
{
    /// <summary>
    /// The on/off settings of a watermark (bold, italic, outline, dynamic, ...).
    /// </summary>
    public static class WatermarkBoolean
    {
        public static bool IsValidObject(object value)
        {
            return value is bool;
        }
    }
}
