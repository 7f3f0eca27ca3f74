/*
 * Top-level selection view for poster overlap.
 */
using Tortadex.PrinterExtension.Common;
using Tortadex.Common.Features;

namespace Tortadex.PrinterExtension.Features.PosterOverlap
{	
	[FeatureStackId( FeatureStackId.PosterOverlap, FeatureStackLevel.TopLevel )]
	public partial class PosterOverlapView : SelectionFeatureView<BaseData>
	{
		public PosterOverlapView()
		{
			InitializeComponent();
			// The view is its own DataContext, so its markup binds to the view directly.
			this.DataContext = this;
		}
	}
}
