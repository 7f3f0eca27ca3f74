using System.Windows;

namespace Tortadex.PrinterExtension.Hotkeys {
	/// <summary>
	/// A framework element that wants to handle global hotkeys
	/// </summary>
	public interface IHotkeyTarget {
		/// <summary>
		/// Gets the primary element that needs to receive focus for hotkeys to work
		/// </summary>
		FrameworkElement FocusTarget { get; }

		/// <summary>
		/// Gets an alternate element that needs to receive focus for hotkeys to work
		/// </summary>
		/// <remarks>
		/// Used mostly for items that need to receive focus for different reasons that already have the FocusTarget taken.
		/// <para>I.e. The print and devices lists - they both need to be focused for hotkeys to work, but we don't want to set the focus away from whichever list was previously focused.</para>
		/// </remarks>
		FrameworkElement AlternateFocusTarget { get; }

		/// <summary>
		/// Gets the popup that should be used to position the hotkey box
		/// </summary>
		FrameworkElement PopupTarget { get; }

		/// <summary>
		/// Gets the framework element that needs to be visible for hotkeys to work
		/// </summary>
		FrameworkElement VisibilityTarget { get; }

		/// <summary>
		/// Gets the template to use to display this item's hotkeys
		/// </summary>
		DataTemplate HotkeyTemplate { get; }
	}
}
