/*
 * Slider view for the black color balance feature, with white and black as the labels for the two
 * ends of the slider.
 */
using System.Windows;
using System.Windows.Controls;

using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;
using Tortadex.Common.Resources;


namespace Tortadex.PrinterExtension.Features.ColorBalanceBlack
{
    /// <summary>
    /// Interaction logic for ColorBalanceBlackView.xaml
    /// </summary>
    [FeatureStackIdAttribute(FeatureStackId.ColorBalanceBlack, FeatureStackLevel.InputFeature)]
    public sealed partial class ColorBalanceBlackView : SliderFeatureView<BaseData>
    {
        public ColorBalanceBlackView()
        {
            // Runs first, because CBB_SliderControl is only assigned by InitializeComponent.
            InitializeComponent();
            DataContext = this;

            SliderLeftDisplayName = ResourceSystem.GetString("ColorBalanceWhiteLabel");
            SliderRightDisplayName = ResourceSystem.GetString("ColorBalanceBlackLabel");
            // Removes the slider control's own label from its panel, leaving only the two end
            // labels.
            CBB_SliderControl.SliderControl.Children.Remove(CBB_SliderControl.Label);
        }
    }
}
