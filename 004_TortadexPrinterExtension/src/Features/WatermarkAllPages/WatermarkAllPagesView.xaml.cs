/*
 * Code-behind for the all-pages watermark selection view: it loads the XAML layout and binds to
 * itself, typed on WatermarkData rather than BaseData.
 */
using Tortadex.Common.Features.Watermark;
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;
using System.Windows;
using System.Windows.Controls;

namespace Tortadex.PrinterExtension.Features.WatermarkAllPages
{
    [FeatureStackId(FeatureStackId.WatermarkAllPages)]
    public partial class WatermarkAllPagesView : SelectionFeatureView<WatermarkData>
    {
        public WatermarkAllPagesView()
        {
            // Needed for displaying contents of xaml file.
            InitializeComponent();

            // XAML bindings resolve against this view, including the WatermarkData-typed members
            // of SelectionFeatureView.
            DataContext = this;
        }
    }
}
