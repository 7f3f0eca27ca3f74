/*
 * Code-behind for the BookletInsideFrontCover feature view, a ToggleData selection view that sets
 * itself as its DataContext after its markup is built.
 */
using System.Windows.Controls;
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.BookletInsideFrontCover
{
    [FeatureStackId(FeatureStackId.BookletInsideFrontCover)]

    public partial class BookletInsideFrontCoverView : SelectionFeatureView<Tortadex.Common.Features.ToggleData>
    {
        #region Contructor
        public BookletInsideFrontCoverView()
        {
            InitializeComponent();
            this.DataContext = this;
        }
        #endregion
    }
}
