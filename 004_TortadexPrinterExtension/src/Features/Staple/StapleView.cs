/*
 * Stapling selection view over BaseData, tagged with the Stapling stack id at Level150; the
 * constructor loads its markup, then makes itself the binding source.
 */
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.Staple
{
    /// <summary>
    /// Copy Staple View
    /// </summary>
    [FeatureStackIdAttribute(FeatureStackId.Stapling, FeatureStackLevel.Level150)]
    public partial class StapleView : SelectionFeatureView<BaseData>
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Constructor
        /// </summary>
        public StapleView()
        {
            InitializeComponent();
            // Bindings resolve against this view.
            this.DataContext = this;

        }

        #endregion
    }
}
