/*
 * Code-behind for the even-pages watermark view. The attribute tags the class with
 * FeatureStackId.WatermarkEvenPages, and the selection base view is typed to WatermarkData.
 */
using Tortadex.Common.Features;
using Tortadex.Common.Features.Watermark;
using Tortadex.PrinterExtension.Framework;

using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows;
using System.Windows.Controls;


namespace Tortadex.PrinterExtension.Features.WatermarkEvenPages
{
    /// <summary>
    /// Interaction logic for WatermarkEvenPagesView.xaml.
    /// </summary>
    [FeatureStackIdAttribute(FeatureStackId.WatermarkEvenPages)]
    public partial class WatermarkEvenPagesView : PrinterExtension.Common.SelectionFeatureView<WatermarkData>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Tortadex.PrinterExtension.Features.WatermarkEvenPages.WatermarkEvenPagesView"/> class.
        /// </summary>
        public WatermarkEvenPagesView()
        {
            InitializeComponent();
            // DataContext is set after the XAML loads, so the view's bindings target its own
            // members, including those inherited from the base view.
            this.DataContext = this;


        }

        #endregion
    }
}
