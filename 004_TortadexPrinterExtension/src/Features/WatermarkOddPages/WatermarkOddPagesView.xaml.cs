/*
 * Code-behind for the odd-pages watermark view. FeatureStackId.WatermarkOddPages is attached as an
 * attribute, and the generic selection base view works on WatermarkData.
 */
using Tortadex.Common.Features;
using Tortadex.Common.Features.Watermark;
using Tortadex.PrinterExtension.Framework;

using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;

namespace Tortadex.PrinterExtension.Features.WatermarkOddPages
{
    /// <summary>
    /// Interaction logic for WatermarkOddPagesView.xaml.
    /// </summary>
    [FeatureStackIdAttribute(FeatureStackId.WatermarkOddPages)]
    public partial class WatermarkOddPagesView : PrinterExtension.Common.SelectionFeatureView<WatermarkData>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Tortadex.PrinterExtension.Features.WatermarkOddPages.WatermarkOddPagesView"/> class.
        /// </summary>
        public WatermarkOddPagesView()
        {
            InitializeComponent();
            // Because the view is its own DataContext, the XAML's bindings resolve against the
            // members of this instance and those it inherits.
            this.DataContext = this;


        }

        #endregion
    }
}
