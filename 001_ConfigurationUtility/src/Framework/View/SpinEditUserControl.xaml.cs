using ConfigurationUtility.Hotkeys;
using ConfigurationUtility.LoggingSystem;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using static System.Globalization.NumberStyles;
using static System.Windows.Application;

namespace ConfigurationUtility.Framework.View
{
    /// <summary>
    /// The MVVM View for a SpinEdit control.
    /// A SpinEdit control has a spin up and spin down button on the side of a text box.
    /// </summary>
    public partial class SpinEditUserControl : SelectionFeatureView, INotifyPropertyChanged
    {
        private int _lastValidCount = 1; // Always initialize to the minimum value of the textbox.
        private string _incrementButtonHelpText;
        private string _decrementButtonHelpText;
        private int _maxCount = 999;
        private int _minCount = 1;

        public override event EventHandler<FeatureEventArgs<BaseData>> TextOptionChanged = delegate { };

        #region Constructor & Destructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public SpinEditUserControl()
        {
            Log.Enter();
            Log.Msg(LogLevel.Info, "Initializing components");
            InitializeComponent();
            SpinEditTextBoxCtrl.TextChanged += OnTextBoxTextChanged;

            UpdateButtons(false); // We don't want to call focus just yet.

            Log.Msg(LogLevel.Info, "Set default count: {0}", new object[] { Count.ToString() });
            SpinEditTextBoxCtrl.Text = Count.ToString();
        }
        #endregion

        #region Public interface & Events

        /// <summary>
        /// Registers a hot key with the current tab.
        /// </summary>
        /// <param name="hotKey">HotKey to register.</param>
        /// <param name="currentTab">Represents the current tab.</param>
        public void RegisterHotKey(string hotKey, TabItem currentTab)
        {
            Log.Enter();
            PopupTarget.Loaded += delegate
            {
            // Register a hotkey linking to the value provided by the printer. (ON/OFF)
            var target = HotkeyManager.CreateHotKeyTarget(this.CheckBoxCtrl, this.CheckBoxText, this.CheckBoxCtrl, null, null);
            HotkeyManager.RegisterControl(target, hotKey, currentTab, false, true);
            };
            Log.Exit();
        }

        /// <summary>
        /// Property containing the Count displayed in the SpinEdit.
        /// This represents the value stored in the configuration options this SpinIt is bound to.
        /// </summary>
        public int Count
        {
            get { return _lastValidCount; }
            set
            {
                if (_lastValidCount != value)
                {
                    _lastValidCount = value;
                    NotifyPropertyChanged("Count");
                }
            }
        }

        /// <summary>
        /// Property containing the IncrementButton HelpText as read in the POR/Manifest
        /// </summary>
        public string IncrementButtonHelpText
        {
            get { return _incrementButtonHelpText; }
            set { _incrementButtonHelpText = value; NotifyPropertyChanged("IncrementButtonHelpText"); }
        }

        /// <summary>
        /// Property containing the DecrementButton HelpText as read in the POR/Manifest
        /// </summary>
        public string DecrementButtonHelpText
        {
            get { return _decrementButtonHelpText; }
            set { _decrementButtonHelpText = value; NotifyPropertyChanged("DecrementButtonHelpText"); }
        }

        /// <summary>
        /// Sets the automation ID for all controls in this SpinEdit
        /// This is required for the UI test automation framework to work properly.
        /// </summary>
        protected override void SetAutomationId()
        {
            Log.Enter("SpinEditUserControl SetAutomationId with AutomationId: {0}", new object[] { AutomationId });
            AutomationProperties.SetAutomationId(CheckBoxCtrl, "CheckBox" + AutomationId);
            AutomationProperties.SetAutomationId(CheckBoxText, "CheckBoxText" + AutomationId);
            AutomationProperties.SetAutomationId(SpinEditTextBoxCtrl, "OptionTextboxCtrl" + AutomationId);
            AutomationProperties.SetAutomationId(SettingsComboBoxCtrl, "OptionControlComboCtrl" + AutomationId);
            AutomationProperties.SetAutomationId(SpinEditUp, "SpinEditUp" + AutomationId);
            AutomationProperties.SetAutomationId(SpinEditDown, "SpinEditDown" + AutomationId);
            Log.Exit();
        }

