/*
 * Poster-enabled on/off item in the advanced layout group, registered as a top-level entry of the
 * feature stack.
 */
using Tortadex.Common.Features;
using Tortadex.Common.Features.AdvancedLayout;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.AdvancedLayout
{
	[FeatureStackId( FeatureStackId.PosterEnabled, FeatureStackLevel.TopLevel )]
	public class PosterEnabledView : AdvancedLayoutItemAdapter<ToggleData>
	{	
	}
}
