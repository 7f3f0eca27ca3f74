/*
 * Top-level selection view for enhancing fine lines.
 */
using Tortadex.PrinterExtension.Common;
using Tortadex.Common.Features;

namespace Tortadex.PrinterExtension.Features.EnhanceFineLines
{
	[FeatureStackId( FeatureStackId.EnhanceFineLines, FeatureStackLevel.TopLevel )]
	public partial class EnhanceFineLinesView : SelectionFeatureView<BaseData>
	{
		public EnhanceFineLinesView()
		{
			InitializeComponent();
			// The view is its own binding source, so its XAML reads the view's members directly.
			this.DataContext = this;
		}
	}
}
