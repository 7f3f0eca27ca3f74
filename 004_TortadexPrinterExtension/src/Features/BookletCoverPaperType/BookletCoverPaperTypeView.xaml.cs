/*
 * Code-behind for the BookletCoverPaperType feature view, a selection view over BaseData items.
 * After InitializeComponent builds its markup, it becomes its own DataContext so that bindings
 * reach its properties.
 */
using System.Windows.Controls;
using Tortadex.Common.Diagnostics;
using Common = Tortadex.Common;
using Tortadex.PrinterExtension.Common;
using Tortadex.Common.Features;

namespace Tortadex.PrinterExtension.Features.BookletCoverPaperType
{
    [FeatureStackId(FeatureStackId.BookletCoverPaperType)]
    public partial class BookletCoverPaperTypeView : SelectionFeatureView<Tortadex.Common.Features.BaseData>
    {
        #region Constructor
        public BookletCoverPaperTypeView()
        {
            InitializeComponent();
            this.DataContext = this;
        }
        #endregion
    }
}
