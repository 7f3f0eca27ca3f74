namespace Tortadex.PrinterExtension.Utils
{
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Utility class to handle Tooltips
    /// </summary>
    public static class TooltipHelper
    {
        /// <summary>
        /// Updates the tool tip.
        /// </summary>
        /// <param name="textBlock">The text block.</param>
        public static void UpdateToolTip(this TextBlock textBlock)
        {
            // if textblock is not null and textblock has been updated
            if (textBlock != null && textBlock.IsArrangeValid)
            {
                Typeface typeface = new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);
                FormattedText text = new FormattedText(textBlock.Text, Thread.CurrentThread.CurrentCulture, textBlock.FlowDirection, typeface, textBlock.FontSize, textBlock.Foreground) { MaxTextWidth = textBlock.ActualWidth };
                if (text.Height > textBlock.ActualHeight)
                {
                    // set tool tip values
                    ToolTipService.SetToolTip(textBlock, textBlock.Text);
                }
                else
                {
                    // remove old values
                    ToolTipService.SetToolTip(textBlock, null);
                }
            }
        }
    }
}
