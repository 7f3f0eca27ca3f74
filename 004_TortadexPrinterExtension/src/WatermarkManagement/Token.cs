/*
 * Describes one watermark token: its encoded backing string, the text its chip displays, a preview
 * string, and the name read by screen readers, which defaults to the display text when no reader
 * text is given.
 */
using System.Windows.Controls;

namespace Tortadex.PrinterExtension.WatermarkManagement
{
    public class Token
    {
        public Token(string backing, string display, string preview, string instructiveText = null)
        {
            Backing = backing;
            Display = display;
            Preview = preview;
            AutomationName = string.IsNullOrWhiteSpace(instructiveText) ? display : instructiveText;
        }

        public string Backing { get; private set; }
        public string Display { get; private set; }
        public string Preview { get; private set; }
        public string AutomationName { get; private set; }

        public override string ToString()
        {
            return AutomationName;
        }
    }
}
