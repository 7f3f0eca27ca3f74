/*
 * Code-behind for the first-page watermark view, tagged with FeatureStackId.WatermarkFirstPage and
 * built on the selection base view typed to WatermarkData.
 */
using Tortadex.Common.Features;
using Tortadex.Common.Features.Watermark;
using Tortadex.PrinterExtension.Framework;

using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows;
using System.Windows.Controls;


namespace Tortadex.PrinterExtension.Features.WatermarkFirstPage
{
    /// <summary>
    /// Interaction logic for WatermarkFirstPageView.xaml.
    /// </summary>
    [FeatureStackIdAttribute(FeatureStackId.WatermarkFirstPage)]
    public partial class WatermarkFirstPageView : PrinterExtension.Common.SelectionFeatureView<WatermarkData>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Tortadex.PrinterExtension.Features.WatermarkFirstPage.WatermarkFirstPageView"/> class.
        /// </summary>
        public WatermarkFirstPageView()
        {
            InitializeComponent();
            // The XAML is loaded first, and then the view becomes its own DataContext, so the
            // bindings resolve against this instance and its base view.
            this.DataContext = this;


        }

        #endregion
    }
}
