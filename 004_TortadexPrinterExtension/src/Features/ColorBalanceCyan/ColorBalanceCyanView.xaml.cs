/*
 * Slider view for the cyan color balance feature, with red and cyan as the labels for the two ends
 * of the slider.
 */
using System.Windows;
using System.Windows.Controls;

using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;
using Tortadex.Common.Resources;


namespace Tortadex.PrinterExtension.Features.ColorBalanceCyan
{
    /// <summary>
    /// Interaction logic for ColorBalanceCyanView.xaml
    /// </summary>
    [FeatureStackIdAttribute(FeatureStackId.ColorBalanceCyan, FeatureStackLevel.InputFeature)]
    public sealed partial class ColorBalanceCyanView : SliderFeatureView<BaseData>
    {
        public ColorBalanceCyanView()
        {
            // Runs first, because CBC_SliderControl is only assigned by InitializeComponent.
            InitializeComponent();
            DataContext = this;

            SliderLeftDisplayName = ResourceSystem.GetString("ColorBalanceRedLabel");
            SliderRightDisplayName = ResourceSystem.GetString("ColorBalanceCyanLabel");
            // Removes the slider control's own label from its panel, leaving only the two end
            // labels.
            CBC_SliderControl.SliderControl.Children.Remove(CBC_SliderControl.Label);
        }
    }
}
