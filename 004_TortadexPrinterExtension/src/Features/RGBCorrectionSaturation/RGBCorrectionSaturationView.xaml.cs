/*
 * Code-behind for a saturation slider view that loads its XAML and acts as its own DataContext, so
 * bindings resolve against it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.RGBCorrectionSaturation
{
    /// <summary>
    /// Interaction logic for RGBCorrectionSaturationView.xaml
    /// </summary>
    [FeatureStackId(FeatureStackId.RgbCorrectionSaturation, FeatureStackLevel.External)]
    public sealed partial class RGBCorrectionSaturationView : SliderFeatureView<BaseData>
    {
        public RGBCorrectionSaturationView()
        {
            InitializeComponent();
            DataContext = this;
            // Left and right slider names are read from the localized SaturationLowestLabel and
            // SaturationHighestLabel strings.
            SliderLeftDisplayName = ResourceSystem.GetString("SaturationLowestLabel");
            SliderRightDisplayName = ResourceSystem.GetString("SaturationHighestLabel");
        }
    }
}
