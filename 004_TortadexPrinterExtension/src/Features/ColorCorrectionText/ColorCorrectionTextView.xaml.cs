/*
 * Top-level selection view for text color correction.
 */
using System.Windows;
using Tortadex.PrinterExtension.Common;
using Tortadex.Common.Features;

namespace Tortadex.PrinterExtension.Features.ColorCorrectionText
{
	[FeatureStackId( FeatureStackId.ColorCorrectionText, FeatureStackLevel.TopLevel )]
	public sealed partial class ColorCorrectionTextView : SelectionFeatureView<BaseData>
	{
		public ColorCorrectionTextView()
		{
			InitializeComponent();
			// The view acts as its own DataContext, so the XAML binds straight to the members it
			// inherits.
			this.DataContext = this;
		}
	}
}
