/*
 * Shows the booklet binding edge choice as a selection view over BaseData, tagged at item level
 * for that feature id, with XAML bindings resolved against the view itself.
 */
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.BookletBindingEdge
{
    /// <summary>
    /// Interaction logic for BookletBindingEdgeView.xaml
    /// </summary>
    [FeatureStackId(FeatureStackId.BookletBindingEdge, FeatureStackLevel.Item)]
    public partial class BookletBindingEdgeView : SelectionFeatureView<BaseData>
    {
        public BookletBindingEdgeView()
        {
            InitializeComponent();

            // Binding paths in the XAML resolve against this view's own inherited properties.
            this.DataContext = this;
        }
    }
}
