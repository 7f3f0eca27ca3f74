/*
 * N-up selection view over BaseData, tagged with the Nup stack id at Level150, built from its
 * markup and bound to itself.
 */
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.Nup
{
    /// <summary>
    /// Copy Nup View
    /// </summary>
    [FeatureStackIdAttribute(FeatureStackId.Nup, FeatureStackLevel.Level150)]
    public partial class NupView : SelectionFeatureView<BaseData>
    {
        #region CONSTRUCTORS

        public NupView()
        {
            InitializeComponent();
            // Bindings target this view's own members.
            this.DataContext = this;
        }

        #endregion
    }
}
