/*
 * Shows a printer's toner state as a WPF button that starts disabled with an "unavailable" icon
 * and tooltip. It then reads toner levels on a background thread through a Bidi adapter and
 * restyles itself from the number of entries returned. UpdateTonerStatus marshals its result onto
 * the UI thread with Dispatcher.InvokeAsync, while RefreshTonerStatus applies the same styling
 * rules to levels supplied by a caller already on the UI thread. TonerLevels is the shared state:
 * the click handler and keyboard-focus handlers read its Count, and 0 means unavailable. Clicking
 * an available button opens a modal TonerDialog.
 */
namespace Tortadex.PrinterExtension.Status
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;

    using Tortadex.Common;
    using Tortadex.Common.BidiAdapter;
    using Tortadex.Common.COMAdapter;
    using Tortadex.Common.Diagnostics;
    using Tortadex.Common.Resources;
    using Tortadex.PrinterExtension.Extensions;
    using Tortadex.PrinterExtension.Hotkeys;
    using Tortadex.PrinterExtension.Utils;

    /// <summary>
    /// Interaction logic for TonerButton.xaml
    /// </summary>
    public partial class TonerButton
    {
        /// <summary>
        /// The toner levels property
        /// </summary>
        public static readonly DependencyProperty TonerLevelsProperty = DependencyProperty.Register("TonerLevels", typeof(Dictionary<TonerType, int>), typeof(TonerButton), new PropertyMetadata(new Dictionary<TonerType, int>()));

        /// <summary>
        /// The toner icon property
        /// </summary>
        public static readonly DependencyProperty TonerIconProperty = DependencyProperty.Register("TonerIcon", typeof(ImageSource), typeof(TonerButton));

        /// <summary>
        /// The toner text property
        /// </summary>
        public static readonly DependencyProperty TonerTextProperty = DependencyProperty.Register("TonerText", typeof(string), typeof(TonerButton), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Initializes a new instance of the <see cref="TonerButton"/> class.
        /// </summary>
        public TonerButton()
        {
            Log.Enter();

            InitializeComponent();
            // Bindings in the XAML to TonerText and TonerIcon resolve against this control's own
            // dependency properties because the control is its own data context.
            this.DataContext = this;

            this.TonerText = ResourceSystem.GetString("TonerLabel");
            // These defaults match the Count == 0 branch below, so the button looks the same
            // before any levels arrive as when none are found.
            this.TonerIcon = (ImageSource)Application.Current.Resources["tonerImageUnavailableSource"];

            ToolTip toolTip = new ToolTip
                                  {
                                      Content = ResourceSystem.GetString("TonerLevelUnavailable"),
                                      PlacementTarget = this.tonerButton,
                                      Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom
                                  };

            this.tonerButton.ToolTip = toolTip;

            // The button stays disabled until a level dictionary with one or four entries is
            // applied.
            this.tonerButton.IsEnabled = false;
            this.tonerText.Foreground = this.Resources["disabledTextBrushKey"] as Brush;

            // The Bidi query runs off the UI thread so construction does not wait on the printer;
            // that thread must not touch controls directly, hence the dispatcher call in
            // UpdateTonerStatus.
            Thread thread = new Thread(this.UpdateTonerStatus);
            thread.Start();

            Log.Exit();
        }

        /// <summary>
        /// Gets or sets the toner levels.
        /// </summary>
        public Dictionary<TonerType, int> TonerLevels
        {
            // Until a value is set, this returns the registered default empty dictionary, so the
            // Count checks in the handlers read 0 and treat toner as unavailable.
            get { return (Dictionary<TonerType, int>)this.GetValue(TonerLevelsProperty); }
            // The setter is private; only UpdateTonerStatus and RefreshTonerStatus assign this
            // property.
            private set { this.SetValue(TonerLevelsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the toner icon.
        /// </summary>
        /// <value>
        /// The toner icon.
        /// </value>
        public ImageSource TonerIcon
        {
            get { return (ImageSource)this.GetValue(TonerIconProperty); }
            set { this.SetValue(TonerIconProperty, value); }
        }

        /// <summary>
        /// Gets or sets the toner text.
        /// </summary>
        /// <value>
        /// The toner text.
        /// </value>
        public string TonerText
        {
            get { return (string)this.GetValue(TonerTextProperty); }
            set { this.SetValue(TonerTextProperty, value); }
        }

        /// <summary>
        /// Updates the toner status.
        /// </summary>
        private void UpdateTonerStatus()
        {
            // Runs on the worker thread started by the constructor.
            Log.Enter();
            try
            {
                Dictionary<TonerType, int> TempTonerLevels = null;

                // Get instance of IPrinterExtentionContent object. 
                IPrinterExtensionContext printerExtenstionContent = AppSpecificFactory.Make<IPrinterExtensionContext>();

                // Queue names starting with two backslashes, such as \\server\printer, skip the
                // query, so TempTonerLevels stays null, nothing is dispatched and the
                // constructor's unavailable state remains.
                if (!printerExtenstionContent.Queue.Name.StartsWith(@"\\"))
                {
                    IBidiAdapter bidi = Bidi.GetAdapter(printerExtenstionContent.Queue);
                    // A null result is also left alone by the check below.
                    TempTonerLevels = bidi.GetTonerLevel();
                }

                if (TempTonerLevels != null)
                {
                    // The lambda is queued to the UI thread and runs later, outside this try
                    // block, so exceptions thrown inside it are not logged by the catch below.
                    this.Dispatcher.InvokeAsync(() =>
                            {
                                this.TonerLevels = TempTonerLevels;

                                // A single entry selects the mono icon and four entries select the
                                // colour icon; for example, four colour levels enable the button
                                // and hide the tooltip. Any other count leaves the icon and
                                // enabled state as they were.
                                switch (this.TonerLevels.Count)
                                {
                                    case 0:

                                        this.TonerIcon = (ImageSource)Application.Current.Resources["tonerImageUnavailableSource"];

                                        // A fresh tooltip is attached here because an earlier call
                                        // may have left the button in an available state with the
                                        // tooltip service turned off.
                                        ToolTip toolTip = new ToolTip
                                                              {
                                                                  Content = ResourceSystem.GetString("TonerLevelUnavailable"),
                                                                  PlacementTarget = this.tonerButton,
                                                                  Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom
                                                              };

                                        this.tonerButton.IsEnabled = false;
                                        // The tooltip is switched on only in the unavailable
                                        // state, so hovering the disabled button shows the
                                        // explanation; the other branches turn it off.
                                        ToolTipService.SetIsEnabled(this.tonerButton, true);
                                        this.tonerButton.ToolTip = toolTip;
                                        this.tonerText.Foreground = this.Resources["disabledTextBrushKey"] as Brush;
                                        break;

                                    case 1:

                                        this.TonerIcon = (ImageSource)Application.Current.Resources["tonerMonoImageAvailableSource"];

                                        this.tonerButton.IsEnabled = true;
                                        ToolTipService.SetIsEnabled(this.tonerButton, false);
                                        this.tonerText.Foreground = this.Resources["enabledTextBrushKey"] as Brush;
                                        break;

                                    case 4:

                                        this.TonerIcon = (ImageSource)Application.Current.Resources["tonerColorImageAvailableSource"];

                                        this.tonerButton.IsEnabled = true;
                                        ToolTipService.SetIsEnabled(this.tonerButton, false);
                                        this.tonerText.Foreground = this.Resources["enabledTextBrushKey"] as Brush;
                                        break;
                                }
                            });
                }
            }
            catch (Exception e)
            {
                // Only the message is logged; the thread then ends and the button keeps whatever
                // state it had.
                Log.Msg(LogLevel.ERROR, e.Message);
            }

            Log.Exit();
        }

        /// <summary>
        /// Refreshes the toner status.
        /// </summary>
        /// <param name="dicTonerValues">The dic toner values.</param>
        public void RefreshTonerStatus(Dictionary<TonerType, int> dicTonerValues)
        {
            Log.Enter();

            // This sets dependency properties and control state directly, so callers must be on
            // the UI thread. A null argument is stored here, then fails at Count inside the try
            // and is logged.
            this.TonerLevels = dicTonerValues;

            try
            {
                // Uses the same count rules as the dispatcher lambda in UpdateTonerStatus: 0 is
                // unavailable, 1 is mono, 4 is colour.
                switch (dicTonerValues.Count)
                {
                    case 0:

                        this.TonerIcon = (ImageSource)Application.Current.Resources["tonerImageUnavailableSource"];

                        ToolTip toolTip = new ToolTip
                        {
                            Content = ResourceSystem.GetString("TonerLevelUnavailable"),
                            PlacementTarget = this.tonerButton,
                            Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom
                        };

                        this.tonerButton.IsEnabled = false;
                        ToolTipService.SetIsEnabled(this.tonerButton, true);
                        this.tonerButton.ToolTip = toolTip;
                        this.tonerText.Foreground = this.Resources["disabledTextBrushKey"] as Brush;
                        break;

                    case 1:

                        this.TonerIcon = (ImageSource)Application.Current.Resources["tonerMonoImageAvailableSource"];

                        this.tonerButton.IsEnabled = true;
                        ToolTipService.SetIsEnabled(this.tonerButton, false);
                        this.tonerText.Foreground = this.Resources["enabledTextBrushKey"] as Brush;
                        break;

                    case 4:

                        this.TonerIcon = (ImageSource)Application.Current.Resources["tonerColorImageAvailableSource"];

                        this.tonerButton.IsEnabled = true;
                        ToolTipService.SetIsEnabled(this.tonerButton, false);
                        this.tonerText.Foreground = this.Resources["enabledTextBrushKey"] as Brush;
                        break;
                }
            }
            catch (Exception e)
            {
                Log.Msg(LogLevel.ERROR, e.Message);
            }

            Log.Exit();
        }

        /// <summary>
        /// Handles the Click event of the Button control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Count is 0 both before any levels arrive and when the printer reports none.
            if (this.TonerLevels.Count == 0)
            {
                // tonerButton is disabled so this click is from a bump to tonerImage so just return.
                return;
            }

            try
            {
                // The dialog receives the same dictionary instance that TonerLevels holds.
                var tonerDialog = new TonerDialog(this.TonerLevels);
                // Setting the owner ties the modal dialog to the application's main window;
                // ShowDialog blocks until it is closed.
                tonerDialog.Owner = Application.Current.MainWindow;

                tonerDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.ERROR, ex);
            }
        }

        /// <summary>
        /// Called when [toner text size changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.SizeChangedEventArgs"/> instance containing the event data.</param>
        private void OnTonerTextSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Re-measures the label text at its new size and gives the TextBlock a tooltip with
            // the full text only when the text is taller than the space it has.
            TooltipHelper.UpdateToolTip(sender as TextBlock);
        }

        /// <summary>
        /// Handles the Loaded event to register the control based on where it is in the UI.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void TonerButton_Loaded(object sender, RoutedEventArgs e)
        {
            // Check if this is in status tab.
            if (this.FindNamedVisualParent<Grid>("iconGrid") != null)
            {
                // The button and icon are passed as hotkey target parts, and focus goes to the
                // button; this runs only when an ancestor named "iconGrid" is found, the same name
                // used as the group below.
                IHotkeyTarget target = HotkeyManager.CreateHotKeyTarget(this.tonerButton, this.tonerIcon, this.tonerButton);
                HotkeyManager.RegisterControl(target, HotkeyDefs.Toner, "iconGrid", true);
            }
        }

        private void tonerButton_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // A disabled button shows no hover tooltip, so the unavailable tooltip is opened by
            // hand when keyboard focus arrives; the constructor or the Count == 0 branch has set
            // it as a ToolTip object.
            if (this.TonerLevels.Count == 0)
            {
                (this.tonerButton.ToolTip as ToolTip).IsOpen = true;
            }
        }

        private void tonerButton_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // This closes the tooltip opened on focus, under the same Count == 0 condition.
            if (this.TonerLevels.Count == 0)
            {
                (this.tonerButton.ToolTip as ToolTip).IsOpen = false;
            }
        }
    }
}
