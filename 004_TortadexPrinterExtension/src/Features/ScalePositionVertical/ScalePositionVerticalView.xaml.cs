/*
 * Code-behind for the vertical scale position selection view: it loads the XAML layout and makes
 * the view its own binding source.
 */
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.ScalePositionVertical
{
    [FeatureStackId(FeatureStackId.ScalePositionVertical)]
    public partial class ScalePositionVerticalView : SelectionFeatureView<BaseData>
    {
        public ScalePositionVerticalView()
        {
            // Needed for displaying contents of xaml file.
            InitializeComponent();

            // Bindings in the XAML resolve against this view and its SelectionFeatureView members.
            DataContext = this;
        }
    }
}
