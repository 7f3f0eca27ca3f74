/*
 * Slider view for the magenta color balance feature, with green and magenta as the labels for the
 * two ends of the slider.
 */
using System.Windows;
using System.Windows.Controls;

using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;
using Tortadex.Common.Resources;


namespace Tortadex.PrinterExtension.Features.ColorBalanceMagenta
{
    /// <summary>
    /// Interaction logic for ColorBalanceMagentaView.xaml
    /// </summary>
    [FeatureStackIdAttribute(FeatureStackId.ColorBalanceMagenta, FeatureStackLevel.InputFeature)]
    public sealed partial class ColorBalanceMagentaView : SliderFeatureView<BaseData>
    {
        public ColorBalanceMagentaView()
        {
            // Runs first, because CBM_SliderControl is only assigned by InitializeComponent.
            InitializeComponent();
            DataContext = this;

            SliderLeftDisplayName = ResourceSystem.GetString("ColorBalanceGreenLabel");
            SliderRightDisplayName = ResourceSystem.GetString("ColorBalanceMagentaLabel");
            // Removes the slider control's own label from its panel, leaving only the two end
            // labels.
            CBM_SliderControl.SliderControl.Children.Remove(CBM_SliderControl.Label);
        }
    }
}
