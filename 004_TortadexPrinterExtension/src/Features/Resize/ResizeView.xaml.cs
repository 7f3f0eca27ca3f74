using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.Resize
{
    /// <summary>
    /// Interaction logic for ResizeView.xaml
    /// </summary>
    [FeatureStackId(FeatureStackId.Resize, FeatureStackLevel.Job)]
    public partial class ResizeView : SelectionFeatureView<ToggleData>
    {
        public ResizeView()
        {
            InitializeComponent();
            // It will be used the button command.
            this.DataContext = this;
        }
    }
}
