/*
 * Selection view for the color balance feature that uses BaseData items and binds its XAML to
 * itself.
 */
using System.Windows;
using System.Windows.Controls;

using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;


namespace Tortadex.PrinterExtension.Features.ColorBalance
{
    /// <summary>
    /// Interaction logic for ColorBalanceView.xaml
    /// </summary>
    [FeatureStackIdAttribute(FeatureStackId.ColorBalance, FeatureStackLevel.InputFeature)]
    public partial class ColorBalanceView : SelectionFeatureView<BaseData>
    {
        public ColorBalanceView()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this view's own properties.
            DataContext = this;

        }

    }
}
