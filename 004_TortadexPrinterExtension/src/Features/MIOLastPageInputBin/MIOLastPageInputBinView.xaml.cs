/*
 * Code-behind for a selection view registered under the MIOLastPageInputBinView stack id;
 * selection logic lives wholly in the generic base over BaseData.
 */
namespace Tortadex.PrinterExtension.Features.MIOLastPageInputBin
{
    using System.Windows;

    using Common;
    using Tortadex.Common.Features;

    /// <summary>
    ///  XAML backing code
    /// </summary>
    [FeatureStackId(FeatureStackId.MIOLastPageInputBinView)]
    public partial class MIOLastPageInputBinView : SelectionFeatureView<BaseData>
    {
        #region Constructors and Destructors

        public MIOLastPageInputBinView()
        {
            this.InitializeComponent();
            // The view acts as its own data context for the bindings in its XAML.
            this.DataContext = this;
        }

        #endregion Constructors and Destructors
    }
}
