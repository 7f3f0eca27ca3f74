/*
 * Holds the shared popup return codes and window sizes, plus the code-behind for the manufacturer
 * selection view.
 */
using System.Windows;
using System.Windows.Controls;
using PackagingUtility.App.Models;

namespace PackagingUtility.App.Popups
{
    public class PopupConstants
    {
        /// <summary>
        /// IDCANCEL and IDOK are the values popup view models store in ReturnCode and that
        /// Popup.Result mirrors.
        /// </summary>
        public const int IDCANCEL = 0;
        public const int IDOK = 1;
        /// <summary>
        /// Width and height pairs for each popup type, exposed through each view model's Width and
        /// Height for centring.
        /// </summary>
        public const int MODIFYSEARCH_WIDTH = 450;
        public const int MODIFYSEARCH_HEIGHT = 250;
        public const int ADD_PRINTER_WIDTH = 450;
        public const int ADD_PRINTER_HEIGHT = 300;
        public const int DOTNET_WARNING_WIDTH = 450;
        public const int DOTNET_WARNING_HEIGHT = 300;
        public const int SELECT_MANUFACTURER_WIDTH = 350;
        public const int SELECT_MANUFACTURER_HEIGHT = 180;

    }

    /// <summary>
    /// selectmanufacturerview.xaml
    /// </summary>
    public partial class SelectManufacturerView : UserControl
    {
        public SelectManufacturerView()
        {
            InitializeComponent();
        }

    }
}
