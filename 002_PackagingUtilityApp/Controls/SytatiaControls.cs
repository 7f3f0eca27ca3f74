using System.Windows;
using System.Windows.Controls;

namespace Controls
{
    /// <summary>
    /// The controls of the packaging utility's popups. Each keeps the behaviour of the WPF control it
    /// derives from and takes the default look of that control.
    /// </summary>
    public class SytatiaLabel : Label
    {
        static SytatiaLabel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SytatiaLabel), new FrameworkPropertyMetadata(typeof(Label)));
        }
    }

    public class SytatiaComboBox : ComboBox
    {
        static SytatiaComboBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SytatiaComboBox), new FrameworkPropertyMetadata(typeof(ComboBox)));
        }
    }

    public class SytatiaButton : Button
    {
        static SytatiaButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SytatiaButton), new FrameworkPropertyMetadata(typeof(Button)));
        }
    }

    public class SytatiaListBox : ListBox
    {
        static SytatiaListBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SytatiaListBox), new FrameworkPropertyMetadata(typeof(ListBox)));
        }
    }

    public class SytatiaTextBox : TextBox
    {
        static SytatiaTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SytatiaTextBox), new FrameworkPropertyMetadata(typeof(TextBox)));
        }
    }

    public class SytatiaCheckBox : CheckBox
    {
        static SytatiaCheckBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SytatiaCheckBox), new FrameworkPropertyMetadata(typeof(CheckBox)));
        }
    }
}
