/*
 * Sealed selection view over BaseData items with the job-level PrintQuality stack id. It loads its
 * XAML and is its own DataContext.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.PrintQuality
{
    /// <summary>
    /// Interaction logic for PrintQualityView.xaml
    /// </summary>
    [FeatureStackId(FeatureStackId.PrintQuality, FeatureStackLevel.Job)]
    public sealed partial class PrintQualityView : SelectionFeatureView<BaseData>
    {
        public PrintQualityView()
        {
            // The view becomes the DataContext only after InitializeComponent, and its bindings
            // then read its members.
            InitializeComponent();
            // It will be used the button command.
            this.DataContext = this;
        }
    }
}
