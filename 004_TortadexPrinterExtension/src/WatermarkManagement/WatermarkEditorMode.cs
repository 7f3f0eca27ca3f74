/*
 * Declares three watermark editor modes, named Edit, New and Copy.
 */
namespace Tortadex.PrinterExtension.WatermarkManagement {
	public enum WatermarkEditorMode {
		Edit,
		New,
		Copy
	}
}
