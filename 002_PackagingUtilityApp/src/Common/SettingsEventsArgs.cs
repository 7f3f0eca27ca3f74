using System;

namespace PackagingUtility.App.Common
{
    /// <summary>
    /// Arguments of PackageSettingsModel.SettingsChanged: the setting and its new value.
    /// </summary>
    public class SettingsEventsArgs : EventArgs
    {
        public SettingsEventsArgs(string name, object value)
        {
            SettingName = name;
            SettingValue = value;
        }

        public string SettingName { get; private set; }

        public object SettingValue { get; private set; }
    }
}
