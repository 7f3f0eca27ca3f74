/*
 * Code-behind for the gray correction selection view: it loads the XAML layout and makes the view
 * its own binding source, with no logic beyond SelectionFeatureView's.
 */
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;
using System.Windows;
using System.Windows.Controls;

namespace Tortadex.PrinterExtension.Features.GrayCorrection
{
    [FeatureStackId(FeatureStackId.GrayCorrection)]
    public sealed partial class GrayCorrectionView : SelectionFeatureView<BaseData>
    {
        public GrayCorrectionView()
        {
            // Needed for displaying contents of xaml file.
            InitializeComponent();

            // With the view as DataContext, XAML bindings resolve against its own properties,
            // including inherited ones.
            DataContext = this;
        }
    }
}
