/*
 * View for the job-level paper size selection feature, registered through its FeatureStackId
 * attribute; its behaviour comes from SelectionFeatureView. The view is its own DataContext, so
 * XAML bindings resolve against its members.
 */
using System.Windows;
using Tortadex.Common.Features;
using Tortadex.Common.Features.PaperSize;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.PaperSize
{
    /// <summary>
    /// Interaction logic for PaperSizeView.xaml
    /// </summary>
    [FeatureStackIdAttribute(FeatureStackId.PaperSize, FeatureStackLevel.Job)]
    public partial class PaperSizeView : SelectionFeatureView<PaperSizeData>
    {

        #region Constructor
        public PaperSizeView()
        {
            InitializeComponent();
            this.DataContext = this;
        }


        #endregion


    }
}
