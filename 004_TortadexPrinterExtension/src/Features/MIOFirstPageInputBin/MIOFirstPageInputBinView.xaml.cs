/*
 * Code-behind for a selection view registered under the MIOFirstPageInputBinView stack id;
 * selection logic lives entirely in the generic base over BaseData.
 */
namespace Tortadex.PrinterExtension.Features.MIOFirstPageInputBin
{
    using System.Windows;

    using Common;
    using Tortadex.Common.Features;

    /// <summary>
    ///  XAML backing code
    /// </summary>
    [FeatureStackId(FeatureStackId.MIOFirstPageInputBinView)]
    public partial class MIOFirstPageInputBinView : SelectionFeatureView<BaseData>
    {
        #region Constructors and Destructors

        public MIOFirstPageInputBinView()
        {
            this.InitializeComponent();
            // The view serves as its own data context for the bindings declared in its XAML.
            this.DataContext = this;
        }

        #endregion Constructors and Destructors
    }
}
