/*
 * Routed event arguments carrying a nullable popup flag, left null by default, and a right-side
 * flag defaulting to false.
 */
using System.Windows;

namespace Tortadex.PrinterExtension.Common
{
	public class ConstraintIconEventArgs : RoutedEventArgs
	{
		public bool? ShowPopup { get; private set; }
		public bool ShowOnRight { get; private set; }

		public ConstraintIconEventArgs( bool? showPopup = null, bool showRightPopup = false )
		{
			ShowPopup = showPopup;
			ShowOnRight = showRightPopup;
		}
	}
}
