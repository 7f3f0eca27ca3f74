/*
 * Code-behind for a WPF dialog that edits one watermark through a WatermarkEditorVM set as the
 * window's DataContext. The constructor chooses the source watermark by mode (Copy edits a copy
 * made by WatermarkManager), builds the view model with SetContext, and fills in localized titles,
 * labels, tooltips and automation names. Once loaded, the window registers its hotkeys with
 * HotkeyManager. Text changes keep the view model's IsDynamic flag and the text box's accessible
 * name current, and they mark whitespace-only text invalid, while ErrorCount tracks validation
 * errors. Save writes directly or through SaveWatermarkDialog and closes with DialogResult true;
 * Reset rebuilds the view model from the kept source.
 */
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Help;
using Tortadex.Common.Resources;
using Tortadex.Common.WatermarkManagement;
using Tortadex.Common.WatermarkManagement.Properties;
using Tortadex.PrinterExtension.Common;
using Tortadex.PrinterExtension.Hotkeys;
using Tortadex.PrinterExtension.Utils;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Tortadex.PrinterExtension.WatermarkManagement
{
    public partial class WatermarkEditorWindow : Window
    {
        /// <summary>
        /// Replaced with a fresh instance on every SetContext call, so Reset throws away all edits
        /// made through the previous instance.
        /// </summary>
        private WatermarkEditorVM _editorVM;
        /// <summary>
        /// The watermark each SetContext rebuilds from; in Copy mode this is the copy, not the
        /// caller's watermark, so Reset returns to the copy.
        /// </summary>
        private IReadOnlyWatermark _original;
        /// <summary>
        /// Format string combined with the text box's tokenized text to build its accessible name
        /// in UpdateWmkTextboxAutomationName.
        /// </summary>
        private readonly string _tokenBoxFormatString = ResourceSystem.GetString("WatermarkEditorTextboxText");
        private WatermarkEditorMode _mode;
        /// <summary>
        /// Used only as the rule attached to the ValidationError raised by hand in
        /// WmkTextBox_TextChanged.
        /// </summary>
        private ValidationRule _whitespaceRule = new WhitespaceValidationRule();

        /// <summary>
        /// Dependency property holding the number of current validation errors, default 0, so it
        /// can take part in WPF binding; ErrorOccurred keeps it up to date.
        /// </summary>
        public static readonly DependencyProperty ErrorCountProperty =
            DependencyProperty.Register("ErrorCount", typeof(int), typeof(WatermarkEditorWindow),
            new PropertyMetadata(0));

        public int ErrorCount
        {
            get { return (int)GetValue(ErrorCountProperty); }
            set { SetValue(ErrorCountProperty, value); }
        }

        public WatermarkEditorWindow(IReadOnlyWatermark srcWatermark, WatermarkEditorMode mode)
        {
            this.InitializeComponent();

            // _mode is assigned inside the switch expression before any SetContext call, because
            // SetContext reads _mode to decide whether to clear the text box.
            switch (_mode = mode)
            {
                case WatermarkEditorMode.New:
                    _original = srcWatermark;
                    SetContext();
                    Title = ResourceSystem.GetString("WatermarkEditorNewTitle");
                    break;

                case WatermarkEditorMode.Edit:
                    _original = srcWatermark;
                    SetContext();
                    string template1 = ResourceSystem.GetString("WatermarkEditorEditTitle");
                    // The Edit and Copy titles need the view model's TicketDisplayName, so
                    // SetContext has to run before the title is formatted.
                    Title = string.Format(template1, _editorVM.TicketDisplayName);
                    break;

                case WatermarkEditorMode.Copy:
                    // Copy mode works on a copy, so the caller's watermark is left unchanged until
                    // a save.
                    _original = WatermarkManager.CopyWatermark(srcWatermark);
                    SetContext();
                    string template2 = ResourceSystem.GetString("WatermarkEditorCopyTitle");
                    Title = string.Format(template2, _editorVM.TicketDisplayName);
                    break;
            }

            FontNameCombo.ToolTip = ResourceSystem.GetString("WatermarkEditorFontNameTooltip");
            FontSizeCombo.ToolTip = ResourceSystem.GetString("WatermarkEditorFontSizeTooltip");
            BoldButton.Content = ResourceSystem.GetString("WatermarkEditorToolbarBoldChar");
            BoldButton.ToolTip = ResourceSystem.GetString("WatermarkEditorBoldTooltip");
            ItalicButton.Content = ResourceSystem.GetString("WatermarkEditorToolbarItalicChar");
            ItalicButton.ToolTip = ResourceSystem.GetString("WatermarkEditorItalicTooltip");
            UnderlineButton.Content = ResourceSystem.GetString("WatermarkEditorToolbarUnderlineChar");
            UnderlineButton.ToolTip = ResourceSystem.GetString("WatermarkEditorUnderlineTooltip");
            OutlineButton.ToolTip = ResourceSystem.GetString("WatermarkEditorOutlineTooltip");
            StrikeoutButton.ToolTip = ResourceSystem.GetString("WatermarkEditorStrikeoutTooltip");
            FontColorCombo.ToolTip = ResourceSystem.GetString("WatermarkEditorFontColorTooltip");
            TransparencyUpDown.ToolTip = ResourceSystem.GetString("WatermarkEditorTransparencyTooltip");
            UnderlayButton.ToolTip = ResourceSystem.GetString("WatermarkLayeringUnderlayName");
            OverlayButton.ToolTip = ResourceSystem.GetString("WatermarkLayeringOverlayName");
            DynamicTextBlk.Text = ResourceSystem.GetString("WatermarkEditorDynamicButtonLabel");
            OrientationRegionLabel.Text = ResourceSystem.GetString("WatermarkEditorOrientationRegionLabel");
            OrientationDiagonalBtn.Content = Tortadex.Common.WatermarkManagement.Properties.WatermarkOrientation.Diagonal.DisplayName;
            OrientationHorizontalBtn.Content = Tortadex.Common.WatermarkManagement.Properties.WatermarkOrientation.Horizontal.DisplayName;
            OrientationManualBtn.Content = Tortadex.Common.WatermarkManagement.Properties.WatermarkOrientation.Manual.DisplayName;
            TextLabel.Text = ResourceSystem.GetString("WatermarkTextLabel");
            TextHelp.Text = ResourceSystem.GetString("WatermarkTextHelp");
            PreviewLabel.Text = ResourceSystem.GetString("WatermarkEditorPreviewLabel");
            HelpButton.Content = ResourceSystem.GetString("HelpLabel");
            ResetButton.Content = ResourceSystem.GetString("ResetLabel");
            PreviewButton.Content = ResourceSystem.GetString("PreviewLabel");
            SaveButton.Content = ResourceSystem.GetString("SaveLabel");
            CancelButton.Content = ResourceSystem.GetString("CancelButton");

            // These accessible names differ from the visible content; the orientation buttons, for
            // example, get their own descriptive strings for screen readers.
            FontNameCombo.SetValue(AutomationProperties.NameProperty, ResourceSystem.GetString("WatermarkEditorFontNameTooltip"));
            OrientationDiagonalBtn.SetValue(AutomationProperties.NameProperty, ResourceSystem.GetString("WatermarkEditorOrientationDiagonalText"));
            OrientationHorizontalBtn.SetValue(AutomationProperties.NameProperty, ResourceSystem.GetString("WatermarkEditorOrientationHorizontalText"));
            OrientationManualBtn.SetValue(AutomationProperties.NameProperty, ResourceSystem.GetString("WatermarkEditorOrientationManualText"));
            AngleUpDown.AutomationName = ResourceSystem.GetString("WatermarkEditorAngleText");
            // Subscribed only after SetContext has run, so clearing the text during construction
            // does not run the handler. A later Reset does clear through the handler, which then
            // marks the empty text invalid.
            WmkTextBox.TextChanged += WmkTextBox_TextChanged;
            UpdateWmkTextboxAutomationName();
            // SystemEvents is static and keeps a reference to this window, so the handler is
            // removed on Closed.
            SystemEvents.DisplaySettingsChanged += OnDisplaySettingsChanged;
            Closed += (s, e) => SystemEvents.DisplaySettingsChanged -= OnDisplaySettingsChanged;
        }

        private void WatermarkEditorWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The window is registered first, and its controls are then registered under the
            // EditorGridRoot element name.
            HotkeyManager.RegisterWindow(this);

            string elementName = EditorGridRoot.Name;
            bool overlapped = true;

            RegisterHotkey(HotkeyDefs.WmkEditorFontName, overlapped, elementName, FontNameCombo);
            RegisterHotkey(HotkeyDefs.WmkEditorFontSize, overlapped, elementName, FontSizeCombo);
            RegisterHotkey(HotkeyDefs.WmkEditorBold, overlapped, elementName, BoldButton);
            RegisterHotkey(HotkeyDefs.WmkEditorItalic, overlapped, elementName, ItalicButton);
            RegisterHotkey(HotkeyDefs.WmkEditorUnderline, overlapped, elementName, UnderlineButton);
            RegisterHotkey(HotkeyDefs.WmkEditorOutline, overlapped, elementName, OutlineButton);
            RegisterHotkey(HotkeyDefs.WmkEditorStrikethrough, overlapped, elementName, StrikeoutButton);
            RegisterHotkey(HotkeyDefs.WmkEditorFontColor, overlapped, elementName, FontColorCombo);
            // The transparency control is registered directly, without a target built by
            // RegisterHotkey.
            HotkeyManager.RegisterControl(TransparencyUpDown, HotkeyDefs.WmkEditorTransparency, elementName, overlapped);
            RegisterHotkey(HotkeyDefs.WmkEditorLayering, overlapped, elementName, UnderlayButton);
            RegisterHotkey(HotkeyDefs.WmkEditorDyanmic, overlapped, elementName, DynamicTextButton);
            // Orientation and text pass false for overlapped and give a label as the popup while
            // focus moves to a separate control.
            RegisterHotkey(HotkeyDefs.WmkEditorOrientation, !overlapped, elementName, OrientationRegionLabel, OrientationDiagonalBtn);
            RegisterHotkey(HotkeyDefs.WmkEditorText, !overlapped, elementName, TextLabel, WmkTextBox);
            RegisterHotkey(HotkeyDefs.WmkEditorReset, overlapped, elementName, ResetButton);
            RegisterHotkey(HotkeyDefs.WmkEditorPreview, overlapped, elementName, PreviewButton);
            RegisterHotkey(HotkeyDefs.WmkEditorSave, overlapped, elementName, SaveButton);

            // Puts the cursor in the watermark text box when the window opens.
            WmkTextBox.Focus();
        }

        private void RegisterHotkey(string key, bool overlapped, string elementName, FrameworkElement popup, FrameworkElement focus=null, FrameworkElement vis=null)
        {
            // Without a separate focus control, the popup element also receives focus.
            FrameworkElement focusElement = (focus == null) ? popup : focus;
            // When vis is omitted, the visibility element is the focus control if one was given,
            // else the popup. For the text hotkey, popup TextLabel and focus WmkTextBox make
            // WmkTextBox the visibility element.
            FrameworkElement visibilityElement = (vis == null) ? ((focus == null) ? popup : focus) : popup;

            IHotkeyTarget target =
                HotkeyManager.CreateHotKeyTarget(visibilityElement, popup, focusElement);
            HotkeyManager.RegisterControl(target, key, elementName, overlapped);
        }

        private void UpdateWmkTextboxAutomationName()
        {
            // Rebuilt after each text change and token insertion, so assistive tools read the
            // current tokenized content.
            string name = string.Format(_tokenBoxFormatString, WmkTextBox.TokenizedText);
            WmkTextBox.SetValue(AutomationProperties.NameProperty, name);
        }

        private void OnDisplaySettingsChanged(object sender, EventArgs e)
        {
            // Reapplies the saved window placement whenever the display configuration changes.
            WindowPlacementHelper.ReloadWindowPlacement(this);
        }

        private void SetContext()
        {
            // Setting the new view model as DataContext rebinds every bound control to the fresh
            // state.
            _editorVM = new WatermarkEditorVM(_original);
            this.DataContext = _editorVM;

            if (_mode == WatermarkEditorMode.New)
            {
                // New watermarks start with an empty text field instead of the text the view model
                // was built with.
                this.WmkTextBox.Text = "";
            }
        }

        private void HelpClick(object sender, RoutedEventArgs e)
        {
            // Opens this editor's help topic; the F1 key in EditorWindow_KeyDown reaches it too.
            HelpSystem.LaunchHelpTopic(7569);
        }

        private void ResetClick(object sender, RoutedEventArgs e)
        {
            // Rebuilds the view model from _original. ErrorCount is not touched here and changes
            // only through validation events.
            SetContext();
        }

        private void PreviewClick(object sender, RoutedEventArgs e)
        {
            // The preview receives the live view model, so it shows unsaved edits, and it runs
            // modally over this window.
            var previewDialog = new WatermarkPreviewWindow(_editorVM) { Owner = this };
            previewDialog.ShowDialog();
        }

        private void SaveClick(object sender, RoutedEventArgs e)
        {
            bool ok;

            // A new watermark for a known ticket saves straight away under TicketDisplayName.
            // Edit, Copy, and new watermarks with IsUnknown set go through SaveWatermarkDialog
            // instead.
            if (_mode == WatermarkEditorMode.New && !_editorVM.IsUnknown)
            {
                ok = _editorVM.Save(_editorVM.TicketDisplayName);

                if (ok)
                {
                    // Just close the editor.
                    this.DialogResult = true;
                    // Setting DialogResult requires that the window was opened with ShowDialog;
                    // true tells the caller that a save happened.
                    Close();
                }
                else
                {
                    // On failure the editor stays open, so the user's edits are kept for another
                    // try.
                    Log.Msg(LogLevel.Error, "Failed to save the watermark.");
                    string msg = ResourceSystem.GetString("WatermarkSaveDialogErrorOther");
                    string cap = ResourceSystem.GetString("WatermarkSaveDialogErrorTitle");
                    MessageBox.Show(msg, cap, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            else
            {
                bool? saved = new SaveWatermarkDialog(_editorVM) { Owner = this }.ShowDialog();

                // ShowDialog returns a nullable bool, and only an explicit true closes the editor;
                // false or null leave it open for more editing.
                if (saved == true)
                {
                    // Close the editor.
                    this.DialogResult = true;
                    Close();
                }
            }
        }
        
        private void CancelClick(object sender, RoutedEventArgs e)
        {
            // Closing with a null result means the caller never sees true, so it can treat the
            // edits as discarded.
            this.DialogResult = null;
            Close();
        }

        /// <summary>
        /// Handles the Error event of the Validation control within the editor
        /// window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ErrorOccurred(object sender, ValidationErrorEventArgs e)
        {
            // Added raises the count. Any other action lowers it, but never below zero, so an
            // unmatched removal cannot make it negative.
            if (e.Action == ValidationErrorEventAction.Added)
            {
                this.ErrorCount++;
            }
            else if (this.ErrorCount > 0)
            {
                this.ErrorCount--;
            }
        }

        /// <summary>
        /// Invokes a context menu to provide dynamic text in a watermark.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DynamicTextButton_Click(object sender, RoutedEventArgs e)
        {
            // Dynamically create the tocken menu the first time
            if (DynamicTextMenu.Items.Count == 0)
            {
                // Built on the first click only, because later clicks find items already present
                // and reuse this menu.
                ContextMenu menu = new ContextMenu();
                // Each token becomes an item: Display as the header, the token itself as
                // DataContext for insertion, and its string form as Tag, which also serves as the
                // item's accessible name.
                var menuItems = WatermarkTokens.AllTokens.Select(
                    (Token token) => {
                        var item = new MenuItem() { Header = token.Display, DataContext = token, Tag = token.ToString() };
                        return item;
                    });

                foreach (MenuItem item in menuItems)
                {
                    item.Click += DynamicTextItem_Click;
                    item.SetValue(AutomationProperties.NameProperty, item.Tag);
                    menu.Items.Add(item);
                }

                this.DynamicTextMenu = menu;
            }

            DynamicTextMenu.PlacementTarget = DynamicTextButton;
            DynamicTextMenu.Placement = PlacementMode.RelativePoint;
            // Opened before its width is read, since a menu that has not been opened and laid out
            // has no ActualWidth to measure.
            DynamicTextMenu.IsOpen = true;
            double menuWidth = DynamicTextMenu.ActualWidth;
            double buttonWidth = DynamicTextButton.ActualWidth;

            if (menuWidth > buttonWidth)
            {
                // Right-aligns a wider menu with the button. With a 120 wide menu and a 40 wide
                // button the offset is -75, so the menu spans -75 to 45 and its right edge ends 5
                // units past the button's.
                DynamicTextMenu.HorizontalOffset = -(menuWidth - 5 - buttonWidth);
            }

            // Places the menu just below the button's bottom edge.
            DynamicTextMenu.VerticalOffset = DynamicTextButton.ActualHeight;
        }

        private void DynamicTextButton_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Marking the event handled keeps right-clicks from opening a menu; only the click
            // handler shows it.
            e.Handled = true; // suppresses the default context menu
        }

        private void DynamicTextItem_Click(object sender, RoutedEventArgs e)
        {
            // The menu closes before the token goes in, so focus can return to the text box
            // afterwards.
            DynamicTextMenu.IsOpen = false;
            MenuItem item = (MenuItem)sender;
            Token token = (Token)item.DataContext;
            WmkTextBox.InsertToken(token);
            UpdateWmkTextboxAutomationName();
            this.WmkTextBox.Focus();
            // A watermark with an inserted token counts as dynamic.
            _editorVM.IsDynamic = true;
        }

        private void EditorWindow_ContentRendered(object sender, EventArgs e)
        {
            // After the first render, a new watermark whose box still shows the default text is
            // cleared, so the user starts typing into an empty field.
            if (WmkTextBox.Text == WatermarkText.Default && _mode == WatermarkEditorMode.New)
            {
                WmkTextBox.Text = "";
            }
        }

        private void WmkTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Is the watermark dynamic?  (Contains tokens)
            _editorVM.IsDynamic = WmkTextBox.ContainsTokens;

            // Should the whitespace validation rule be applied?  (Not allowed to just have spaces in text field.)
            if (WmkTextBox.Text.Trim().Length == 0)
            {
                // The error is attached to the Text binding so WPF's validation visuals appear on
                // the text box.
                BindingExpression be = WmkTextBox.GetBindingExpression(TokenizedTextBox.TextProperty);

                // Mark textbox as invalid
                ValidationError error = new ValidationError(_whitespaceRule, be);
                // This check flags empty text as well as whitespace-only text: "" is marked
                // invalid here even though WhitespaceValidationRule itself accepts "".
                Validation.MarkInvalid(be, error);
            }

            // Empty text falls back to the default watermark text in the view model
            if (string.IsNullOrEmpty(WmkTextBox.Text))
            {
                // The view model keeps the default text while the box stays empty, so the model
                // never holds an empty watermark text.
                _editorVM.Text = Tortadex.Common.WatermarkManagement.Properties.WatermarkText.Default;
                WmkTextBox.Text = "";
            }

            UpdateWmkTextboxAutomationName();
        }

        private void EditorWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Handle F1 key to bring up context sensitive help
            if (e.Key == System.Windows.Input.Key.F1)
            {
                // Marking F1 handled stops further handling of the key; HelpClick ignores its
                // arguments, so null is fine.
                e.Handled = true;
                this.HelpClick(null, null);
            }
        }

        private void TransparencyUpDown_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Hands key handling to the control's own up-down key logic.
            TransparencyUpDown.NumericUpDown_PreviewKeyDown(sender, e, false);
        }


        private void OrientationClicked(object sender, RoutedEventArgs e)
        {
            // Choosing Diagonal or Horizontal resets the angle to 0 when the current value does
            // not parse as an integer or WatermarkAngle.IsValid rejects it; "abc" becomes 0.
            // Manual leaves the angle unchanged.
            if (OrientationDiagonalBtn.IsChecked == true || OrientationHorizontalBtn.IsChecked == true)
            {
                int angle = 0;
                if (!Int32.TryParse(AngleUpDown.ValueAsString, out angle) || !WatermarkAngle.IsValid(angle))
                {
                    AngleUpDown.Value = 0;
                }
            }
        }
    }

    /// <summary>
    /// Validation rule to check for nothing but whitespace in an input element
    /// </summary>
    public class WhitespaceValidationRule : ValidationRule
    {
        /// <summary>
        /// Only a non-empty string made entirely of whitespace fails: "   " is invalid, while null,
        /// a non-string value and "" pass. A failure carries no error content.
        /// </summary>
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string text = value as string;
            if (text != null && text.Length > 0 && text.Trim().Length == 0)
            {
                return new ValidationResult(false, null);
            }
            else
            {
                return new ValidationResult(true, null);
            }
        }
    }
}
