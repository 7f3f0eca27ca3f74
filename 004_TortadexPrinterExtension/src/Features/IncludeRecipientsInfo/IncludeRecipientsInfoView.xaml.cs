/*
 * Code-behind for a toggle selection view tagged with the job-level IncludeRecipientsInfo stack
 * id. It loads its XAML and then makes itself the DataContext.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.IncludeRecipientsInfo
{
    /// <summary>
    /// IncludeRecipientsInfoView.xaml 的交互逻辑
    /// </summary>
    [FeatureStackId(FeatureStackId.IncludeRecipientsInfo, FeatureStackLevel.Job)]
    public partial class IncludeRecipientsInfoView : SelectionFeatureView<ToggleData>
    {
        public IncludeRecipientsInfoView()
        {
            // The DataContext is set after loading, so bindings without an explicit source resolve
            // against this view's own properties.
            InitializeComponent();
            // It will be used the button command.
            this.DataContext = this;
        }
    }
}
