/*
 * Formats a WPF Color as a lowercase hexadecimal string, with one method for RGB and one that puts
 * the alpha channel first. Each channel byte is converted to base 16 and padded to two digits. Any
 * exception is logged and turned into a null result instead of being thrown.
 */
using System;
using Tortadex.Common.Diagnostics;

namespace Tortadex.PrinterExtension.Extensions
{
    /// <summary>
    /// This class provides the extension methods for the System.Windows.Media.Color structure.
    /// </summary>
    public static class ColorExtensions
    {
        /// <summary>
        /// This method returns the RGB-value of a System.Windows.Media.Color structure.
        /// </summary>
        /// <param name="color">The specified System.Windows.Media.Color structure.</param>
        /// <returns>The RGB-value is in the form "#RRGGBB".</returns>
        public static string GetHexString(this System.Windows.Media.Color color)
        {
            try
            {
                // Convert.ToString with base 16 gives lowercase digits and drops leading zeros, so
                // PadLeft restores two digits per channel; for example R=10, G=255, B=0 gives
                // "#0aff00".
                return string.Format("#{0}{1}{2}",
                    Convert.ToString(color.R, 16).PadLeft(2, '0'),
                    Convert.ToString(color.G, 16).PadLeft(2, '0'),
                    Convert.ToString(color.B, 16).PadLeft(2, '0'));
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Error, ex, "Failed to convert Color object to hex string.");
            }
            // Reached only when formatting threw, so callers must be ready for null rather than an
            // exception.
            return null;
        }

        /// <summary>
        /// This method returns the ARGB-value of a System.Windows.Media.Color structure.
        /// </summary>
        /// <param name="color">The specified System.Windows.Media.Color structure.</param>
        /// <returns>The ARGB-value is in the form "#AARRGGBB".</returns>
        public static string GetAlphaHexString(this System.Windows.Media.Color color)
        {
            try
            {
                // Alpha comes first, so opaque red (A=255, R=255, G=0, B=0) yields "#ffff0000" and
                // a fully transparent black yields "#00000000".
                return string.Format("#{0}{1}{2}{3}",
                    Convert.ToString(color.A, 16).PadLeft(2, '0'),
                    Convert.ToString(color.R, 16).PadLeft(2, '0'),
                    Convert.ToString(color.G, 16).PadLeft(2, '0'),
                    Convert.ToString(color.B, 16).PadLeft(2, '0'));
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Error, ex, "Failed to convert Color object to alpha hex string.");
            }
            return null;
        }
    }
}
