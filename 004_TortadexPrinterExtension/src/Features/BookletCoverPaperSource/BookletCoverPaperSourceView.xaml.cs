/*
 * Code-behind for the BookletCoverPaperSource feature view, a sealed selection view over BaseData
 * items that is its own DataContext, so its markup binds to its properties.
 */
using System.Windows.Controls;
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.BookletCoverPaperSource
{
    [FeatureStackId(FeatureStackId.BookletCoverPaperSource)]
    public sealed partial class BookletCoverPaperSourceView : SelectionFeatureView<Tortadex.Common.Features.BaseData>
    {
        #region Constructor
        public BookletCoverPaperSourceView()
        {
            InitializeComponent();
            this.DataContext = this;
        }
        #endregion
    }
}
