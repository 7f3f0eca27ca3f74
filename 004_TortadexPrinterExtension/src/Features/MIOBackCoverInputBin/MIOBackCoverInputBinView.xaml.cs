/*
 * Code-behind for a selection view registered under the MIOBackCoverInputBinView stack id; all
 * selection behaviour comes from the generic base over BaseData.
 */
namespace Tortadex.PrinterExtension.Features.MIOBackCoverInputBin
{
    using System.Windows;

    using Common;
    using Tortadex.Common.Features;

    /// <summary>
    ///  XAML backing code
    /// </summary>
    [FeatureStackId(FeatureStackId.MIOBackCoverInputBinView)]
    public partial class MIOBackCoverInputBinView : SelectionFeatureView<BaseData>
    {
        #region Constructors and Destructors

        public MIOBackCoverInputBinView()
        {
            this.InitializeComponent();
            // The view is its own data context, so XAML bindings reach base-class properties
            // directly.
            this.DataContext = this;
        }

        #endregion Constructors and Destructors
    }
}
