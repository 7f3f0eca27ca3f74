/*
 * Declares four toner colors: cyan, magenta, yellow and black.
 */
namespace Tortadex.PrinterExtension.Status {
	public enum TonerColor {
		Cyan,
		Magenta,
		Yellow,
		Black
	}
}
