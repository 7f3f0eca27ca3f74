/*
 * Holds the one status message of the print-preferences window: the result of the last preset
 * action or Ask Printer refresh. Text is a bindable, so a view that shows the message follows each
 * new SetMessage.
 */
using Tortadex.Common.Diagnostics;
using Tortadex.PrinterExtension.Framework;

namespace Tortadex.PrinterExtension.Messaging
{
    /// <summary>
    /// The status message shared by the toolbar controls of the print-preferences window.
    /// </summary>
    public static class MessagingSystem
    {
        /// <summary>
        /// Whether a message reports success or an error.
        /// </summary>
        public enum IconType
        {
            OK,
            Error
        }

        private static readonly Bindable<string> _text = new Bindable<string>();

        /// <summary>
        /// Gets the text of the last message.
        /// </summary>
        public static Bindable<string> Text
        {
            get { return _text; }
        }

        /// <summary>
        /// Replaces the current message; errors are logged as errors.
        /// </summary>
        /// <param name="message">message to show</param>
        /// <param name="iconType">success or error</param>
        public static void SetMessage(string message, IconType iconType)
        {
            Log.Msg(iconType == IconType.Error ? LogLevel.Error : LogLevel.Info, "Message: {0}", message);
            _text.Value = message;
        }
    }
}
