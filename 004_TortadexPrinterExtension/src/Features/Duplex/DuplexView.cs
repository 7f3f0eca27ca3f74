/*
 * Sealed duplex selection view over BaseData, tagged Duplex at Level150; the constructor loads its
 * markup, then makes itself the binding source.
 */
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.Duplex
{
    /// <summary>
    /// Copy Duplex View
    /// </summary>
    [FeatureStackIdAttribute(FeatureStackId.Duplex, FeatureStackLevel.Level150)]
    public sealed partial class DuplexView : SelectionFeatureView<BaseData>
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Constructor
        /// </summary>
        public DuplexView()
        {
            InitializeComponent();
            // Markup bindings resolve against this view's own members.
            this.DataContext = this;

        }

        #endregion
    }
}
