/*
 * Code-behind for a selection view over ColorData; it loads its XAML and makes the view its own
 * binding source, so the XAML binds to the view's members.
 */
using System.Windows;
using Tortadex.Common.Features;
using Tortadex.Common.Features.Color;
using Tortadex.PrinterExtension.Common;
using Tortadex.PrinterExtension.Framework;

namespace Tortadex.PrinterExtension.Features.Color
{
    /// <summary>
    /// Interaction logic for ColorView.xaml
    /// </summary>
    [FeatureStackId(FeatureStackId.Color, FeatureStackLevel.Default)]
    public partial class ColorView : SelectionFeatureView<ColorData>
    {
        public ColorView()
        {
            InitializeComponent();
            DataContext = this;
        }
    }
}
