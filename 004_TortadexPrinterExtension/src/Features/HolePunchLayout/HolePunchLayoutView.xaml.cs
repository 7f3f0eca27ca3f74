/*
 * Code-behind for a sealed selection view over BaseData; the constructor builds the XAML tree,
 * then assigns the view as its own DataContext so the markup's bindings target the view's members.
 */
using System.Windows;
using System.Windows.Controls;
using Tortadex.Common;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;
using Tortadex.PrinterExtension.Extensions;
using Tortadex.PrinterExtension.Framework;

namespace Tortadex.PrinterExtension.Features.HolePunchLayout
{
    [FeatureStackId(FeatureStackId.HolePunchLayout, FeatureStackLevel.Default)]
    public sealed partial class HolePunchLayoutView : SelectionFeatureView<BaseData>
    {
        public HolePunchLayoutView()
        {
            this.InitializeComponent();
            DataContext = this;
        }
    }
}
