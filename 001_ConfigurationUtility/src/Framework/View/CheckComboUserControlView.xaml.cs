/*
 * Code-behind for a view that pairs a checkbox with option and settings combo boxes, its base
 * class coming from the XAML root. The constructor builds the named controls. SetAutomationId tags
 * each of them from the shared AutomationId. Hotkey registration is deferred until PopupTarget has
 * loaded.
 */
namespace ConfigurationUtility.Framework.View
{
    using Hotkeys;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;

    public partial class CheckComboUserControlView
    {
        public CheckComboUserControlView()
        {
            LoggingSystem.Log.Enter();
            InitializeComponent();
            LoggingSystem.Log.Exit();
        }

        /// <summary>
        /// Associates an AutomationId to the individual controls of this user control.
        /// </summary>
        protected override void SetAutomationId()
        {
            LoggingSystem.Log.Enter("CheckComboUserControlView SetAutomationId with AutomationId: {0}", new object[] { AutomationId });

            // Each control gets its own prefix before the shared id, so with AutomationId "7" the
            // ids are "CheckBox7", "CheckBoxText7", "OptionComboBoxCtrl7" and
            // "SettingsComboBoxCtrl7".
            AutomationProperties.SetAutomationId(CheckBoxCtrl, "CheckBox" + AutomationId);
            AutomationProperties.SetAutomationId(CheckBoxText, "CheckBoxText" + AutomationId);
            AutomationProperties.SetAutomationId(OptionComboBoxCtrl, "OptionComboBoxCtrl" + AutomationId);
            AutomationProperties.SetAutomationId(SettingsComboBoxCtrl, "SettingsComboBoxCtrl" + AutomationId);

            LoggingSystem.Log.Exit();
        }

        public void RegisterHotKey(string HotKey, TabItem currentTab)
        {
            LoggingSystem.Log.Enter();

            // Registration waits for Loaded because the controls must be in the tree; the handler
            // stays attached, so it runs on every Loaded of PopupTarget.
            PopupTarget.Loaded += delegate
            {
                HotkeyManager.RegisterControl(HotkeyManager.CreateHotKeyTarget(CheckBoxCtrl, CheckBoxText, CheckBoxCtrl), HotKey, currentTab);
            };

            LoggingSystem.Log.Exit();
        }
    }
}
