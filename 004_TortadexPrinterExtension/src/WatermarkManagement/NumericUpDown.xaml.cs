/*
 * Provides a numeric text box with step buttons. The accepted number lives in the private _value
 * field, and both the Value dependency property and the ValueAsString text are kept in step with
 * it. Every change goes through the ValueAsString setter, whether it is typed, stepped by a button
 * or arrow key, or pushed in by a binding on Value. That setter filters characters, parses, checks
 * the range, cuts the value to two decimals and then writes Value back. Text it cannot accept
 * stays on screen and is flagged through a validation error on the text box binding.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Hotkeys;
using Tortadex.PrinterExtension.DataConverter;

namespace Tortadex.PrinterExtension.WatermarkManagement
{
    /// <summary>
    /// Interaction logic for NumericUpDown.xaml
    /// </summary>
    public partial class NumericUpDown : UserControl, INotifyPropertyChanged, IHotkeyTarget
    {
        /// <summary>
        /// Last value accepted by the ValueAsString setter. Value mirrors it, and the step handlers
        /// and button enabling read it rather than the text, so an invalid entry in the box does
        /// not change the base for the next step.
        /// </summary>
        private double _value;
        private FrameworkElement _popup;
        /// <summary>
        /// Starts as "0" to match the default of _value, so the text box shows zero before any
        /// value is set.
        /// </summary>
        private string _valueAsString = "0";
        /// <summary>
        /// Used only as the rule reference on the error that InvalidateText builds by hand; the
        /// text binding itself carries no validation rules.
        /// </summary>
        private ValidationRule _numericRule = new NumericValidationRule();

        #region DependencyProperties

        /// <summary>
        /// Identified the Value dependency property
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", 
                typeof(Double),
                typeof(NumericUpDown),
                new FrameworkPropertyMetadata(default(Double), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(ValueAsDoubleChangedCallback)));

        /// <summary>
        /// Identifies the Step dependency property
        /// </summary>
        public static readonly DependencyProperty StepProperty =
            DependencyProperty.Register("Step", typeof(Double), typeof(NumericUpDown), new PropertyMetadata(1.0));

        /// <summary>
        /// Identifies the DecrementButtonContent property
        /// </summary>
        public static readonly DependencyProperty DecrementButtonContentProperty =
            DependencyProperty.Register("DecrementButtonContent", typeof(object), typeof(NumericUpDown), new PropertyMetadata("\uE108"));

        /// <summary>
        /// Identifies the IncrementButtonContent property
        /// </summary>
        public static readonly DependencyProperty IncrementButtonContentProperty =
            DependencyProperty.Register("IncrementButtonContent", typeof(object), typeof(NumericUpDown), new PropertyMetadata("\uE109"));

        /// <summary>
        /// Identifies the LoopValues property
        /// </summary>
        public static readonly DependencyProperty LoopValuesProperty =
            DependencyProperty.Register("LoopValues", typeof(bool), typeof(NumericUpDown), new PropertyMetadata(false));

        /// <summary>
        /// Identifies the MinValue property
        /// </summary>
        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(Double), typeof(NumericUpDown), new PropertyMetadata(Double.MinValue));

        /// <summary>
        /// Identifies the MaxValue property
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(Double), typeof(NumericUpDown), new PropertyMetadata(Double.MaxValue));

        /// <summary>
        /// Identifies the FormatString property
        /// </summary>
        public static readonly DependencyProperty FormatStringProperty =
            DependencyProperty.Register("FormatString", typeof(string), typeof(NumericUpDown), new PropertyMetadata(
                null, FormatStringChanged));

        /// <summary>
        /// Identifies the UseVerticalButtons property
        /// </summary>
        public static readonly DependencyProperty UseVerticalButtonsProperty =
            DependencyProperty.Register("UseVerticalButtons", typeof(bool), typeof(NumericUpDown), new PropertyMetadata(false));

        /// <summary>
        /// Identifies the AutomationName property
        /// </summary>
        public static readonly DependencyProperty AutomationNameProperty =
            DependencyProperty.Register("AutomationName", typeof(string), typeof(NumericUpDown), new PropertyMetadata("", new PropertyChangedCallback(AutomationNameChangedCallback)));

        /// <summary>
        /// Identifies the IsDecimalAllowed property
        /// </summary>
        public static readonly DependencyProperty IsDecimalAllowedProperty =
            DependencyProperty.Register("IsDecimalAllowed", typeof(bool), typeof(NumericUpDown), new PropertyMetadata(false));

        /// <summary>
        /// Identifies the IsNegativeAllowed property
        /// </summary>
        public static readonly DependencyProperty IsNegativeAllowedProperty =
            DependencyProperty.Register("IsNegativeAllowed", typeof(bool), typeof(NumericUpDown), new PropertyMetadata(false));
        #endregion // DependencyProperties

        /// <summary>
        /// NumericUpDown constructor
        /// </summary>
        public NumericUpDown()
        {
            InitializeComponent();

            // Automation names and arrow visibility are applied once the control has loaded, and
            // UpdateButtons also does nothing until IsLoaded is true.
            Loaded += NumericUpDown_Loaded;
            // A static system event, so the arrows switch when high contrast is turned on or off
            // while the control is showing. It is subscribed on load and released on unload.
            Unloaded += NumericUpDown_Unloaded;
            // PopupTarget defaults to the control itself until a non-null element is assigned.
            _popup = this;
        }

        /// <summary>
        /// The Value to be handled by the up/down buttons represented as a string.
        /// </summary>
        public string ValueAsString
        {
            get { return _valueAsString; }
            set
            {
                double valueAsDouble;
                // First gate: a character other than a digit, or other than the culture's decimal
                // separator and negative sign when those are allowed, discards the input and
                // restores the text of the last accepted value. With IsDecimalAllowed false and a
                // period separator, typing 1.5 reverts the box to the previous number.
                if (ContainsInvalidChars(value))
                {
                    _valueAsString = _value.ToString();
                }
                else if (!value.EndsWith(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, StringComparison.CurrentCultureIgnoreCase) && 
                    Double.TryParse(value, out valueAsDouble) && valueAsDouble <= MaxValue && valueAsDouble >= MinValue)
                {
                    // Commits only when the text does not end in the separator, parses in the
                    // current culture and lies within MinValue..MaxValue. A trailing separator
                    // such as 12. is left uncommitted so the user can go on typing decimals. The
                    // value is then cut to two decimals: 3.14159 times 100 is 314.159, which
                    // rounds to 314.16, truncates to 314 and divides back to 3.14.
                    _value = Math.Truncate(Math.Round(valueAsDouble * 100.0, 2)) / 100.0;
                    // The text is cut the same way: digits after the separator beyond the second
                    // are dropped, so 3.14159 is shown as 3.14. Text without a separator is kept
                    // exactly as typed.
                    int index = value.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, StringComparison.CurrentCultureIgnoreCase);
                    if(index != -1)
                    {
                        string before = value.Substring(0, index);
                        string after = value.Substring(index + 1);
                        if(after.Length > 2)
                        {
                            after = after.Substring(0, 2);
                        }
                        _valueAsString = string.Format("{0}{1}{2}",before, NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, after);
                    }
                    else
                    {
                        _valueAsString = value;
                    }
                    // Writing Value raises ValueAsDoubleChangedCallback, which finds _value
                    // already equal to the new value and returns, so this setter is not entered
                    // again.
                    Value = _value;
                }
                else
                {
                    // Text that is unparsable, out of range or ends in the separator stays on
                    // screen, but _value and Value are left unchanged and the binding is flagged
                    // invalid. With MaxValue 10, typing 12 leaves Value at its previous number.
                    _valueAsString = value;
                    InvalidateText();
                }
                // Runs on every path, including rejected text, so the button state always follows
                // _value rather than the visible text.
                UpdateButtons();
                // Raised under the name ValueAsString on every path, so the text box binding can
                // pick up the restored or cut string.
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The Value to be handled by the up/down buttons
        /// </summary>
        public double Value
        {
            get { return (Double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void ValueAsDoubleChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NumericUpDown numericControl = d as NumericUpDown;
            var newValue = e.NewValue;
            // Sends outside changes to Value through the ValueAsString setter so they get the same
            // filtering, range check and rounding. The comparison with _value skips the echo
            // caused by the setter's own write to Value.
            if (numericControl != null && numericControl._value != (Double)e.NewValue)
            {
                // The double is converted with the current culture, so the text uses the same
                // decimal separator that the setter looks for.
                numericControl.ValueAsString = newValue.ToString();
            }
        }

        #region Properties

        /// <summary>
        /// Step change to the Value when incrementing and decrementing the control
        /// </summary>
        public double Step
        {
            get { return (double)GetValue(StepProperty); }
            set { SetValue(StepProperty, value); }
        }

        /// <summary>
        /// The button content of the minus (decrement) button
        /// </summary>
        public object DecrementButtonContent
        {
            get { return GetValue(DecrementButtonContentProperty); }
            set { SetValue(DecrementButtonContentProperty, value); }
        }

        /// <summary>
        /// The button content of the plus (increment) button
        /// </summary>
        public object IncrementButtonContent
        {
            get { return GetValue(IncrementButtonContentProperty); }
            set { SetValue(IncrementButtonContentProperty, value); }
        }

        /// <summary>
        /// Determines if the value should wrap around from the max to the minimum values.
        /// </summary>
        public bool LoopValues
        {
            get { return (bool)GetValue(LoopValuesProperty); }
            set { SetValue(LoopValuesProperty, value); }
        }

        /// <summary>
        /// Minimum value allowed, if the Value property reaches this value the minus
        /// button becomes disabled
        /// </summary>
        public Double MinValue
        {
            get { return (Double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        /// <summary>
        /// Maximum value allowed, if the Value property reaches this value the plus
        /// button becomes disabled
        /// </summary>
        public Double MaxValue
        {
            get { return (Double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        /// <summary>
        /// The StringFormat to be applied to the value displayed in the control
        /// </summary>
        public string FormatString
        {
            get { return (string)GetValue(FormatStringProperty); }
            set { SetValue(FormatStringProperty, value); }
        }

        /// <summary>
        /// Determines if the up and down buttons should appear beside or below one another.
        /// </summary>
        public bool UseVerticalButtons
        {
            get { return (bool)GetValue(UseVerticalButtonsProperty); }
            set { SetValue(UseVerticalButtonsProperty, value); }
        }

        /// <summary>
        /// The automation name to be applied to the control
        /// </summary>
        public string AutomationName
        {
            get { return (string)GetValue(AutomationNameProperty); }
            set { SetValue(AutomationNameProperty, value); }
        }

        private static void AutomationNameChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NumericUpDown control = (NumericUpDown)d;
            // Puts the name on the inner text box, the element that takes focus, so assistive
            // tools announce it there.
            AutomationProperties.SetName(control.textBox, (string)e.NewValue);
        }

        /// <summary>
        /// Determines if values that contain decimals will be allowed
        /// </summary>
        public bool IsDecimalAllowed
        {
            get { return (bool)GetValue(IsDecimalAllowedProperty); }
            set { SetValue(IsDecimalAllowedProperty, value); }
        }

        /// <summary>
        /// Determines if negative values will be allowed
        /// </summary>
        public bool IsNegativeAllowed
        {
            get { return (bool)GetValue(IsNegativeAllowedProperty); }
            set { SetValue(IsNegativeAllowedProperty, value); }
        }
        #endregion // Properties

        #region Private/Protected

        private void InvalidateText()
        {
            var textBinding = textBox.GetBindingExpression(TextBox.TextProperty);
            ValidationError error = new ValidationError(_numericRule, textBinding);
            Validation.MarkInvalid(textBinding, error);
        }

        private bool ContainsInvalidChars(string text)
        {
            // Builds a negated character class from the allowed characters. With decimals and
            // negatives both allowed, a period separator and a hyphen sign, the pattern is
            // [^0-9.-]+, and any match means at least one disallowed character. The sign is
            // checked only as a character and not for its position, so 1-2 passes here and is then
            // rejected by the parse in the setter.
            string decimalPortion = IsDecimalAllowed ? NumberFormatInfo.CurrentInfo.NumberDecimalSeparator : "";
            string negativePortion = IsNegativeAllowed ? NumberFormatInfo.CurrentInfo.NegativeSign : "";
            string regex = string.Format("[^0-9{0}{1}]+",decimalPortion,negativePortion);
            Regex invalidCharacters = new Regex(regex);

            // An empty string holds no disallowed character, so clearing the box passes this test,
            // then fails to parse and is left flagged invalid while _value keeps its old number.
            return invalidCharacters.IsMatch(text);
        }

        private void textBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting all on focus lets a typed number replace the old one instead of being
            // inserted into it.
            textBox.SelectAll();
            e.Handled = true;
        }

        #region Button Handling

        private void NumericUpDown_Unloaded(object sender, RoutedEventArgs e)
        {
            SystemParameters.StaticPropertyChanged -= OnStaticPropertyChanged;
        }

        private void NumericUpDown_Loaded(object sender, RoutedEventArgs e)
        {
            SystemParameters.StaticPropertyChanged -= OnStaticPropertyChanged;
            SystemParameters.StaticPropertyChanged += OnStaticPropertyChanged;

            // Covers the default empty name, which never fires AutomationNameChangedCallback.
            AutomationProperties.SetName(textBox, AutomationName);

            // Both button pairs get the same localized names because only one pair is visible at a
            // time, chosen by UseVerticalButtons.
            AutomationProperties.SetName(VerticalDecrementButton, ResourceSystem.GetString("DecrementButtonText"));
            AutomationProperties.SetName(VerticalIncrementButton, ResourceSystem.GetString("IncrementButtonText"));

            AutomationProperties.SetName(DecrementBtn, ResourceSystem.GetString("DecrementButtonText"));
            AutomationProperties.SetName(IncrementBtn, ResourceSystem.GetString("IncrementButtonText"));

            // Applies the current high-contrast setting once; later changes arrive through
            // OnStaticPropertyChanged.
            SetArrowVisibility();
        }

        /// <summary>
        /// Public so a host can forward its key events. Up and Down step the value, or Right and
        /// Left when useLeftRightKey is true, and the other pair is passed on unhandled in each
        /// mode.
        /// </summary>
        public void NumericUpDown_PreviewKeyDown(object sender, KeyEventArgs e, bool useLeftRightKey = false)
        {
            // Marked handled first and reset only for unused keys, so a stepping key is not passed
            // on to later handlers on the route.
            e.Handled = true;

            if (!useLeftRightKey)
            {
                if (e.Key == Key.Up)
                {
                    IncrementClick(sender, e);
                }
                else if (e.Key == Key.Down)
                {
                    DecrementClick(sender, e);
                }
                else
                {
                    e.Handled = false;
                }

                return;
            }

            if (e.Key == Key.Right)
            {
                IncrementClick(sender, e);
            }
            else if (e.Key == Key.Left)
            {
                DecrementClick(sender, e);
            }
            else
            {
                e.Handled = false;
            }
        }

        private void IncrementClick(object sender, RoutedEventArgs e)
        {
            // Steps from the accepted _value, not from the displayed text. With LoopValues, going
            // past MaxValue wraps to MinValue: for MinValue 0, MaxValue 10 and Step 3, the value 9
            // goes to 0. Without it the result is clamped, so 9 goes to 10.
            double incrementedValue = _value + Step;
            if (LoopValues)
            {
                if (incrementedValue > MaxValue)
                {
                    // Wraps exactly to MinValue and does not carry over the part of the step
                    // beyond MaxValue.
                    ValueAsString = MinValue.ToString();
                }
                else
                {
                    ValueAsString = incrementedValue.ToString();
                }
            }
            else
            {
                if (incrementedValue <= MaxValue)
                {
                    ValueAsString = incrementedValue.ToString();
                }
                else
                {
                    ValueAsString = MaxValue.ToString();
                }
            }
        }

        private void DecrementClick(object sender, RoutedEventArgs e)
        {
            // Mirror of IncrementClick. With LoopValues, 1 minus 3 under MinValue 0 wraps to
            // MaxValue 10; otherwise it is clamped to 0. The result still passes the ValueAsString
            // checks, so with the default MinValue a step below zero is discarded when
            // IsNegativeAllowed is false.
            double decrementedValue = _value - Step;

            if (LoopValues)
            {
                if (decrementedValue < MinValue)
                {
                    ValueAsString = MaxValue.ToString();
                }
                else
                {
                    ValueAsString = decrementedValue.ToString();
                }
            }
            else
            {
                if (decrementedValue >= MinValue)
                {
                    ValueAsString = decrementedValue.ToString();
                }
                else
                {
                    ValueAsString = MinValue.ToString();
                }
            }
        }

        private void UpdateButtons()
        {
            // Skipped while looping, because neither end then blocks a step, and before the
            // control has loaded. Only the side-by-side buttons are toggled here; the vertical
            // pair always stays enabled.
            if (LoopValues || !IsLoaded)
            {
                return;
            }

            // Exact comparison against the limit. Clamping 9 plus 3 under MaxValue 10 stores
            // exactly 10, which disables the increment button.
            if (_value == MaxValue)
            {
                IncrementBtn.IsEnabled = false;
            }
            else
            {
                IncrementBtn.IsEnabled = true;
            }

            if (_value == MinValue)
            {
                DecrementBtn.IsEnabled = false;
            }
            else
            {
                DecrementBtn.IsEnabled = true;
            }
        }

        /// <summary>
        /// Used to listen for changes to the SystemParameters and listens for changes to the high contrast property.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnStaticPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Acts only on the HighContrast notification among all system parameter changes.
            if (e.PropertyName.Equals("HighContrast"))
            {
                SetArrowVisibility();
            }
        }

        /// <summary>
        /// Updates the visibility of arrow icons based on the high contrast property.
        /// </summary>
        private void SetArrowVisibility()
        {
            // Switches between the gray arrows and arrows filled with the system control text
            // brush. That brush comes from a dynamic resource, so it follows the current
            // high-contrast theme.
            if (SystemParameters.HighContrast)
            {
                downArrowHighContrast.Visibility = Visibility.Visible;
                upArrowHighContrast.Visibility = Visibility.Visible;
                downArrowNormal.Visibility = Visibility.Collapsed;
                upArrowNormal.Visibility = Visibility.Collapsed;
            }
            else
            {
                downArrowHighContrast.Visibility = Visibility.Collapsed;
                upArrowHighContrast.Visibility = Visibility.Collapsed;
                downArrowNormal.Visibility = Visibility.Visible;
                upArrowNormal.Visibility = Visibility.Visible;
            }
        }
        private static void FormatStringChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
        {
            NumericUpDown obj = depObj as NumericUpDown;
            if (obj == null) return;

            // Each control builds its own converter from its XAML resources, so changing the
            // format here affects only this control's text.
            StringFormatConverter converter = (StringFormatConverter)obj.Resources["formatConverter"];
            converter.FormatString = (string)args.NewValue;

            TextBox text = obj.textBox;
            var expr = text.GetBindingExpression(TextBox.TextProperty);
            // The binding does not notice the converter change by itself, so the target is
            // refreshed to show the current ValueAsString in the new format.
            expr.UpdateTarget();
        }

        /// <summary>
        /// FocusTarget lets the OSK know where to reenter when typing has been completed.
        /// </summary>
        public FrameworkElement FocusTarget
        {
            get { return textBox; }
        }

        /// <summary>
        /// Alternate focus target is only used for float controls.
        /// </summary>
        public FrameworkElement AlternateFocusTarget
        {
            get { return null; }
        }

        /// <summary>
        /// The UIElement the OSK should size itself next to.
        /// </summary>
        public FrameworkElement PopupTarget
        {
            get
            {
                return _popup;
            }
            set
            {
                // Null is ignored, so PopupTarget always returns an element, the control itself by
                // default.
                if (value != null)
                {
                    _popup = value;
                }
            }
        }

        /// <summary>
        /// The UIElement that the HotkeyManager should use to check visibility.
        /// </summary>
        public FrameworkElement VisibilityTarget
        {
            get { return this; }
        }

        /// <summary>
        /// Template for controls in the hotkey window.  If left null the standard template will be used.
        /// </summary>
        public DataTemplate HotkeyTemplate
        {
            get { return null; }
        }
        #endregion // Button Handling

        #endregion // Private/Protected
        #region INPC
        /// <summary>
        /// Event raised when a property on the the UserControl has changed value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// Convenience method for firing the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName"></param>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // PropertyChanged starts as an empty delegate, so it can be raised without a null
            // check even when nothing has subscribed.
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion // INPC
    }

    /// <summary>
    /// A ValidationRule used to limit input to valid namerical input matching the type specified
    /// in the NumericUpDown control that owns the TextBox.
    /// </summary>
    public class NumericValidationRule : ValidationRule
    {
        /// <summary>
        /// Validates that the text in the TextBox matches a valid double.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string str = value as string;
            double result = 0.0;
            // Null counts as valid, and any other string must parse as a double. Parsing follows
            // the current culture rather than the cultureInfo argument, and there is no range or
            // character check here.
            if (str == null || (str != null && Double.TryParse(str, out result)))
            {
                return new ValidationResult(true, null);
            }

            return new ValidationResult(false, null);
        }
    }
}