        #endregion
        #region Event handlers

        /// <summary>
        /// The event handler for when the user clicks the spintIt up button.
        /// We increment the count.
        /// </summary>
        private void SpinEditUp_Click(object sender, RoutedEventArgs e)
        {
            Log.Enter();
            this.TryIncrementCount();
            Log.Exit();
        }

        /// <summary>
        /// The event handler for when the user clicks the spintIt down button.
        /// We decrement the count.
        /// </summary>
        private void SpinEditDown_Click(object sender, RoutedEventArgs e)
        {
            Log.Enter();
            this.TryDecrementCount();
            Log.Exit();
        }

        #endregion
        #region private functions

        /// <summary>
        /// Increments the count if it is below the max count value.
        /// </summary>
        private void TryIncrementCount()
        {
            Log.Enter();
            if (_lastValidCount < _maxCount)
            {
                this._lastValidCount++;
                SpinEditTextBoxCtrl.Text = _lastValidCount.ToString();
                SpinEditTextBoxCtrl.SelectAll();
            }
            Log.Exit();
        }

        /// <summary>
        /// Decrements the count if it is above the minimum count value.
        /// </summary>
        private void TryDecrementCount()
        {
            Log.Enter();
            if (_lastValidCount > _minCount)
            {
                this._lastValidCount--;
                SpinEditTextBoxCtrl.Text = _lastValidCount.ToString();
                SpinEditTextBoxCtrl.SelectAll();
            }
            Log.Exit();
        }

        /// <summary>
        /// This method validates that the value sitting in the SpinEdit textbox is unsigned integer and in valid range.
        /// </summary>
        /// <param name="value">The contents of the SpinEditTextBox.</param>
        private bool ValidateAndParseSpinEditCount(string value, out UInt16 count)
        {
            Log.Enter();
            bool retVal = UInt16.TryParse(value, None, null, out count);

            if (value.StartsWith("0", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            retVal &= (_minCount <= count) && (count <= _maxCount);
            Log.Exit();
            return retVal;
        }

        /// <summary>
        /// Updates the spin edit up and spin edit down buttons enabled/disabled state
        /// </summary>
        /// <param name="bIsFocus"></param>
        private void UpdateButtons(bool bIsFocus = true)
        {
            Log.Enter();
            if (_lastValidCount < _maxCount)
            {
                SpinEditUp.IsEnabled = true;
            }
            else
            {
                SpinEditUp.IsEnabled = false;
                if (bIsFocus)
                {
                    SpinEditTextBoxCtrl.Focus();
                }
            }
            if (_lastValidCount > _minCount)
            {
                SpinEditDown.IsEnabled = true;
            }
            else
            {
                SpinEditDown.IsEnabled = false;
                if (bIsFocus)
                {
                    SpinEditTextBoxCtrl.Focus();
                }
            }
            Log.Exit();
        }

        /// <summary>
        /// Event handler for when we get get focus via the keyboard or mouse.
        /// Focusing on the spinedit textbox should select all its text.
        /// FocusManager.FocusedElement does not work so we rely on the WPF focus event.
        /// </summary>
        private void SpinEditTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            Log.Enter();
            this.SpinEditTextBoxCtrl.SelectAll();
            Log.Exit();
        }

        /// <summary>
        /// Event handler for when we lose focus via the keyboard or mouse.
        /// Restores the last valid count when the spinedit textbox holds an invalid value.
        /// </summary>
        /// <param name="sender">Reference to the control that sent this event.</param>
        /// <param name="e">Contains all event args data.</param>
        private void SpinEditTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Log.Enter();
            UInt16 value = 1;
            if (!ValidateAndParseSpinEditCount(SpinEditTextBoxCtrl.Text, out value))
            {
                SpinEditTextBoxCtrl.Text = Count.ToString();
            }
            Log.Exit();
        }

