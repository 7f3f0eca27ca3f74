/*
 * On/off view registered under the always-print-text-as-black feature identifier, built on toggle
 * data.
 */
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.PrintTextAsBlack
{
	[FeatureStackId( FeatureStackId.AlwaysPrintTextAsBlack, FeatureStackLevel.TopLevel )]
	public partial class PrintTextAsBlackView : SelectionFeatureView<ToggleData>
	{
		public PrintTextAsBlackView()
		{
			InitializeComponent();
			// The view is its own DataContext, so its XAML binds to the view's toggle members.
			this.DataContext = this;
		}
	}
}
