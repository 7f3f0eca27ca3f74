/*
 * Code-behind for the gray correction brightness slider view: it loads the XAML layout, binds to
 * itself, and fills both slider end labels with localized strings.
 */
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;
using System.Windows;
using System.Windows.Controls;

namespace Tortadex.PrinterExtension.Features.GrayCorrectionBrightness
{
    [FeatureStackId(FeatureStackId.GrayCorrectionBrightness)]
    public sealed partial class GrayCorrectionBrightnessView : SliderFeatureView<BaseData>
    {
        public GrayCorrectionBrightnessView()
        {
            // Needed for displaying contents of xaml file.
            InitializeComponent();

            // The slider labels set below take effect through this view's own binding context.
            DataContext = this;

            // The left end carries the dimmest label and the right end the brightest, so
            // brightness rises left to right.
            SliderLeftDisplayName = ResourceSystem.GetString("BrightnessDimmestLabel");
            SliderRightDisplayName = ResourceSystem.GetString("BrightnessBrightestLabel");
        }
    }
}
