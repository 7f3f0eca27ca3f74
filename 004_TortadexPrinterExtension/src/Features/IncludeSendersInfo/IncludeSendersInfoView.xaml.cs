/*
 * Toggle view marked with the job-level IncludeSendersInfo stack id. After its XAML is loaded, the
 * view serves as its own DataContext.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.IncludeSendersInfo
{
    /// <summary>
    /// IncludeSendersInfoView.xaml 的交互逻辑
    /// </summary>
    [FeatureStackId(FeatureStackId.IncludeSendersInfo, FeatureStackLevel.Job)]
    public partial class IncludeSendersInfoView : SelectionFeatureView<ToggleData>
    {
        public IncludeSendersInfoView()
        {
            // Bindings in the markup that give no source read and write this view's members.
            InitializeComponent();
            // It will be used the button command.
            this.DataContext = this;
        }
    }
}
