/*
 * Editable combo box that, each time it loads, copies its AutomationName and MaxLength dependency
 * properties onto the PART_EditableTextBox of its template. The text entry is then announced under
 * that name and limited in length. The values are read only on Loaded, so later changes reach the
 * text box only on the next load.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace Tortadex.PrinterExtension.Common
{
    /// <summary>
    /// <para>
    /// Derived editable comboBox class to support accessibility name.
    /// </para>
    /// </summary>
    public class AccessibleEditComboBox : ComboBox
    {
        public AccessibleEditComboBox()
        {
            IsEditable = true;
            Loaded += AccessibleEditComboBox_Loaded;
        }

        public static readonly DependencyProperty AutomationNameProperty =
        DependencyProperty.Register(
            "AutomationName",
            typeof(string),
            typeof(AccessibleEditComboBox),
            new PropertyMetadata(""));

        public string AutomationName
        {
            get { return (string)GetValue(AutomationNameProperty); }
            set { SetValue(AutomationNameProperty, value); }
        }

        /// <summary>
        /// Defaults to 50, so typed text is capped at 50 characters unless this is set; 0 removes
        /// the cap, because a TextBox treats a MaxLength of 0 as unlimited.
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty =
        DependencyProperty.Register(
            "MaxLength",
            typeof(int),
            typeof(AccessibleEditComboBox),
            new PropertyMetadata(50));

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }
        /// <summary>
        /// Editable TextBox Within Combobox Loaded Event.
        /// </summary>
        /// <param name="sender">ComboBox</param>
        /// <param name="e">Event Data</param>
        private void AccessibleEditComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox textBox = GetTemplateChild("PART_EditableTextBox") as TextBox;

            AutomationProperties.SetName(textBox, AutomationName);

            textBox.MaxLength = MaxLength;

        }

    }
}
