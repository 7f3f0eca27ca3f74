/*
 * Top-level selection view for booklet sheets per bundle.
 */
using System.Windows;
using System.Windows.Controls;
using Tortadex.PrinterExtension.Common;
using Tortadex.Common.Features;
using System.Timers;

namespace Tortadex.PrinterExtension.Features.BookletSheetsPerBundle
{
	[FeatureStackId( FeatureStackId.BookletSheetsPerBundle, FeatureStackLevel.TopLevel )]
	public sealed partial class BookletSheetsPerBundleView : SelectionFeatureView<BaseData>
	{
		public BookletSheetsPerBundleView()
		{
			InitializeComponent();
			// The view is its own DataContext, so bindings in its XAML resolve against the view's
			// own members.
			DataContext = this;
		}
	}
}
