/*
 * Code-behind for a contrast slider view with the same setup as the gray-correction one: its XAML
 * is loaded and the view is set as its own DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.RGBCorrectionContrast
{
    /// <summary>
    /// Interaction logic for RGBCorrectionContrastView.xaml
    /// </summary>
    [FeatureStackId(FeatureStackId.RgbCorrectionContrast, FeatureStackLevel.External)]
    public sealed partial class RGBCorrectionContrastView : SliderFeatureView<BaseData>
    {
        public RGBCorrectionContrastView()
        {
            InitializeComponent();
            DataContext = this;
            // Slider end names use the ContrastLowestLabel and ContrastHighestLabel keys, read
            // through ResourceSystem.
            SliderLeftDisplayName = ResourceSystem.GetString("ContrastLowestLabel");
            SliderRightDisplayName = ResourceSystem.GetString("ContrastHighestLabel");
        }
    }
}
