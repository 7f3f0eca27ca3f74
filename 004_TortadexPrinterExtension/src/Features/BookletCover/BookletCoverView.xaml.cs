/*
 * Code-behind for the BookletCover feature view. Its ToggleData items let OnCheckBoxChanged map a
 * checkbox state to the matching item, and it binds to itself.
 */
using System.Windows.Controls;
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.BookletCover
{
    [FeatureStackId(FeatureStackId.BookletCover)]
    public partial class BookletCoverView :SelectionFeatureView<Tortadex.Common.Features.ToggleData>
    {
        #region Constructor
        public BookletCoverView()
        {
            InitializeComponent();
            this.DataContext = this;
        }
        #endregion
    }
}
