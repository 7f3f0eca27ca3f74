namespace Tortadex.PrinterExtension.Features.FitToPaperSize
{
    using System.Windows;

    using Common;
    using Tortadex.Common.Features;

    /// <summary>
    /// Interaction logic for FitToPaperSizeView.xaml
    /// </summary>
    [FeatureStackId(FeatureStackId.FitToPaperSizeOption)]
    public partial class FitToPaperSizeView : SelectionFeatureView<BaseData>
    {
        #region Constructors and Destructors

        /// <summary>
        /// This is the public constructor of the FitToPaperSizeView
        /// </summary>
        public FitToPaperSizeView()
        {
            this.InitializeComponent();
            this.DataContext = this;
        }

        #endregion Constructors and Destructors
    }
}
