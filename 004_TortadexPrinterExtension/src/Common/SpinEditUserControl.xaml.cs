/*
 * Numeric spinner whose committed value is held in _lastValidCount and kept between MinCount and
 * MaxCount. Every input path (typing, pasting, the spin buttons, the arrow keys and the mouse
 * wheel) ends by writing the text box. SpinEditTextBox_TextChanged then validates that text,
 * raises CountChanged and refreshes which spin buttons are enabled. Rejected text is replaced by
 * the last valid count and an error tooltip opens beside the box; losing focus closes the tooltip
 * again.
 */
namespace Tortadex.PrinterExtension.Common
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Tortadex.Common.Diagnostics;
    using Tortadex.Common.Features;

    /// <summary>
    /// Base SpinEditUserControl.
    /// </summary>
    public partial class SpinEditUserControl : SelectionUserControl
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public SpinEditUserControl()
        {
            this.InitializeComponent();
            // Anchors the error tooltip to the text box, so the PlacementRectangle set on
            // rejection is measured against the box.
            this.SpinEditInvalidCount.PlacementTarget = this.SpinEditTextBoxCtrl;
            // Writing the text runs SpinEditTextBox_TextChanged at once. "1" passes the default
            // bounds 1..999, so CountChanged is raised before any caller can subscribe, and the
            // buttons start with Up enabled and Down disabled.
            this.SpinEditTextBoxCtrl.Text = _lastValidCount.ToString();
            // The resource must be a BitmapImage, or this cast throws inside the constructor.
            this.SpinEditErrorIcon.Source = (System.Windows.Media.Imaging.BitmapImage)Application.Current.Resources["errorIcon24Source"];
        }

        #region Public properties
        
        /// <summary>
        /// Property to get/set count
        /// </summary>
        public int Count
        {
            get
            {
                return _lastValidCount;
            }

            // Stores the value and writes it to the text box, so SpinEditTextBox_TextChanged
            // raises CountChanged and refreshes the button states.
            set
            {
                if (_lastValidCount != value)
                {
                    _lastValidCount = value;
                    this.SpinEditTextBoxCtrl.Text = _lastValidCount.ToString();
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum count for control.
        /// </summary>
        public int MaxCount
        {
            get { return this._maxCount; }
            // Refreshes the button states without moving focus but does not clamp the current
            // count. For example, with 10 committed, setting MaxCount to 5 disables Up while 10
            // stays committed.
            set
            {
                _maxCount = value;
                this.UpdateButtons(false);
            }
        }

        /// <summary>
        /// Gets or sets the minimum count for control.
        /// </summary>
        public int MinCount
        {
            get { return this._minCount; }
            // As with MaxCount, only the button states are refreshed; a count below the new
            // minimum is not moved into range.
            set
            {
                _minCount = value;
                this.UpdateButtons(false);
            }
        }

        /// <summary>
        /// Gets or sets the feature name to be used for display grid.
        /// </summary>
        public string FeatureDisplayName { get; set; }

        #endregion

        #region Public events

        /// <summary>
        /// The delegate to get notified from the button event.
        /// </summary>
        public event EventHandler<FeatureEventArgs<int>> CountChanged = delegate { };

        #endregion

        #region Private members

        /// <summary>
        /// Value of the last valid count
        /// </summary>
        private int _lastValidCount = 1;

        /// <summary>
        /// Required field to store max value passed by the caller.
        /// </summary>
        private int _maxCount = 999;

        /// <summary>
        /// Required field to store min count passed by the caller.
        /// </summary>
        private int _minCount = 1;

        #endregion

        #region Private methods

        /// <summary>
        /// Handles the textbox text input and manages the count.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpinEditTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ushort count = 1;

            // Validate the input.
            if (string.IsNullOrEmpty(this.SpinEditTextBoxCtrl.Text))
            {
                // An emptied box snaps back to MinCount. Writing the text re-enters this handler,
                // which validates it, raises CountChanged and updates the buttons. With MinCount
                // 1, clearing the box therefore raises CountChanged(1) twice: once from the nested
                // call and once here. The return skips the final UpdateButtons, which the nested
                // call already ran.
                _lastValidCount = this.MinCount;
                this.SpinEditTextBoxCtrl.Text = this._lastValidCount.ToString();
                OnSpinEditCountChanged(_lastValidCount); //setting to null will default to min.
                Log.Msg(LogLevel.Info, "SpinEditTextBox is NullOrEmpty", "SpinEditTextBox_TextChanged");
                return;
            }
            else
                if (this.ValidateAndParseSpinEditCount(this.SpinEditTextBoxCtrl.Text, out count))
                {
                    // A valid entry closes any error tooltip left open by an earlier rejection
                    // before the parsed value is committed.
                    this.SpinEditInvalidCount.StaysOpen = true;
                    this.SpinEditInvalidCount.IsOpen = false;
                    _lastValidCount = count;
                    OnSpinEditCountChanged(this._lastValidCount);
                }
                else
                {
                    // Rejected text is replaced by the last valid count. This write re-enters the
                    // handler with valid text, which commits the same value again. For example,
                    // with 5 committed and "5x" typed, CountChanged(5) is raised and the box shows
                    // 5.
                    this.SpinEditTextBoxCtrl.Text = _lastValidCount.ToString();
                    // The tooltip is shown only while the main window is loaded. If there is no
                    // current application or main window, the exception is swallowed and only the
                    // revert above takes effect.
                    try
                    {
                        if (Application.Current.MainWindow.IsLoaded) //Adding check to handle Native for this popup.
                        {
                            this.SpinEditTextBoxCtrl.SelectAll();
                            this.BringIntoView();
                            // Places the tooltip at the end of the restored text. StaysOpen is
                            // turned off only after opening, so a click elsewhere dismisses it.
                            this.SpinEditInvalidCount.PlacementRectangle = this.SpinEditTextBoxCtrl.GetRectFromCharacterIndex(this.SpinEditTextBoxCtrl.Text.Length);
                            this.SpinEditInvalidCount.IsOpen = true;
                            this.SpinEditInvalidCount.StaysOpen = false;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

            // Runs after both the valid and the rejected path, so Up and Down match the count just
            // committed; passing false leaves focus where it is.
            this.UpdateButtons(false);
        }

        /// <summary>
        /// Handles increment or decrement when scrolling a mouse wheel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpinEditTextBox_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel steps follow the button states, so the wheel stops at the same limits as the
            // buttons; a Delta of 0 does nothing.
            if (e.Delta > 0 && this.SpinEditUp.IsEnabled) // Wheel scrolled up  
                this.TryIncrementCount();
            else if (e.Delta < 0 && this.SpinEditDown.IsEnabled) // Wheel scrolled down 
                this.TryDecrementCount();
        }

        /// <summary>
        /// Handles increment or decrement when pressing up(Key.Up) or down(Key.Down)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpinEditTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marked handled first so Up and Down never reach the TextBox, even at a limit where
            // the count cannot change. Any other key is released again below and processed
            // normally.
            e.Handled = true;

            if (e.Key == Key.Up)
            {
                this.TryIncrementCount();
            }
            else if (e.Key == Key.Down)
            {
                this.TryDecrementCount();
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Handles paste input in text field
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpinEditTextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Need to explicitly trap the usage of Copy+Paste.
            try
            {
                // Only non-string data is refused. Pasted text goes through
                // SpinEditTextBox_TextChanged like typed text, and an exception while inspecting
                // the data also cancels the paste.
                if (!e.DataObject.GetDataPresent(typeof(string)))
                {
                    e.CancelCommand();
                }
            }
            catch
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Function for invoking event to notify count got changed.
        /// </summary>
        /// <param name="SpinEditCount">New value of count</param>
        private void OnSpinEditCountChanged(int SpinEditCount)
        {
            this.CountChanged(this, new FeatureEventArgs<int>(SpinEditCount));
        }

        /// <summary>
        /// Up button handler.
        /// </summary>
        private void SpinEditUp_Click(object sender, RoutedEventArgs e)
        {
            this.TryIncrementCount();
        }

        /// <summary>
        /// Down button handler.
        /// </summary>
        private void SpinEditDown_Click(object sender, RoutedEventArgs e)
        {
            this.TryDecrementCount();
        }

        /// <summary>
        /// Attempts to increment the current count by one.
        /// </summary>
        private void TryIncrementCount()
        {
            // In case it is up arrow key and count is less than its maximum
            if (_lastValidCount < MaxCount)
            {
                // The field is raised before the text is written, so the reparse in
                // SpinEditTextBox_TextChanged matches it, raises CountChanged and updates the
                // buttons. With 998 committed and MaxCount 999, one step gives 999 and disables
                // Up. Selecting all lets the next digit typed replace the value.
                _lastValidCount++;
                this.SpinEditTextBoxCtrl.Text = _lastValidCount.ToString();
                this.SpinEditTextBoxCtrl.SelectAll();
            }
        }

        /// <summary>
        /// Attempts to decrement the current count by one.
        /// </summary>
        private void TryDecrementCount()
        {
            // In case it is down arrow key and count is greater than it's minimum
            if (_lastValidCount > MinCount)
            {
                // Mirrors TryIncrementCount, bounded by MinCount: with MinCount 1, a count of 2
                // steps to 1 and Down becomes disabled.
                _lastValidCount--;
                this.SpinEditTextBoxCtrl.Text = _lastValidCount.ToString();
                this.SpinEditTextBoxCtrl.SelectAll();
            }
        }
        /// <summary>
        /// Validates if the count to be set is greater than maxcout or smaller than mincount
        /// </summary>
        /// <param name="value">Value of the count to be set </param>
        /// <param name="count">OUT : Returns count.</param>
        /// <returns>Returns true on successful validation else false.</returns>
        private bool ValidateAndParseSpinEditCount(string value, out ushort count)
        {
            // NumberStyles.None accepts plain digits only, so signs, spaces and separators fail,
            // as does anything above 65535 for ushort; on failure count is 0.
            bool isNumber = ushort.TryParse(value, System.Globalization.NumberStyles.None, null, out count);
            // Any text starting with "0" is rejected before the range check, so "007" fails, and
            // so does "0" itself even when MinCount is 0.
            if (value.StartsWith("0", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // Both bounds are inclusive: with 1..999, "999" passes and "1000" fails.
            bool isWithinLimit = MinCount <= count && count <= MaxCount;

            return isNumber ? isWithinLimit : false;
        }

        /// <summary>
        /// Sets focus and update button states
        /// </summary>
        private void UpdateButtons(bool bIsFocus=true)
        {
            // A disabled text box disables both buttons whatever the count is.
            if (!this.SpinEditTextBoxCtrl.IsEnabled)
            {
                this.SpinEditUp.IsEnabled = false;
                this.SpinEditDown.IsEnabled = false;
            }
            else
            {
                // The comparisons are strict, so a count equal to a bound disables that direction.
                // When bIsFocus is true and a button switches off at a limit, focus moves to the
                // text box instead of staying on the disabled button. Every call in this class
                // passes false.
                if (this._lastValidCount < MaxCount)
                {
                    this.SpinEditUp.IsEnabled = true;
                }
                else
                {
                    this.SpinEditUp.IsEnabled = false;
                    if (bIsFocus)
                    {
                        this.SpinEditTextBoxCtrl.Focus();
                    }
                }

                if (this._lastValidCount > MinCount)
                {
                    this.SpinEditDown.IsEnabled = true;
                }
                else
                {
                    this.SpinEditDown.IsEnabled = false;
                    if (bIsFocus)
                    {
                        this.SpinEditTextBoxCtrl.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Event handler to handle focus in event. When focused set, text will be selected.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SpinEditTextBox_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            this.SpinEditTextBoxCtrl.SelectAll();
        }

        /// <summary>
        /// Event handler when focused out from SpinEdit for validation.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SpinEditTextBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            ushort count = 1;
            // Checks the text again on leaving; text that fails is replaced by Count, the
            // committed value.
            if (!this.ValidateAndParseSpinEditCount(this.SpinEditTextBoxCtrl.Text, out count))
            {
                this.SpinEditTextBoxCtrl.Text = this.Count.ToString();
            }

            // In case of Native validation error shown.
            if (this.SpinEditInvalidCount.IsOpen)
            {
                // Closes a tooltip opened by a rejection so that it does not outlast the focus.
                this.SpinEditInvalidCount.StaysOpen = true;
                this.SpinEditInvalidCount.IsOpen = false;
            }
        }

        /// <summary>
        /// Event handler to reset focus on TextBox on mouse up
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpinEditUpDown_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Sends focus back to the text box after a spin button is released, so arrow keys and
            // typing keep going to it, and marks the mouse-up handled.
            this.SpinEditTextBoxCtrl.Focus();
            e.Handled = true;
        }

        #endregion

        #region Overridden members

        public override FrameworkElement FocusTarget
        {
            get
            {
                return this.SpinEditTextBoxCtrl;
            }
        }

        public override FrameworkElement AlternateFocusTarget
        {
            get 
            { 
                return this.constraintIcon1; 
            }
        }

        public override FrameworkElement PopupTarget
        {
            get
            {
                // Because PopupTarget is the text box, SelectionUserControl.Hotkey registers its
                // hotkey when the text box loads.
                return this.SpinEditTextBoxCtrl;
            }
        }

        #endregion
    }
}
