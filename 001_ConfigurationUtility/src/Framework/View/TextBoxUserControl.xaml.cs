/*
 * A text box view for a selection feature that filters what the user types or pastes, using flags
 * set through write-only properties. On every text change it checks the text against the active
 * flag, clears the whole box if the text fails, and raises TextOptionChanged with the result so
 * listeners see the current value. Hotkey registration is deferred until PopupTarget loads, and
 * automation ids come from the shared AutomationId suffix.
 */
using ConfigurationUtility.LoggingSystem;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using ConfigurationUtility.Hotkeys;
namespace ConfigurationUtility.Framework.View
{
    /// <summary>
    /// Interaction logic for TextBoxUserControl.xaml
    /// </summary>
    public partial class TextBoxUserControl : SelectionFeatureView
    {
        #region variable declaration

        // indicates if the textbox contains a number
        private bool _isNumber;
        // indicates if the textbox contains a fax number
        private bool _isFaxNumber;
        // indicates if the textbox contains a fax dialing prefix
        private bool _isFaxDialingPrefix;

        #endregion

        #region event declaration

        /// <summary>
        /// Notify when the textbox text changed
        /// </summary>
        public override event System.EventHandler<FeatureEventArgs<BaseData>> TextOptionChanged = delegate { };

        #endregion

        public TextBoxUserControl(int maxlength)
        {
            Log.Enter("", new object[] { this });
            InitializeComponent();
            // WPF's MaxLength limits only what the user types or pastes, not text assigned through
            // the Text setter.
            EditBoxCtrl.MaxLength = maxlength;
            Log.Exit("", new object[] { this });
        }

        public void RegisterHotKey(string hotKey, TabItem currentTab)
        {
            Log.Enter("", new object[] { this });
            // Registration runs in PopupTarget's Loaded handler, so the checkbox and its text
            // element exist when they are handed to HotkeyManager as the hotkey target.
            PopupTarget.Loaded += (o, e) =>
                                      {
                                          HotkeyManager.RegisterControl(HotkeyManager.CreateHotKeyTarget(CheckBoxCtrl, CheckBoxText, CheckBoxCtrl, null, null),
                                            hotKey,
                                            currentTab,
                                            false,
                                            true);
                                      };
            Log.Exit("", new object[] { this });
        }
        /// <summary>
        /// Set Text into textbox
        /// </summary>
        public string Text
        {
            set
            {
                // NotifyPropertyChanged("Text") runs after the control's text is replaced.
                EditBoxCtrl.Text = value;
                NotifyPropertyChanged("Text");
            }
        }

        /// <summary>
        /// The three flags are independent. When more than one is set, the filter checked last
        /// decides, because each check overwrites the previous result.
        /// </summary>
        public bool IsNumber
        {
            set { _isNumber = value; }
        }

        public bool IsFaxNumber
        {
            set { _isFaxNumber = value; }
        }

        public bool IsFaxDialingPrefix
        {
            set { _isFaxDialingPrefix = value; }
        }

        #region Protected Method
        /// <summary>
        /// Sets the automation id.
        /// </summary>
        protected override void SetAutomationId()
        {
            // Each control gets a fixed prefix plus the shared suffix. For example, AutomationId
            // "Port" gives "CheckBoxPort" and "OptionEditBoxCtrlPort".
            AutomationProperties.SetAutomationId(CheckBoxCtrl, "CheckBox" + AutomationId);
            AutomationProperties.SetAutomationId(CheckBoxText, "CheckBoxText" + AutomationId);
            AutomationProperties.SetAutomationId(EditBoxCtrl, "OptionEditBoxCtrl" + AutomationId);
            AutomationProperties.SetAutomationId(SettingsComboBoxCtrl, "SettingsComboBoxCtrl" + AutomationId);
        }


        #endregion



        #region Events

        /// <summary>
        /// Call when user clicked on TextBox
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">Event Object</param>
        private void EditTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting everything on focus means the first keystroke replaces the old value.
            EditBoxCtrl.SelectAll();
        }

