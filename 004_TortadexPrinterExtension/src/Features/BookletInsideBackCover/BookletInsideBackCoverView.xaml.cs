/*
 * Code-behind for the BookletInsideBackCover feature view, a selection view over ToggleData items.
 * After InitializeComponent, it sets itself as DataContext so its markup binds to Items, Selection
 * and the constraint properties.
 */
using System.Windows.Controls;
using Tortadex.Common;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.BookletInsideBackCover
{
    [FeatureStackId(FeatureStackId.BookletInsideBackCover)]
    public partial class BookletInsideBackCoverView : SelectionFeatureView<Tortadex.Common.Features.ToggleData>
    {
        #region Constructor
        public BookletInsideBackCoverView()
        {
			InitializeComponent();
            this.DataContext = this;
        }
        #endregion
    }
}
