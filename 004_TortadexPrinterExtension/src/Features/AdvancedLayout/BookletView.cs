/*
 * Booklet-enabled on/off item in the advanced layout group, registered at the top level of the
 * feature stack.
 */
using Tortadex.Common.Features;
using Tortadex.Common.Features.AdvancedLayout;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.AdvancedLayout
{
	[FeatureStackId( FeatureStackId.BookletEnabled, FeatureStackLevel.TopLevel )]
	public class BookletView : AdvancedLayoutItemAdapter<ToggleData>
	{
	}
}
