/*
 * Top-level selection view for page orientation.
 */
using Tortadex.PrinterExtension.Common;
using Tortadex.Common.Features;

namespace Tortadex.PrinterExtension.Features.PageOrientation
{
	[FeatureStackId( FeatureStackId.PageOrientation, FeatureStackLevel.TopLevel )]
	public partial class PageOrientationView : SelectionFeatureView<BaseData>
	{
		public PageOrientationView()
		{
			InitializeComponent();
			// The view is its own DataContext, so XAML bindings resolve against the view itself.
			this.DataContext = this;
		}
	}
}
