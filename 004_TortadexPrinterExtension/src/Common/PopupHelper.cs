/*
 * Screen-geometry helpers for constraint popups. One helper centers the mouse pointer over an
 * element. The other decides whether a popup of fixed width fits to the right of an element on a
 * single monitor. Failures are logged or ignored rather than thrown.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Common
{
    public static class PopupHelper
    {
        /// <summary>
        /// Width, in screen units, that CanShowRightPopup reserves for the popup.
        /// </summary>
        private const double POPUPWINDOW_WIDTH = 230;

        //setCursor
        public static void SetCursor(UIElement element)
        {
            if (element != null)
            {
                try
                {
                    // PointToScreen throws when the element is not connected to a presentation
                    // source; the catch below logs this and leaves the cursor where it is.
                    Point pt = element.PointToScreen(new Point(0, 0));
                    // Moves from the element's top-left corner to its center by adding half of its
                    // rendered size.
                    pt.Offset(element.RenderSize.Width/2, element.RenderSize.Height/2);
                    NativeMethods.SetCursorPos((int) pt.X, (int) pt.Y);
                }
                catch (Exception e)
                {
                    Log.Exception(LogLevel.Warn, e, "Failed to center cursor over constraint Icon");
                }
            }
        }

        //CanShowRightPopup
        public static bool CanShowRightPopup(UIElement element)
        {
            bool canShow = false;

            if (element != null)
            {
                // If PointToScreen fails, the screen origin is used instead, and the test below
                // runs against it.
                Point screenPt = new Point(0, 0);
                try
                {
                    screenPt = element.PointToScreen(new Point(0, 0));
                }
                catch (Exception)
                {
                    // Ignore exceptions from this method.
                }

                // x1 is the element's right edge and x2 is where the popup would end. For an
                // element at x=1500 with width 200, x1=1700 and x2=1930, which falls outside a
                // 1920-wide screen.
                double x1 = screenPt.X + element.RenderSize.Width;
                double x2 = x1 + POPUPWINDOW_WIDTH;

                try
                {
                    foreach (Screen s in Screen.AllScreens)
                    {
                        System.Drawing.Rectangle r = s.Bounds;
                        // Both ends must lie on the same monitor at the element's top y. A popup
                        // that spans two monitors therefore returns false, and so does a null
                        // element.
                        if (r.Contains((int) x1, (int) screenPt.Y) && r.Contains((int) x2, (int) screenPt.Y))
                        {
                            canShow = true;
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Exception(LogLevel.Warn, e, "Failed to determine if right constraint popup can be shown");
                }
            }

            return canShow;
        }
    }
}
