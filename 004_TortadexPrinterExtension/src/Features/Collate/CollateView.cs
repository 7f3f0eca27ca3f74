/*
 * Collation selection view, typed on ToggleData rather than BaseData and tagged with the Collation
 * stack id at Level150; its markup binds to the view itself.
 */
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.Collate
{
    [FeatureStackIdAttribute(FeatureStackId.Collation, FeatureStackLevel.Level150)]
    public partial class CollateView : SelectionFeatureView<ToggleData>
    {
        #region #CONSTRUCTORS

        /// <summary>
        /// Constructor
        /// </summary>
        public CollateView()
        {
            InitializeComponent();
            // Bindings resolve against this view's members.
            this.DataContext = this;
        }

        #endregion
    }
}
