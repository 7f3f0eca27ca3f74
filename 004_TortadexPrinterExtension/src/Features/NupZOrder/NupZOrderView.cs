/*
 * Selection view over BaseData tagged with the NupOrder stack id at Level150; the constructor
 * loads its markup and binds it to the view.
 */
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.NupZOrder
{
    /// <summary>
    /// Copy Nup ZOrder View
    /// </summary>
    [FeatureStackIdAttribute(FeatureStackId.NupOrder, FeatureStackLevel.Level150)]
    public partial class NupZOrderView : SelectionFeatureView<BaseData>
    {
        #region CONSTRUCTORS

        public NupZOrderView()
        {
            InitializeComponent();
            // Bindings resolve against this view.
            this.DataContext = this;
        }

        #endregion
    }
}
