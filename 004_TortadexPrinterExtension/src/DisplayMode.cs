/*
 * Declares three display modes: normal, plus light and dark high contrast.
 */
namespace Tortadex.PrinterExtension {
	public enum DisplayMode {
		Normal,
		HighContrastLight,
		HighContrastDark
	}
}
