/*
 * Code-behind for the horizontal scale position selection view: it loads the XAML layout and makes
 * the view its own binding source.
 */
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.ScalePositionHorizontal
{
    [FeatureStackId(FeatureStackId.ScalePositionHorizontal)]
    public partial class ScalePositionHorizontalView : SelectionFeatureView<BaseData>
    {
        public ScalePositionHorizontalView()
        {
            // Needed for displaying contents of xaml file.
            InitializeComponent();

            // Bindings in the XAML resolve against this view and its SelectionFeatureView members.
            DataContext = this;
        }
    }
}
