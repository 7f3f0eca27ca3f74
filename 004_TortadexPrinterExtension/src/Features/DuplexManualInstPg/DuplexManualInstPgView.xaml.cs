/*
 * Code-behind for a selection view over ToggleData; the constructor loads the XAML and sets the
 * view as its own DataContext, so the XAML bindings read the view's members.
 */
using System.Windows;
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;
using Tortadex.PrinterExtension.Framework;

namespace Tortadex.PrinterExtension.Features.DuplexManualInstPg
{
    /// <summary>
    /// Interaction logic for DuplexManualInstPgView.xaml
    /// </summary>
    [FeatureStackId(FeatureStackId.DuplexManualInstPg, FeatureStackLevel.Default)]
    public partial class DuplexManualInstPgView : SelectionFeatureView<ToggleData>
    {
        public DuplexManualInstPgView()
        {
            InitializeComponent();
            DataContext = this;
        }
    }
}
