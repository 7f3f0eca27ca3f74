/*
 * Code-behind for a selection view over BaseData; after loading its XAML it only makes itself the
 * DataContext, so the markup's bindings resolve against this view's own properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.PixelBoost
{
    /// <summary>
    /// Interaction logic for PixelBoostView.xaml
    /// </summary>
    [FeatureStackId(FeatureStackId.PixelBoost, FeatureStackLevel.External)]
    public partial class PixelBoostView : SelectionFeatureView<BaseData>
    {
        public PixelBoostView()
        {
            InitializeComponent();
            DataContext = this;
        }
    }
}
