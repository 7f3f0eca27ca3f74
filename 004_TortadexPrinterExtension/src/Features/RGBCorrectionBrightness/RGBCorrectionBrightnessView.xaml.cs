/*
 * Code-behind for a brightness slider view; it loads its XAML and becomes its own DataContext so
 * the markup binds to its properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.RGBCorrectionBrightness
{
    /// <summary>
    /// Interaction logic for RGBCorrectionBrightnessView.xaml
    /// </summary>
    [FeatureStackId(FeatureStackId.RgbCorrectionBrightness, FeatureStackLevel.External)]
    public sealed partial class RGBCorrectionBrightnessView : SliderFeatureView<BaseData>
    {
        public RGBCorrectionBrightnessView()
        {
            InitializeComponent();
            DataContext = this;
            // Left and right slider names come from the localized BrightnessDimmestLabel and
            // BrightnessBrightestLabel strings.
            SliderLeftDisplayName = ResourceSystem.GetString("BrightnessDimmestLabel");
            SliderRightDisplayName = ResourceSystem.GetString("BrightnessBrightestLabel");
        }
    }
}
