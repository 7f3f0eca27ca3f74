/*
 * A static facade over the shared popup message box. Show passes the caption, message and style to
 * Popup.Instance.Show and returns its result. Nested constants name the YES/NO style and the YES
 * result for callers to compare against.
 */
using System.Resources;
using System.Windows;

namespace PackagingUtility.App.Popups
{
    public class SytatiaMessageBox
    {
        public static class Button
        {
            public const int YesNo = PopupMessageBoxButton.YESNO;
        }

        public static class Result
        {
            public const int YES = PopupMessageBoxReturnValue.IDYES;
        }

        #region Static methods

        public static int Show(string caption, string message, int style)
        {
            return Popup.Instance.Show(caption, message, style);
        }

        #endregion
    }
}
