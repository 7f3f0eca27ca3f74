namespace Tortadex.PrinterExtension.Features.DocumentReadingOrder
{
    using System.Windows;

    using Common;
    using Tortadex.Common.Features;

    /// <summary>
    /// Interaction logic for DocumentReadingOrderView.xaml
    /// </summary>
    [FeatureStackId(FeatureStackId.DocReadingOrder)]    
    public sealed partial class DocumentReadingOrderView : SelectionFeatureView<BaseData>
    {
        #region Constructors and Destructors

        /// <summary>
        /// This is the public constructor of the DocumentReadingOrderView
        /// </summary>
        public DocumentReadingOrderView()
        {
            this.InitializeComponent();
            this.DataContext = this;
        }

        #endregion Constructors and Destructors
    }
}
