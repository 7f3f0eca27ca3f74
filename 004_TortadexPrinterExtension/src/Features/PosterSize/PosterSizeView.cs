/*
 * Top-level selection view for poster size.
 */
using Tortadex.PrinterExtension.Common;
using Tortadex.Common.Features;

namespace Tortadex.PrinterExtension.Features.PosterSize
{	
	[FeatureStackId( FeatureStackId.PosterSize, FeatureStackLevel.TopLevel )]
	public partial class PosterSizeView : SelectionFeatureView<BaseData>
	{
		public PosterSizeView()
		{			
			InitializeComponent();
			// Making the view its own DataContext lets its markup bind to the view's members.
			this.DataContext = this;
        }	    
	}
}
