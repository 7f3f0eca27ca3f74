/*
 * Names the WPF elements a hotkey works with for focus, alternate focus, popup and visibility,
 * plus a DataTemplate for the hotkey.
 */
using ConfigurationUtility.Framework;
using System.Windows;

namespace ConfigurationUtility.Hotkeys
{
    public interface IHotkeyTarget
    {
        FrameworkElement FocusTarget { get; }
        FrameworkElement AlternateFocusTarget { get; }
        FrameworkElement PopupTarget { get; }
        FrameworkElement VisibilityTarget { get; }
        DataTemplate HotkeyTemplate { get; }
    }
}
