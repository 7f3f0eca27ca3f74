using System;
using Tortadex.Common.Diagnostics;

namespace Tortadex.Common.WatermarkManagement
{
    /// <summary>
    /// Unit conversions for watermark offsets and the values of the dynamic-text tokens. The
    /// token values come from the WatermarkViewUtilsImplBase the program registers.
    /// </summary>
    public static class WatermarkViewUtils
    {
        /// <summary>
        /// Microns in one inch.
        /// </summary>
        public const double MicronsPerInch = 25400.0;

        /// <summary>
        /// Microns in one millimetre.
        /// </summary>
        public const double MicronsPerMillimeter = 1000.0;

        /// <summary>
        /// Device-independent pixels in one inch.
        /// </summary>
        public const double PixelsPerInch = 96.0;

        private static WatermarkViewUtilsImplBase Impl
        {
            get { return AppSpecificFactory.Make<WatermarkViewUtilsImplBase>(); }
        }

        #region Conversions

        public static double ConvertMicronsToInches(int microns)
        {
            return microns / MicronsPerInch;
        }

        public static double ConvertMicronsToMillimeters(int microns)
        {
            return microns / MicronsPerMillimeter;
        }

        /// <summary>
        /// Rounded to the nearest micron.
        /// </summary>
        public static int ConvertInchesToMicrons(double inches)
        {
            return (int)Math.Round(inches * MicronsPerInch, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Rounded to the nearest micron.
        /// </summary>
        public static int ConvertMillimetersToMicrons(double millimeters)
        {
            return (int)Math.Round(millimeters * MicronsPerMillimeter, MidpointRounding.AwayFromZero);
        }

        public static double ConvertMicronsToPixels(int microns)
        {
            return microns / MicronsPerInch * PixelsPerInch;
        }

        /// <summary>
        /// Rotation, in degrees, that lays text along the page diagonal from the lower left to
        /// the upper right corner. Negative, because a positive rotation turns clockwise.
        /// </summary>
        public static double GetDiagonalAngle(double height, double width)
        {
            return -Math.Atan2(height, width) * 180.0 / Math.PI;
        }

        #endregion

        #region Token values

        public static string GetDateLong() { return Impl.GetDateLong(); }
        public static string GetDateShort() { return Impl.GetDateShort(); }
        public static string GetDateSpecific() { return Impl.GetDateSpecific(); }
        public static string GetTime() { return Impl.GetTime(); }
        public static string GetTimeMilitary() { return Impl.GetTimeMilitary(); }
        public static string GetTimeHrMin() { return Impl.GetTimeHrMin(); }
        public static string GetHostName() { return Impl.GetHostName(); }
        public static string GetUserName() { return Impl.GetUserName(); }
        public static string GetModelName() { return Impl.GetModelName(); }
        public static string GetPrinterName() { return Impl.GetPrinterName(); }

        #endregion

        /// <summary>
        /// Spoken description of a watermark; its name when none can be built.
        /// </summary>
        public static string GetAccessibilityText(IReadOnlyWatermark wm)
        {
            try
            {
                string text = Impl.GetAccessibilityText(wm);
                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Warning, ex, "No accessibility text for a watermark");
            }
            return wm.TicketDisplayName;
        }
    }
}
