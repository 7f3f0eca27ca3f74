/*
 * Code-behind for a sealed selection view over BaseData; after InitializeComponent it sets the
 * view as its own DataContext, so every binding in its XAML resolves against the view itself.
 */
using System.Windows;
using System.Windows.Controls;
using Tortadex.Common;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;
using Tortadex.PrinterExtension.Extensions;
using Tortadex.PrinterExtension.Framework;

namespace Tortadex.PrinterExtension.Features.HolePunch
{
    [FeatureStackId(FeatureStackId.HolePunch, FeatureStackLevel.Default)]
    public sealed partial class HolePunchView : SelectionFeatureView<BaseData>
    {
        public HolePunchView()
        {
            this.InitializeComponent();
            DataContext = this;
        }
    }
}
