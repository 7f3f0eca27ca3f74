/*
 * Code-behind for the color saver selection view: it loads the XAML layout and sets the view as
 * its own binding source, adding no further logic to SelectionFeatureView.
 */
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;
using System.Windows;
using System.Windows.Controls;

namespace Tortadex.PrinterExtension.Features.ColorSaver
{
    [FeatureStackId(FeatureStackId.ColorSaver)]
    public sealed partial class ColorSaverView : SelectionFeatureView<BaseData>
    {
        public ColorSaverView()
        {
            // Needed for displaying contents of xaml file.
            InitializeComponent();

            // XAML bindings then resolve against this view's own properties, including those from
            // SelectionFeatureView.
            DataContext = this;
        }
    }
}
