/*
 * Top-level selection view for the color correction feature, built on the shared base data type.
 */
using System.Windows;
using System.Windows.Controls;
using Tortadex.PrinterExtension.Common;
using Tortadex.Common.Features;

namespace Tortadex.PrinterExtension.Features.ColorCorrection
{		
	[FeatureStackId( FeatureStackId.ColorCorrection, FeatureStackLevel.TopLevel )]
	public sealed partial class ColorCorrectionView : SelectionFeatureView<BaseData>
	{
		public ColorCorrectionView()
		{
			InitializeComponent();			
			// The view serves as its own DataContext, so XAML bindings reach its inherited
			// members.
			this.DataContext = this;
		}
	}

}