        /// <summary>
        /// Eventhandler for when the spinedit up or spinedit down button is released.
        /// Focus on the spinedit textbox.
        /// </summary>
        private void SpinEditUpDown_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            Log.Enter();
            SpinEditTextBoxCtrl.Focus();

            // Set Handled to true so the click event is not raised.
            e.Handled = true;
            Log.Exit();
        }

        /// <summary>
        /// Event handler for when the Countenue textbox value has changed.
        /// </summary>
        /// <param name="sender">Reference to the control that sent this event.</param>
        /// <param name="e">Contains all event args data.</param>
        protected override void OnTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            Log.Enter();
            UInt16 value = 1;

            if (String.IsNullOrEmpty(SpinEditTextBoxCtrl.Text))
            {
                _lastValidCount = _minCount;
                Log.Msg(LogLevel.Info, "Setting count to {0}", new object[] { _lastValidCount.ToString() });
                SpinEditTextBoxCtrl.Text = _lastValidCount.ToString();
                BaseData data = new BaseData(_lastValidCount.ToString(), _lastValidCount.ToString());
                TextOptionChanged(this, new FeatureEventArgs<BaseData>(data));
                return;
            }
            else if (ValidateAndParseSpinEditCount(SpinEditTextBoxCtrl.Text, out value))
            {
                Log.Msg(LogLevel.Info, "After validating count to {0}", new object[] { _lastValidCount.ToString() });
                Count = value;
                BaseData data = new BaseData(_lastValidCount.ToString(), _lastValidCount.ToString());
                TextOptionChanged(this, new FeatureEventArgs<BaseData>(data));
            }
            else
            {
                SpinEditTextBoxCtrl.Text = _lastValidCount.ToString();
                try
                {
                    if (Current.MainWindow.IsLoaded)
                    {
                        SpinEditTextBoxCtrl.SelectAll();
                        BringIntoView();
                    }
                }
                catch (Exception) { }
            }

            UpdateButtons(false);
            Log.Exit();
        }

        /// <summary>
        /// Event handler for when the mouse wheel is rolled over the spinedit
        /// </summary>
        /// <param name="sender">Reference to the control that sent this event.</param>
        /// <param name="e">Contains all event args data.</param>
        private void SpinEditTextBox_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            Log.Enter();
            if ((e.Delta > 0) && (SpinEditUp.IsEnabled))
            {
                TryIncrementCount();
            }
            else if ((e.Delta < 0) && (SpinEditDown.IsEnabled))
            {
                TryDecrementCount();
            }
            Log.Exit();
        }

        /// <summary>
        /// Event handler for when the user presses Up or Down Arrow.
        /// This event is received before OnTextBoxTextChanged occurs.
        /// </summary>
        /// <param name="sender">Reference to the control that sent this event.</param>
        /// <param name="e">contains all the event arguments.</param>
        private void SpinEditTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Log.Enter();

            e.Handled = true;
            if (e.Key == Key.Up)
            {
                TryIncrementCount();
            }
            else if (e.Key == Key.Down)
            {
                TryDecrementCount();
            }
            else
            {
                e.Handled = false;
            }

            Log.Exit();
        }

        /// <summary>
        /// Prevent pasting other data into the SpinEditTextbox
        /// </summary>
        /// <param name="sender">Reference to the control that sent this event.</param>
        /// <param name="e">Contains all event args data.</param>
        private void SpinEditTextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            Log.Enter();
            try
            {
                if (!e.DataObject.GetDataPresent(typeof(String)))
                {
                    e.CancelCommand();
                }
            }
            catch (Exception)
            {
                // We get a COM exception when the clipboard is not working, or the target is not focused window
                e.CancelCommand();
            }
            Log.Exit();
        }

        #endregion
    }
}
