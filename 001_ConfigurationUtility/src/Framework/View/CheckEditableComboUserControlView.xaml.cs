/*
 * Same checkbox-and-two-combo layout, but the option combo box accepts typed text. The constructor
 * stores a maximum length, and OnGotFocus applies it to the combo box's template text box. When
 * keyboard focus leaves, the typed text is wrapped as BaseData and raised as a changed selection.
 * TextValueChanged adds a given option to the item list and selects it.
 */
namespace ConfigurationUtility.Framework.View
{
    using Hotkeys;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;

    public partial class CheckEditableComboUserControlView
    {
        /// <summary>
        /// Applied on each focus of the option combo box rather than at construction, as the
        /// template's text box is reached through the template at that point.
        /// </summary>
        private int _maxTextLength;
        /// <summary>
        /// Name under which the ComboBox template holds its editable text box.
        /// </summary>
        private const string _namepartComboBox = "PART_EditableTextBox";


        public CheckEditableComboUserControlView(int maxlength)
        {
            LoggingSystem.Log.Enter();
            LoggingSystem.Log.Msg(LoggingSystem.LogLevel.Info, "Initializing components");
            InitializeComponent();
            _maxTextLength = maxlength;
            LoggingSystem.Log.Exit();
        }

        public void RegisterHotKey(string hotKey, TabItem currentTab)
        {
            LoggingSystem.Log.Enter();

            PopupTarget.Loaded += delegate
            {
                HotkeyManager.RegisterControl(HotkeyManager.CreateHotKeyTarget(CheckBoxCtrl, CheckBoxText, CheckBoxCtrl), hotKey, currentTab);
            };

            LoggingSystem.Log.Exit();
        }

        protected override void SetAutomationId()
        {
            LoggingSystem.Log.Enter("CheckComboUserControlView SetAutomationId with AutomationId: {0}", new object[] { AutomationId });

            AutomationProperties.SetAutomationId(CheckBoxCtrl, "CheckBox" + AutomationId);
            AutomationProperties.SetAutomationId(CheckBoxText, "CheckBoxText" + AutomationId);
            AutomationProperties.SetAutomationId(OptionComboBoxCtrl, "OptionComboBoxCtrl" + AutomationId);
            AutomationProperties.SetAutomationId(SettingsComboBoxCtrl, "SettingsComboBoxCtrl" + AutomationId);

            LoggingSystem.Log.Exit();
        }

        private void ComboBox_LostKeyboardFocus(object sender, RoutedEventArgs e)
        {
            LoggingSystem.Log.Enter();

            // The typed text serves as both constructor arguments, so free text is treated like an
            // option whose value and display name match.
            BaseData data = new BaseData(OptionComboBoxCtrl.Text, OptionComboBoxCtrl.Text);

            LoggingSystem.Log.Msg(LoggingSystem.LogLevel.Info, "Selected value='{0}'", new object[] { data.DisplayName });

            // LostKeyboardFocus is routed, so this runs whenever focus leaves the combo box or an
            // element inside it, even if the text did not change.
            RaiseSelectionOptionChanged(this, new FeatureEventArgs<BaseData>(data));

            LoggingSystem.Log.Exit();
        }

        public void TextValueChanged(string option)
        {
            LoggingSystem.Log.Enter();

            // Copies the current items into a new list, because the exposed collection is
            // read-only. No duplicate check is made: calling twice with "A" adds two "A" entries.
            List<BaseData> list = new List<BaseData>(OptionItems);

            BaseData newdata = new BaseData(option, option);
            list.Add(newdata);

            ReadOnlyCollection<BaseData> newoptionItems = new ReadOnlyCollection<BaseData>(list);

            // The new item is placed in OptionItems before it becomes SelectionOption, so the
            // selection is always one of the items.
            OptionItems = newoptionItems;
            SelectionOption = newdata;

            LoggingSystem.Log.Exit();
        }

        private void OnGotFocus(object sender, System.EventArgs e)
        {
            // The handler is attached only to the option combo box, so sender is expected to be
            // that ComboBox.
            ComboBox comboBox = sender as ComboBox;
            if (null != comboBox)
            {
                // get the editable textbox
                TextBox editableTextBox = (TextBox)comboBox.Template.FindName(_namepartComboBox, comboBox);

                if (null != editableTextBox)
                {
                    // apply the configured maximum number of characters.
                    editableTextBox.MaxLength = _maxTextLength;
                }
            }
        }
    }
}
