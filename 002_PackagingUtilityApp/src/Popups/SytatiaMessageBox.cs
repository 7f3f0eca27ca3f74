using System.Resources;
using System.Windows;

namespace PackagingUtility.App.Popups
{
    public class SytatiaMessageBox
    {
        #region Static methods

        public static int Show(string caption, string message, int style)
        {
            return Popup.Instance.Show(caption, message, style);
        }

        #endregion
    }
}
