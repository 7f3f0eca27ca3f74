/*
 * Code-behind for a selection view registered under the MIOFrontCoverInputBinView stack id; every
 * selection behaviour comes from the generic base over BaseData.
 */
namespace Tortadex.PrinterExtension.Features.MIOFrontCoverInputBin
{
    using System.Windows;

    using Common;
    using Tortadex.Common.Features;

    /// <summary>
    ///  XAML backing code
    /// </summary>
    [FeatureStackId(FeatureStackId.MIOFrontCoverInputBinView)]
    public partial class MIOFrontCoverInputBinView : SelectionFeatureView<BaseData>
    {
        #region Constructors and Destructors

        public MIOFrontCoverInputBinView()
        {
            this.InitializeComponent();
            // The view is its own data context, so bindings in the markup reach base-class
            // properties directly.
            this.DataContext = this;
        }

        #endregion Constructors and Destructors
    }
}
