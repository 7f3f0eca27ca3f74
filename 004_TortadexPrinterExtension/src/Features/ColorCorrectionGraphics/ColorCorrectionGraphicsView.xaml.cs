/*
 * Top-level selection view for graphics color correction.
 */
using System.Windows;
using Tortadex.PrinterExtension.Common;
using Tortadex.Common.Features;

namespace Tortadex.PrinterExtension.Features.ColorCorrectionGraphics
{
	[FeatureStackId( FeatureStackId.ColorCorrectionGraphics, FeatureStackLevel.TopLevel )]
	public sealed partial class ColorCorrectionGraphicsView : SelectionFeatureView<BaseData>
	{
		public ColorCorrectionGraphicsView()
		{
			InitializeComponent();
			// Setting the view as its own DataContext lets its markup bind directly to the view's
			// inherited properties.
			this.DataContext = this;
		}
	}
}
