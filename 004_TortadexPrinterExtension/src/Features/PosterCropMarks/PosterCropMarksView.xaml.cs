/*
 * Top-level poster crop marks view built on toggle data rather than base data.
 */
using Tortadex.PrinterExtension.Common;
using Tortadex.Common.Features;

namespace Tortadex.PrinterExtension.Features.PosterCropMarks
{
	[FeatureStackId( FeatureStackId.PosterCropMarks, FeatureStackLevel.TopLevel )]
	public partial class PosterCropMarksView : SelectionFeatureView<ToggleData>
	{
		public PosterCropMarksView()
		{
			InitializeComponent();
			// The view binds to itself, so its XAML reaches the toggle data members exposed
			// through the base view.
			this.DataContext = this;
		}		
	}
}
