/*
 * Edits a fax dialing prefix in a WPF text box. It accepts only digits, commas, w/W, # and *, and
 * rejects any edit that would push the combined fax number length past a shared limit. Each text
 * change is checked in TextBoxCtrl_TextChanged. An accepted edit replaces _content and raises
 * FeatureContentChanged, while a rejected one restores the last accepted Id, picks an error string
 * and sets IsValid false, which shows the inline message and tooltip through
 * HandleInvalidContentHelpVisibility. The prefix length and the derived total live in static
 * members of ConstrainableView, so they are kept at type level rather than per view. Losing focus
 * hides the error and raises the current text as content again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;
using Tortadex.PrinterExtension.Hotkeys;

namespace Tortadex.PrinterExtension.Features.FaxDialingPrefix
{
    [FeatureStackId(FeatureStackId.FaxDialingPrefix, FeatureStackLevel.Silver)]
    public partial class FaxDialingPrefixView: ConstrainableView, IValidatableView, IContentFeatureView<BaseData>, IConstrainableView, IHotkeyTarget
    {
        /// <summary>
        /// Registered under the name FaxDialingPrefixErrorIconDesc, which matches the CLR wrapper
        /// below rather than this field's name; bindings locate the property by the registered
        /// name.
        /// </summary>
        public static readonly DependencyProperty FaxDialingPrefixErrorIconProperty = DependencyProperty.Register("FaxDialingPrefixErrorIconDesc", typeof(string), typeof(FaxDialingPrefixView));

        public static readonly DependencyProperty FaxDialingPrefixErrorTextProperty = DependencyProperty.Register("FaxDialingPrefixErrorText", typeof(string), typeof(FaxDialingPrefixView));
        private string _featureDisplayName;
        private BaseData _content;
        /// <summary>
        /// Starts as an empty delegate so it can be invoked without a null check; subscribers can't
        /// remove this initial delegate, so the field never becomes null.
        /// </summary>
        private EventHandler<FeatureEventArgs<BaseData>> _featureContentChanged = delegate { };//avoid null checks
        private int _requiredPINLength;
        /// <summary>
        /// Backing field for MaximumLength, the per-prefix length cap checked in
        /// TextBoxCtrl_TextChanged.
        /// </summary>
        private int _maximumPINLength;
        private bool _isValid;
        /// <summary>
        /// Last prefix text accepted by TextBoxCtrl_TextChanged; rejected edits never reach it.
        /// </summary>
        string _pinValue = string.Empty;

        #region Constructor

        /// <summary>
        /// Constructor initializes members
        /// </summary>
        public FaxDialingPrefixView()
        {
            InitializeComponent();
            // Bindings with no explicit source resolve against this view's own properties, such as
            // FaxDialingPrefixErrorText and FaxDialingPrefixErrorIconDesc.
            DataContext = this;
            // Work that needs FeatureContent and the named controls is deferred to the Loaded
            // handler.
            Loaded += new RoutedEventHandler(FaxDialingPrefixView_Loaded);
        }

        /// <summary>
        /// This is called when the view is loaded
        /// </summary>
        /// <param name="sender">The object that sends this event</param>
        /// <param name="e">Contains event data</param>
        void FaxDialingPrefixView_Loaded(object sender, RoutedEventArgs e)
        {
            //initialize binding depending variables after the control has been instantiated
            TextBoxCtrl.Text = FeatureContent.DisplayName;
            // Places the caret after the loaded text rather than at the start.
            TextBoxCtrl.CaretIndex = TextBoxCtrl.Text.Length;

            // Both icons use the same application resource; the cast throws InvalidCastException
            // if that resource holds another type.
            FaxDialingPrefixErrorIcon.Source = (BitmapImage)System.Windows.Application.Current.Resources["errorIcon24Source"];
            InLineErrorIcon.Source = (BitmapImage)System.Windows.Application.Current.Resources["errorIcon24Source"];

            // The icon description and default error text are set once here;
            // TextBoxCtrl_TextChanged overwrites FaxDialingPrefixErrorText with a more specific
            // message when it rejects an edit.
            FaxDialingPrefixErrorIconDesc = ResourceSystem.GetString("ErrorIcon");
            FaxDialingPrefixErrorText = ResourceSystem.GetString("FaxDialingPrefixError");
            // Anchors the error tooltip to the text box, so HandleInvalidContentHelpVisibility
            // opens it beside the input.
            FaxDialingPrefixInvalidTooltip.PlacementTarget = TextBoxCtrl;
            //register a hotkey target
            HotkeyManager.RegisterControl(this, HotkeyDefs.FaxDialingPrefix, "Collection", false);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Flags if the pin is valid or not
        /// </summary>
        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                _isValid = value;
                // Every assignment, even of the same value, re-runs the visibility logic, so
                // setting false again reopens the tooltip.
                HandleInvalidContentHelpVisibility(_isValid);
            }
        }

        /// <summary>
        /// Handles the logic in displaying and hiding the infoicon depending on the validity
        /// </summary>
        /// <param name="value">Flags the infoicon is used to indicate error or help mode</param>
        void HandleInvalidContentHelpVisibility(bool value)
        {
            if (!value)
            {
                if (inlineErrorMessage.Visibility == Visibility.Collapsed)
                {
                    inlineErrorMessage.Opacity = 100.0;
                    inlineErrorMessage.Visibility = Visibility.Visible;
                }

                // An open tooltip is closed first so that setting IsOpen to true below is an
                // actual change and the tooltip opens afresh.
                if (FaxDialingPrefixInvalidTooltip.IsOpen)
                {
                    FaxDialingPrefixInvalidTooltip.StaysOpen = true;
                    FaxDialingPrefixInvalidTooltip.IsOpen = false;
                }
                FaxDialingPrefixInvalidTooltip.IsOpen = true;
                FaxDialingPrefixInvalidTooltip.StaysOpen = true;
            }
            else
            {
                // Valid input hides both the inline message and the tooltip.
                inlineErrorMessage.Visibility = Visibility.Collapsed;
                FaxDialingPrefixInvalidTooltip.StaysOpen = true;
                FaxDialingPrefixInvalidTooltip.IsOpen = false;
            }
        }

        protected override IEnumerable<long> GetWarningConstraint()
        {
            // Null when no content has been set yet.
            return _content != null ? _content.WarningHelpIds : null;
        }

        #endregion

        #region Events
        private void TextBox_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Marking the event handled stops the text box's context menu from opening.
            e.Handled = true;
        }

        /// <summary>
        /// This is the event that gets called when we interract with the textbox
        /// </summary>
        /// <param name="sender">The object that sends this event</param>
        /// <param name="e">Contains event data</param>
        private void TextBoxCtrl_TextChanged(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            // The pattern accepts only digits, commas, w or W, # and *, and it also matches the
            // empty string, so clearing the box passes this check.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^[0-9,wW#*]*$");
            // Projected total: the prefix is counted once per fax number and faxnumberlength is
            // added. For example, with 2 numbers, a base length of 20 and a 4-character prefix,
            // the total is 4 * 2 + 20 = 28.
            ConstrainableView.totalfaxnumberlength = (textBox.Text.Length * numberoffaxnumbers) + faxnumberlength;
            if (regex.IsMatch((textBox.Text)))
            {
                // With a maximum of 30, the 4-character prefix above passes, while a 6-character
                // one gives 6 * 2 + 20 = 32 and is rejected.
                if (ConstrainableView.totalfaxnumberlength <= ConstrainableView.maxfaxnumberlength)
                {
                    //reset error message
                    if (textBox.Text.Length <= this.MaximumLength || textBox.Text.Length < ConstrainableView.dialingprefixlength)
                    {
                        // Reached when the text fits MaximumLength, or when it is shorter than the
                        // previously accepted prefix, so shortening is allowed even above the cap.
                        IsValid = true;
                        this._pinValue = textBox.Text;
                        Log.Msg(LogLevel.Inform, "FaxDialingPrefix changed ='{0}'", _pinValue);
                        // Id and DisplayName both hold the text, and subscribers receive the new
                        // content on every accepted keystroke, not only on focus loss.
                        this._content = new BaseData(this._pinValue, this._pinValue);
                        this._featureContentChanged(sender, new FeatureEventArgs<BaseData>(this._content));
                        // Records the accepted length and recomputes the shared total from it, so
                        // the total reflects the accepted prefix rather than the projection
                        // computed at the top of the handler.
                        ConstrainableView.dialingprefixlength = this._pinValue.Length;
                        ConstrainableView.totalfaxnumberlength = (ConstrainableView.dialingprefixlength * numberoffaxnumbers) + faxnumberlength;
                    }
                    else
                    {
                        // Restores the last accepted text. If this handler is attached to the
                        // box's TextChanged, the assignment re-enters it with the restored text;
                        // the lines below run after that call returns and still leave IsValid
                        // false.
                        textBox.Text = this._content.Id;
                        // Message for a prefix longer than MaximumLength.
                        FaxDialingPrefixErrorText = ResourceSystem.GetString("FaxDialingPrefixMaxLengthError");
                        textBox.CaretIndex = textBox.Text.Length;
                        // Rolls the shared length and total back to the restored prefix, undoing
                        // the projection made at the top.
                        ConstrainableView.dialingprefixlength = this._content.Id.Length;
                        ConstrainableView.totalfaxnumberlength = (ConstrainableView.dialingprefixlength * numberoffaxnumbers) + faxnumberlength;
                        IsValid = false;
                    }
                }
                else
                {
                    textBox.Text = this._content.Id;
                    // Message for a prefix that would push the combined number past
                    // maxfaxnumberlength.
                    FaxDialingPrefixErrorText = ResourceSystem.GetString("FaxNumberTotalLengthError");
                    textBox.CaretIndex = textBox.Text.Length;
                    ConstrainableView.dialingprefixlength = this._content.Id.Length;
                    ConstrainableView.totalfaxnumberlength = (ConstrainableView.dialingprefixlength * numberoffaxnumbers) + faxnumberlength;
                    IsValid = false;
                }
            }
            else
            {
                textBox.Text = this._content.Id;
                // Message for characters outside the allowed set.
                FaxDialingPrefixErrorText = ResourceSystem.GetString("FaxDialingPrefixError");
                textBox.CaretIndex = textBox.Text.Length;
                ConstrainableView.dialingprefixlength = this._content.Id.Length;
                ConstrainableView.totalfaxnumberlength = (ConstrainableView.dialingprefixlength * numberoffaxnumbers) + faxnumberlength;
                IsValid = false;
            }
        }

        /// <summary>
        /// This is called when the control loses focus when the value is changed and data could be saved
        /// </summary>
        /// <param name="sender">The object that sends this event</param>
        /// <param name="e">Contains event data</param>
        private void TextBoxCtrl_LostFocus(object sender, RoutedEventArgs e)
        {
            //reset error message
            inlineErrorMessage.Visibility = Visibility.Collapsed;
            FaxDialingPrefixInvalidTooltip.StaysOpen = true;
            FaxDialingPrefixInvalidTooltip.IsOpen = false;

            // No check runs here: whatever the box holds is committed, which after a rejected edit
            // is the restored previous prefix.
            string  data = (sender as TextBox).Text;
            Log.Msg(LogLevel.Inform, "FaxDialingPrefix ='{0}'", data);
            this._content = new BaseData(data, data);
            // Raises the same event as an accepted keystroke, so subscribers receive the value
            // again on focus loss.
            this._featureContentChanged(sender, new FeatureEventArgs<BaseData>(this._content));
        }

        private void TextBoxCtrl_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting everything on focus lets typing replace the whole prefix.
            TextBoxCtrl.SelectAll();
        }
        #endregion

        #region From IValidatableView
        public string FaxDialingPrefixErrorIconDesc
        {
            get { return (string)GetValue(FaxDialingPrefixErrorIconProperty); }
            set { SetValue(FaxDialingPrefixErrorIconProperty, value); }
        }

        public string FaxDialingPrefixErrorText
        {
            get { return (string)GetValue(FaxDialingPrefixErrorTextProperty); }
            set { SetValue(FaxDialingPrefixErrorTextProperty, value); }
        }
        #endregion
        #region IHelpFeature Members

        public List<object> ConstraintHelpIds
        {
            // Always holds two entries in fixed order: HelpIds first, then the content's
            // WarningHelpIds, or null when no content is set.
            get { return FeatureContent != null ? new List<object> { HelpIds, FeatureContent.WarningHelpIds } : new List<object> { HelpIds, null }; }
        }

        #endregion

        #region IFeatureView Members

        public string FeatureDisplayName
        {
            get { return _featureDisplayName; }
            set
            {
                _featureDisplayName = value;

                //notify visual studio designer
                NotifyPropertyChanged("FeatureDisplayName");
            }
        }

        public BaseData FeatureContent
        {
            get { return _content; }
            set
            {
                // Null is ignored, as is a value for which != against the current content is
                // false. The stored copy uses Id for both Id and DisplayName, so the Loaded
                // handler, which reads DisplayName, shows the Id.
                if (value != null && _content != value)
                {
                    _content = new BaseData(value.Id,value.Id);
                    Log.Msg(LogLevel.Trace, "PIN = {0}", _content.DisplayName);

                    //update label
                    TextBoxCtrl.Text = _content.Id;

                    //notify visual studio designer
                    NotifyPropertyChanged("FeatureContent");

                    //update the constraint icon
                    UpdateConstraintIcon();
                }
            }
        }

        public event EventHandler<FeatureEventArgs<BaseData>> FeatureContentChanged
        {
            // Custom accessors keep subscribers in the private field, so the handlers in this view
            // can invoke it directly.
            add { _featureContentChanged = (EventHandler<FeatureEventArgs<BaseData>>)Delegate.Combine(_featureContentChanged, value); }
            remove { _featureContentChanged = (EventHandler<FeatureEventArgs<BaseData>>)Delegate.Remove(_featureContentChanged, value); }
        }
        #endregion

        #region IConstrainableView Members

        public int MinimumLength
        {
            get { return _requiredPINLength; }
            set
            {
                // Notification and the icon refresh happen only when the value actually changes;
                // MaximumLength follows the same rule.
                if (_requiredPINLength != value)
                {
                    _requiredPINLength = value;

                    //notify visual studio designer
                    NotifyPropertyChanged("MinimumLength");

                    //update the constraint icon
                    UpdateConstraintIcon();
                }
            }
        }

        public int MaximumLength
        {
            get { return _maximumPINLength; }
            set
            {
                if (_maximumPINLength != value)
                {
                    _maximumPINLength = value;

                    //notify visual studio designer
                    NotifyPropertyChanged("MaximumLength");

                    //update the constraint icon
                    UpdateConstraintIcon();
                }
            }
        }

        protected void OnConstraintIconMouseEnter(object sender, MouseEventArgs e)
        {
            // Passes true on mouse enter, and false on mouse leave and on focus loss.
            OnConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(true, false));
        }

        protected void OnConstraintIconMouseLeave(object sender, MouseEventArgs e)
        {
            OnConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(false, false));
        }

        protected void OnConstraintIconKeyDown(object sender, KeyEventArgs e)
        {
            if (e != null && e.Key == Key.Space)
            {
                // Space passes null instead of true or false; other keys are ignored.
                OnConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(null, false));
            }
        }

        protected void OnConstraintIconLostFocus(object sender, RoutedEventArgs e)
        {
            OnConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(false, false));
        }

        #endregion

        #region ConstrainableView overrides
        /// <summary>
        /// Keyboard focus for the view goes to the text box, the alternate target is the constraint
        /// icon, and popups anchor to the label.
        /// </summary>
        public override FrameworkElement FocusTarget
        {
            get { return TextBoxCtrl; }
        }

        public override FrameworkElement AlternateFocusTarget
        {
            get { return constraintIcon; }
        }

        public override FrameworkElement PopupTarget
        {
            get { return FaxDialingPrefixLabel; }
        }
        #endregion
    }
}
