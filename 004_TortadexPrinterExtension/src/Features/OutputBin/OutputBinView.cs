/*
 * Selection view over BaseData tagged with the OutputBinDestination stack id at Level150; it loads
 * its markup, then becomes its own binding source.
 */
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.OutputBin
{
    /// <summary>
    /// Copy Output Bin View
    /// </summary>
    [FeatureStackIdAttribute(FeatureStackId.OutputBinDestination, FeatureStackLevel.Level150)]
    public partial class OutputBinView : SelectionFeatureView<BaseData>
    {
        #region CONSTRUCTORS

        public OutputBinView()
        {
            InitializeComponent();
            // Bindings resolve against this view's members.
            this.DataContext = this;
        }

        #endregion
    }
}
