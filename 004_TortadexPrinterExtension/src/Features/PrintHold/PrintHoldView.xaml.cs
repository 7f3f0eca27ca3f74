/*
 * Code-behind for a selection view typed on PrintHoldData rather than BaseData; the constructor
 * loads the XAML and makes the view its own DataContext, so bindings read its properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Tortadex.Common.Features;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features.PrintHold;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.PrintHold
{
    /// <summary>
    /// Interaction logic for PrintHoldView.xaml
    /// </summary>
    [FeatureStackId(FeatureStackId.PrintHold, FeatureStackLevel.External)]
    public sealed partial class PrintHoldView : SelectionFeatureView<PrintHoldData>
    {
        public PrintHoldView()
        {
            InitializeComponent();
            DataContext = this;
        }
    }
}
