/*
 * Shows a localized icon button that opens the watermark manager as a modal dialog over the main
 * window. Clicks do nothing until the owner sets WatermarksInitialized to true. When the button
 * sits under a Grid named iconGrid, it registers itself with the hotkey manager once it has
 * loaded.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using Tortadex.Common.Resources;

using Tortadex.PrinterExtension.Extensions;
using Tortadex.PrinterExtension.Hotkeys;
using Tortadex.PrinterExtension.Utils;

namespace Tortadex.PrinterExtension.WatermarkManagement
{
    /// <summary>
    /// Interaction logic for WatermarkButton.xaml
    /// </summary>
    public partial class WatermarksButton : UserControl
    {
        /// <summary>
        /// Creates the button and sets its localized label.
        /// </summary>
        public WatermarksButton()
        {
            InitializeComponent();
            // The control is its own data context, so the XAML binding to WatermarksText resolves
            // to this dependency property.
            this.DataContext = this;
            WatermarksText = ResourceSystem.GetString("WatermarksButtonLabel");
            // Clicks are ignored until something outside this class sets the flag to true.
            WatermarksInitialized = false;
        }

        /// <summary>
        /// Whether watermarks are initialized yet
        /// </summary>
        public bool WatermarksInitialized { get; set; }

        /// <summary>
        ///     Watermark text dependency variable
        /// </summary>
        public static readonly DependencyProperty WatermarksTextProperty =
            DependencyProperty.Register("WatermarksText", typeof(String), typeof(WatermarksButton), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Set or get watermark text.
        /// </summary>
        public String WatermarksText
        {
            get
            {
                return (String)GetValue(WatermarksTextProperty);
            }
            set
            {
                SetValue(WatermarksTextProperty, value);
            }
        }

        /// <summary>
        /// Click button to go to watermark manager window
        /// </summary>
        /// <param name="sender">Button object</param>
        /// <param name="e">Event Object</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (!WatermarksInitialized)
            {
                return;
            }

            //Create a new object of watermark manager and open it up.
            WatermarkManagerWindow watermarkManagerWindow = new WatermarkManagerWindow();
            // Owned by the application's main window and opened with ShowDialog, so this handler
            // blocks until the manager window closes.
            watermarkManagerWindow.Owner = Application.Current.MainWindow;
            watermarkManagerWindow.ShowDialog();
        }

        /// <summary>
        /// Raised when the Actual Width or Actual Height property of a TextBlock changes.
        /// Updates the tooltip for that TextBlock.
        /// </summary>
        private void OnWatermarksIconTextSizeChanged(object sender, SizeChangedEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            // Called on every size change because the label trims with a character ellipsis, so
            // how much of the text shows depends on its width.
            TooltipHelper.UpdateToolTip(textBlock);
        }

        /// <summary>
        /// Configures the hotkeys for this button on load to those of the parent control. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WatermarksButton_Loaded(object sender, RoutedEventArgs e)
        {
            // Hotkeys are registered only when an ancestor Grid named iconGrid is found. The
            // button fills two of the target roles and the image fills the other.
            if (this.FindNamedVisualParent<Grid>("iconGrid") != null)
            {
                IHotkeyTarget target = HotkeyManager.CreateHotKeyTarget(watermarksButton, WatermarksImage,
                    watermarksButton);
                HotkeyManager.RegisterControl(target, HotkeyDefs.WatermarksButton, "iconGrid", true);
            }
        }
    }
}