        /// <summary>
        /// Call when user start pasting the text
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Pasting Event Object</param>
        private void EditTextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            try
            {
                if (!e.DataObject.GetDataPresent(typeof(string)))
                {
                    // The method does not return after cancelling here. In numeric mode the string
                    // read below is null, so TryParse fails and the paste is cancelled again.
                    e.CancelCommand();
                }
                // validate the text in integer format
                if (_isNumber)
                {
                    ushort value;
                    // Only the pasted fragment is checked, against the ushort range 0–65535. For
                    // example, "65536" or "1.5" fails and cancels the paste. The combined text is
                    // checked again later in OnTextBoxTextChanged.
                    if (!ushort.TryParse(e.DataObject.GetData(typeof(string)) as string, out value))
                    {
                        e.CancelCommand();
                    }
                }

            }
            catch
            {
                // Any exception while reading the pasted data cancels the paste.
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Call when user start typing in the TextBox
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">TextChangedEvent object</param>
        protected virtual void OnTextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Log.Enter("", new object[] { this });
            if (_isNumber)
            {
                // The pattern matches any run of non-digits, so input such as "a" or "-" is
                // blocked by setting Handled.
                var regex = new System.Text.RegularExpressions.Regex("[^0-9]+");
                e.Handled = regex.IsMatch(e.Text);
            }


            if (_isFaxNumber)
            {
                // The whole composition may contain only digits and the characters - , ( ) w W # ;
                // *. If it contains anything else, Handled is set and the input is dropped.
                var regex = new System.Text.RegularExpressions.Regex("^[-0-9,()wW#;*]*$");
                e.Handled = !regex.IsMatch(e.Text);
            }

            if (_isFaxDialingPrefix)
            {
                // This allows the same characters as the fax-number pattern, except '-' and ';'.
                var regex = new System.Text.RegularExpressions.Regex("^[0-9,()wW#*]*$");
                e.Handled = !regex.IsMatch(e.Text);
            }
            Log.Exit("", new object[] { this });
        }

        /// <summary>
        /// Call when textbox is modified
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event object</param>
        protected override void OnTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            Log.Enter("", new object[] { this });
            var text = (sender as TextBox).Text;
            // Null or empty text skips all checks and is normalized to an empty string before it
            // is reported.
            if (string.IsNullOrEmpty(text))
            {
                Log.Msg(LogLevel.Info, "Text is null or empty");
                text = string.Empty;
                this.Text = text;
            }
            else
            {
                if (_isNumber)
                {
                    var regex = new System.Text.RegularExpressions.Regex("[^0-9]+");
                    // A single non-digit clears the entire box rather than being stripped out. For
                    // example, "12a" becomes "".
                    if (regex.IsMatch(text))
                    {
                        Log.Msg(LogLevel.Info, "Non-numeric text for numeric textbox");
                        text = string.Empty;
                        this.Text = text;
                    }
                }
                if (_isFaxNumber)
                {
                    var regex = new System.Text.RegularExpressions.Regex("^[-0-9,()wW#;*]*$");
                    // Text that fails the fax pattern anywhere is cleared in full.
                    if (!regex.IsMatch(text))
                    {
                        Log.Msg(LogLevel.Info, "Regex Mismatch for TextBox");
                        text = string.Empty;
                        this.Text = text;
                    }
                }
                if (_isFaxDialingPrefix)
                {
                    var regex = new System.Text.RegularExpressions.Regex("^[0-9,()wW#*]*$");
                    if (!regex.IsMatch(text))
                    {
                        Log.Msg(LogLevel.Info, "Regex Mismatch for TextBox");
                        text = string.Empty;
                        this.Text = text;
                    }
                }
            }
            // The text is used for both BaseData arguments. The event fires even after a rejected
            // value is cleared, so listeners then receive "".
            var tempdata = new BaseData(text, text);
            Log.Msg(LogLevel.Verbose, "Updating model with text:" + text);
            TextOptionChanged(this, new FeatureEventArgs<BaseData>(tempdata));

            Log.Exit("", new object[] { this });
        }

        #endregion
    }

    /// <summary>
    /// Defines a Dictionary to support loose XAML without code-behind
    /// </summary>
    public partial class NullComboBoxDictionary : ResourceDictionary
    {

    }
}
