/*
 * Code-behind for a contrast slider view whose XAML binds to the view itself, since DataContext is
 * set to this instance.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.GrayCorrectionContrast
{
    /// <summary>
    /// Interaction logic for GrayCorrectionContrastView.xaml
    /// </summary>
    [FeatureStackId(FeatureStackId.GrayCorrectionContrast, FeatureStackLevel.External)]
    public sealed partial class GrayCorrectionContrastView : SliderFeatureView<BaseData>
    {
        public GrayCorrectionContrastView()
        {
            InitializeComponent();
            DataContext = this;
            // The slider's left and right names are localized strings looked up by the
            // ContrastLowestLabel and ContrastHighestLabel keys.
            SliderLeftDisplayName = ResourceSystem.GetString("ContrastLowestLabel");
            SliderRightDisplayName = ResourceSystem.GetString("ContrastHighestLabel");
        }
    }
}
