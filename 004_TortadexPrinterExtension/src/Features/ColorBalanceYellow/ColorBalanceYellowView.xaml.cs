/*
 * Slider view for the yellow color balance feature, with blue and yellow as the labels for the two
 * ends of the slider.
 */
using System.Windows;
using System.Windows.Controls;

using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;
using Tortadex.Common.Resources;


namespace Tortadex.PrinterExtension.Features.ColorBalanceYellow
{
    /// <summary>
    /// Interaction logic for ColorBalanceYellowView.xaml
    /// </summary>
    [FeatureStackIdAttribute(FeatureStackId.ColorBalanceYellow, FeatureStackLevel.InputFeature)]
    public sealed partial class ColorBalanceYellowView : SliderFeatureView<BaseData>
    {
        public ColorBalanceYellowView()
        {
            // Runs first, because CBY_SliderControl is only assigned by InitializeComponent.
            InitializeComponent();
            DataContext = this;

            SliderLeftDisplayName = ResourceSystem.GetString("ColorBalanceBlueLabel");
            SliderRightDisplayName = ResourceSystem.GetString("ColorBalanceYellowLabel");
            // Removes the slider control's own label from its panel, leaving only the two end
            // labels.
            CBY_SliderControl.SliderControl.Children.Remove(CBY_SliderControl.Label);
        }
    }
}
