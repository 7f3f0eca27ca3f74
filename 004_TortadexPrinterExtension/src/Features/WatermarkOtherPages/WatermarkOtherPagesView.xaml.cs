/*
 * Code-behind for the watermark view for other pages. It is marked with
 * FeatureStackId.WatermarkOtherPages and derives from the selection base view typed to
 * WatermarkData.
 */
using Tortadex.Common.Features;
using Tortadex.Common.Features.Watermark;
using Tortadex.PrinterExtension.Framework;

using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;

namespace Tortadex.PrinterExtension.Features.WatermarkOtherPages
{
    /// <summary>
    /// Interaction logic for WatermarkOtherPagesView.xaml.
    /// </summary>
    [FeatureStackIdAttribute(FeatureStackId.WatermarkOtherPages)]
    public partial class WatermarkOtherPagesView : PrinterExtension.Common.SelectionFeatureView<WatermarkData>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Tortadex.PrinterExtension.Features.WatermarkOtherPages.WatermarkOtherPagesView"/> class.
        /// </summary>
        public WatermarkOtherPagesView()
        {
            InitializeComponent();
            // Once InitializeComponent has built the XAML tree, this line points the tree's
            // bindings at the view itself rather than at an outside data object.
            this.DataContext = this;


        }

        #endregion
    }
}
