/*
 * Draws a numbered scale along a tick bar. For each step of TickFrequency from Minimum up to
 * Maximum, it draws a short vertical mark and writes the step's whole-number value just below it.
 * The marks are spaced evenly across the control's actual width.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Tortadex.Common.Diagnostics;

namespace Tortadex.PrinterExtension.Common
{	
	/// <summary>
	/// NumberedTickBar is a version of TickBar that also displays its values
	/// </summary>
	public class NumberedTickBar : TickBar
	{
		private const string TickFont = "Segoe UI Light";

		protected override void OnRender(DrawingContext dc)
		{
			// Without a drawing context nothing can be drawn, so the method logs the error and
			// renders nothing.
			if(dc == null)
			{
				Log.Msg(LogLevel.Error, "NumberedTickBar: null drawing context argument", "OnRender", "c:\\Builds\\75\\Pandora\\Tortadex R1_10 - Production Build - PE\\Sources\\Source\\PrinterExtension\\Framework\\NumberedTickBar.cs", 28);
				return;
			}

			Size size = new Size(this.ActualWidth, this.ActualHeight);
			// The count is truncated. With Minimum 0, Maximum 10 and frequency 3, it is 3, and the
			// loop draws 0, 3, 6 and 9 but not 10.
			int numberOfTicks = (int)((Maximum - Minimum) / this.TickFrequency);
			// Pixels per step: a width of 200, a range of 10 and a frequency of 2.5 give 50
			// pixels.
			double increment = size.Width * TickFrequency / (Maximum - Minimum);
			string txt = "";
			FormattedText formattedText = null;
			Pen pen = new Pen(Brushes.Black, 0.5);
			System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
			for(int tick = 0; tick <= numberOfTicks; tick++)
			{
				// Convert.ToInt32 rounds halves to even, so a tick at 2.5 is labelled 2.
				txt = Convert.ToString(Convert.ToInt32((Minimum + TickFrequency * tick)), 10);
				// The mark spans y 13 to 17 and sits 2 pixels right of where its label starts at y
				// 18.
				dc.DrawLine(pen, new Point(increment * tick + 2, 13), new Point(increment * tick + 2, 17));
				formattedText = new FormattedText(txt, culture, FlowDirection.LeftToRight, new Typeface(TickFont), 12, Brushes.Black);
				dc.DrawText(formattedText, new Point(increment * tick, 18));
			}
		}
	}
}
