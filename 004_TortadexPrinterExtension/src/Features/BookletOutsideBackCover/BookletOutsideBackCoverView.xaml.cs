/*
 * Code-behind for the BookletOutsideBackCover feature view, a selection view over ToggleData items
 * that serves as its own DataContext for binding.
 */
using System.Windows.Controls;
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.BookletOutsideBackCover
{
    [FeatureStackId(FeatureStackId.BookletOutsideBackCover)]
    public partial class BookletOutsideBackCoverView :SelectionFeatureView<Tortadex.Common.Features.ToggleData>
    {
        #region Constructor
        public BookletOutsideBackCoverView()
        {
            InitializeComponent();
            this.DataContext = this;
        }
        #endregion
    }
}
