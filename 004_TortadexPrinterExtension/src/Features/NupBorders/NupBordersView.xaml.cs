/*
 * Code-behind for a selection view over BaseData; it loads its XAML and sets itself as
 * DataContext, so the markup binds directly to the view's own properties.
 */
using System.Windows;
using Tortadex.Common;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;
using Tortadex.PrinterExtension.Extensions;
using Tortadex.PrinterExtension.Framework;

namespace Tortadex.PrinterExtension.Features.NupBorders
{
    [FeatureStackId(FeatureStackId.NupBorders, FeatureStackLevel.Default)]
    public partial class NupBordersView : SelectionFeatureView<BaseData>
    {
        public NupBordersView()
        {
            InitializeComponent();
            DataContext = this;
        }
    }
}
