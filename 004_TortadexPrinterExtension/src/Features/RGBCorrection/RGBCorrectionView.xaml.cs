/*
 * Code-behind for a selection view over BaseData whose constructor only loads the XAML and sets
 * the view as its own DataContext for binding.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.RGBCorrection
{
    /// <summary>
    /// Interaction logic for RGBCorrectionView.xaml
    /// </summary>
    [FeatureStackId(FeatureStackId.RgbCorrection, FeatureStackLevel.External)]
    public sealed partial class RGBCorrectionView : SelectionFeatureView<BaseData>
    {
        public RGBCorrectionView()
        {
            InitializeComponent();

            DataContext = this;
        }
    }
}
