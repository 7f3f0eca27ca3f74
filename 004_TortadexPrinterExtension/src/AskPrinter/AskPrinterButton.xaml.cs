/*
 * The "Ask Printer" toolbar button. A click covers the window with the loading overlay and asks the
 * printer, on a background worker, for its installed options and toner levels through the vendor
 * bidi library (BidiInterface). Back on the UI thread the options are stored in the queue's
 * property bag, the toner button gets the new levels, and when an option changed the window
 * reloads its capabilities and features (PrintPreferencesWindow.Refresh). The outcome is the
 * status message, shown as the button's tooltip.
 */
namespace Tortadex.PrinterExtension.AskPrinter
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    using Tortadex.Common.BidiAdapter;
    using Tortadex.Common.Diagnostics;
    using Tortadex.Common.Properties;
    using Tortadex.Common.Resources;
    using Tortadex.PrinterExtension.Extensions;
    using Tortadex.PrinterExtension.Hotkeys;
    using Tortadex.PrinterExtension.Messaging;
    using Tortadex.PrinterExtension.Utils;

    /// <summary>
    /// Interaction logic for AskPrinterButton.xaml
    /// </summary>
    public partial class AskPrinterButton : UserControl
    {
        private Dictionary<string, bool> _printerProperties;
        private Dictionary<TonerType, int> _tonerLevels;

        /// <summary>
        /// Initializes a new instance of the <see cref="AskPrinterButton"/> class.
        /// </summary>
        public AskPrinterButton()
        {
            InitializeComponent();

            this.AskPrinterText = ResourceSystem.GetString("AskPrinterLabel");
            this.askPrinterMessageTooltip.Content = this.AskPrinterText;
            this.DataContext = this;
        }

        /// <summary>
        /// Gets the label of the button.
        /// </summary>
        public string AskPrinterText { get; private set; }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Log.Enter();

            PrintPreferencesWindow window = Window.GetWindow(this) as PrintPreferencesWindow;

            this.askPrinterButton.IsEnabled = false;
            if (window != null)
            {
                window.LoadingAdorner.AdornerContent = CreateLoadingOverlay();
                window.LoadingAdorner.IsAdornerVisible = true;
            }

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += this.AskPrinter;
            worker.RunWorkerCompleted += (o, args) => this.AskPrinterCompleted(window, args);
            worker.RunWorkerAsync();

            Log.Exit();
        }

        /// <summary>
        /// Worker part: opens the bidi library and, when it answers, reads the options and toner levels.
        /// </summary>
        private void AskPrinter(object sender, DoWorkEventArgs e)
        {
            Log.Enter();

            BidiInterface.AskPrinter(sender, e);

            if (e.Result is bool && (bool)e.Result)
            {
                this._printerProperties = BidiInterface.GetPrinterProperties();
                this._tonerLevels = new Dictionary<TonerType, int>(BidiInterface.GetTonerLevelValues());
            }

            Log.Exit();
        }

        /// <summary>
        /// UI part: stores the answer and refreshes the window, or reports the failure.
        /// </summary>
        private void AskPrinterCompleted(PrintPreferencesWindow window, RunWorkerCompletedEventArgs e)
        {
            Log.Enter();

            if (window != null)
            {
                window.LoadingAdorner.IsAdornerVisible = false;
            }

            this.askPrinterButton.IsEnabled = true;

            if (e.Error != null || !(e.Result is bool) || !(bool)e.Result)
            {
                if (e.Error != null)
                {
                    Log.Exception(LogLevel.Error, e.Error, "Ask printer failed");
                }

                this.ShowMessage(ResourceSystem.GetString("AskPrinterUpdateFailureMessage"), MessagingSystem.IconType.Error);
                MessageBox.Show(
                    window,
                    ResourceSystem.GetString("AskPrinterErrorMessageBoxText"),
                    ResourceSystem.GetString("AskPrinterErrorMessageBoxTitle"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
            else
            {
                if (window != null)
                {
                    window.TonerToolbarButton.RefreshTonerStatus(this._tonerLevels);
                }

                if (!PropertyBag.SetPrinterProperties(this._printerProperties))
                {
                    this.ShowMessage(ResourceSystem.GetString("AskPrinterNoNewSetingsMessage"), MessagingSystem.IconType.OK);
                }
                else if (window != null)
                {
                    // Refresh sets the success message once the collections are rebuilt.
                    MessagingSystem.Text.PropertyChanged += this.OnMessageChanged;
                    window.Refresh();
                }
            }

            Log.Exit();
        }

        private void OnMessageChanged(object sender, PropertyChangedEventArgs e)
        {
            MessagingSystem.Text.PropertyChanged -= this.OnMessageChanged;
            this.SetTooltip(MessagingSystem.Text.Value);
        }

        private void ShowMessage(string message, MessagingSystem.IconType iconType)
        {
            MessagingSystem.SetMessage(message, iconType);
            this.SetTooltip(MessagingSystem.Text.Value);
        }

        private void SetTooltip(string message)
        {
            this.askPrinterMessageTooltip.Content = message;
            if (this.askPrinterMessageTooltip.IsOpen)
            {
                this.askPrinterMessageTooltip.StaysOpen = true;
                this.askPrinterMessageTooltip.IsOpen = false;
            }

            this.askPrinterMessageTooltip.PlacementTarget = this.askPrinterButton;
            this.askPrinterMessageTooltip.Placement = PlacementMode.Bottom;

            this.askPrinterMessageTooltip.IsOpen = true;
        }

        /// <summary>
        /// The overlay that covers the window while the printer is asked.
        /// </summary>
        private static FrameworkElement CreateLoadingOverlay()
        {
            TextBlock text = new TextBlock
            {
                Text = ResourceSystem.GetString("AskPrinterUpdateDialogText"),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                TextWrapping = TextWrapping.Wrap
            };

            Border overlay = new Border
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Child = text
            };

            overlay.SetResourceReference(Border.BackgroundProperty, "loadingOverlayBrush");
            AutomationProperties.SetName(overlay, ResourceSystem.GetString("AskPrinterUpdateDialogTitle"));

            return overlay;
        }

        private void AskPrinterButton_LostFocus(object sender, RoutedEventArgs e)
        {
            this.askPrinterMessageTooltip.StaysOpen = true;
            this.askPrinterMessageTooltip.IsOpen = false;
        }

        private void OnAskPrinterTextSizeChanged(object sender, SizeChangedEventArgs e)
        {
            TooltipHelper.UpdateToolTip(sender as TextBlock);
        }

        private void AskPrinterButton_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.FindNamedVisualParent<Grid>("iconGrid") != null)
            {
                IHotkeyTarget target = HotkeyManager.CreateHotKeyTarget(this.askPrinterButton, this.AskPrinterImage, this.askPrinterButton);
                HotkeyManager.RegisterControl(target, HotkeyDefs.AskPrinter, "iconGrid", true);
            }
        }
    }
}
