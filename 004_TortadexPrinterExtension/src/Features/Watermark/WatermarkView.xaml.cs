using Tortadex.PrinterExtension.Common;
using Tortadex.PrinterExtension.Framework;
using Tortadex.PrinterExtension.Hotkeys;
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Framework;

using System.Windows;
using System.Windows.Controls;

namespace Tortadex.PrinterExtension.Features.Watermark
{
    /// <summary>
    /// Interaction logic for WatermarkView.xaml
    /// </summary>
    [FeatureStackIdAttribute(FeatureStackId.Watermark)]
    public partial class WatermarkView : PrinterExtension.Common.SelectionFeatureView<BaseData>
    {
                #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Tortadex.PrinterExtension.Features.Watermark.WatermarkView"/> class.
        /// </summary>
        public WatermarkView()
        {
            this.InitializeComponent();
            DataContext = this;
        }

        #endregion
    }
}
