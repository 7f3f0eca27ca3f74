/*
 * Paper type selection view over BaseData, tagged PaperType at Level150; it loads its markup and
 * binds to itself.
 */
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.PaperType
{
    /// <summary>
    /// PaperType View
    /// </summary>
    [FeatureStackIdAttribute(FeatureStackId.PaperType, FeatureStackLevel.Level150)]
    public partial class PaperTypeView : SelectionFeatureView<BaseData>
    {
        #region CONSTRUCTORS

        public PaperTypeView()
        {
            InitializeComponent();
            // Markup bindings resolve against this view's own members.
            this.DataContext = this;
        }
        #endregion
    }
}
