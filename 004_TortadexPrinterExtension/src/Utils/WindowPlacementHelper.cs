namespace Tortadex.PrinterExtension.Utils
{
    using System;
    using System.Windows;

    using Tortadex.Common;
    using Tortadex.Common.Diagnostics;
    using Tortadex.Common.Properties;

    /// <summary>
    /// Helper for the dialog window placement.
    /// </summary>
    internal static class WindowPlacementHelper
    {
        /// <summary>
        /// Gets and saves the window placement to the property bag.
        /// </summary>
        /// <param name="window">The window placement.</param>
        internal static void SaveWindowPlacement(Window window)
        {
            Log.Enter();

            // Read the window placement as it exists.
            NativeMethods.WINDOWPLACEMENT placement = WindowInterop.GetWindowPlacement(window);

            string windowPlacement = placement.length + "|" + placement.flags + "|" + placement.showCmd + "|" + placement.minPosition.X + "|" + placement.minPosition.Y + "|" + placement.maxPosition.X + "|" + placement.maxPosition.Y + "|" + placement.normalPosition.Left + "|" + placement.normalPosition.Top + "|" + placement.normalPosition.Right + "|" + placement.normalPosition.Bottom;

            PropertyBag.SetWindowPlacement(windowPlacement);

            Log.Exit();
        }

        /// <summary>
        /// Load, from the property bag, and set the window placement.
        /// </summary>
        /// <param name="window">The window placement.</param>
        internal static void LoadWindowPlacement(Window window)
        {
            Log.Enter();

            string windowPlacement = PropertyBag.GetWindowPlacement();
            if (string.IsNullOrEmpty(windowPlacement))
            {
                Log.Exit("No window placement values in the property bag.");
                return;
            }

            NativeMethods.WINDOWPLACEMENT placement = new NativeMethods.WINDOWPLACEMENT();
            try
            {
                string[] substr = windowPlacement.Split('|');
                placement.length = Convert.ToInt32(substr[0]);
                placement.flags = Convert.ToInt32(substr[1]);
                placement.showCmd = Convert.ToInt32(substr[2]);
                placement.minPosition.X = Convert.ToInt32(substr[3]);
                placement.minPosition.Y = Convert.ToInt32(substr[4]);
                placement.maxPosition.X = Convert.ToInt32(substr[5]);
                placement.maxPosition.Y = Convert.ToInt32(substr[6]);
                placement.normalPosition.Left = Convert.ToInt32(substr[7]);
                placement.normalPosition.Top = Convert.ToInt32(substr[8]);
                placement.normalPosition.Right = Convert.ToInt32(substr[9]);
                placement.normalPosition.Bottom = Convert.ToInt32(substr[10]);
            }
            catch (Exception e)
            {
                Log.Exception(LogLevel.WARN, e, "Failed to load WindowPlacement from property bag values.");
                Log.Exit();
                return;
            }

            WindowInterop.SetWindowPlacement(window, placement, false);

            Log.Exit("Window placement values successfully loaded from the property bag.");
        }

        /// <summary>
        /// Reloads the window placement with the current value.
        /// </summary>
        /// <param name="window">The window placement.</param>
        internal static void ReloadWindowPlacement(Window window)
        {
            Log.Enter();

            // Read the window placement as it exists.
            NativeMethods.WINDOWPLACEMENT placement = WindowInterop.GetWindowPlacement(window);

            WindowInterop.SetWindowPlacement(window, placement, true);

            Log.Exit();
        }
    }
}
