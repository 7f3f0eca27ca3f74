namespace Tortadex.PrinterExtension.AskPrinter.AdornedControl {
	/// <summary>
	/// An enum that represents the position of the adorner in relation to the adorned control
	/// </summary>
	public enum AdornerPlacement {
		Inside,
		Outside
	}
}
