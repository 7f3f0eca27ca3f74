/*
 * Code-behind for a dialog that previews one watermark. The constructor hands the watermark to the
 * preview control, makes it the DataContext and sets a localized title containing its ticket name.
 * Focus moves into the preview once the preview has loaded, hotkeys are registered when the root
 * grid loads, and Escape closes the window.
 */
using System.Windows;
using System.Windows.Input;
using Tortadex.Common.Resources;
using Tortadex.Common.WatermarkManagement;
using Tortadex.PrinterExtension.Hotkeys;

namespace Tortadex.PrinterExtension.WatermarkManagement
{
    /// <summary>
    /// Interaction logic for WatermarkPreviewWindow.xaml
    /// </summary>
    public partial class WatermarkPreviewWindow : Window
    {
        public WatermarkPreviewWindow(IReadOnlyWatermark watermark)
        {
            InitializeComponent();
            Preview.Watermark = watermark;
            this.DataContext = watermark;
            string titleFormat = ResourceSystem.GetString("WatermarkPreviewWindowTitle");
            // Replaces the title produced by the XAML binding with the formatted resource string.
            Title = string.Format(titleFormat, watermark.TicketDisplayName);
            Preview.Loaded += Preview_Loaded;
        }

        private void Preview_Loaded(object sender, RoutedEventArgs e)
        {
            Preview.SetFocus();
        }

        private void WatermarkPreviewWindow_Loaded(object sender, RoutedEventArgs e)
        {
            HotkeyManager.RegisterWindow(this);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                Close();
            }
        }
    }
}
