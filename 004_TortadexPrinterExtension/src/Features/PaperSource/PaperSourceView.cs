/*
 * Sealed selection view over BaseData tagged PaperSource at Level150; the constructor loads its
 * markup and sets the view as its own binding source.
 */
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.PaperSource
{
    /// <summary>
    /// Copy Paper Supply Quickset View
    /// </summary>
    [FeatureStackIdAttribute(FeatureStackId.PaperSource, FeatureStackLevel.Level150)]
    public sealed partial class PaperSourceView : SelectionFeatureView<BaseData>
    {
        #region CONSTRUCTORS

        public PaperSourceView()
        {
            InitializeComponent();
            // Bindings read this view's members.
            this.DataContext = this;
        }

        #endregion
    }
}
