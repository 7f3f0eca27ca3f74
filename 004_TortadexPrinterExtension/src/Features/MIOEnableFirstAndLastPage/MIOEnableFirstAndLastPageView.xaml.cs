/*
 * Code-behind for a toggle selection view carrying the job-level MIO_EnableFirstAndLastPage stack
 * id. It loads its markup and binds that markup to itself.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.MIOEnableFirstAndLastPage
{
    /// <summary>
    /// Interaction logic for MIOEnableFirstAndLastPageView.xaml
    /// </summary>
    [FeatureStackId(FeatureStackId.MIO_EnableFirstAndLastPage, FeatureStackLevel.Job)]
    public partial class MIOEnableFirstAndLastPageView : SelectionFeatureView<ToggleData>
    {
        public MIOEnableFirstAndLastPageView()
        {
            // With DataContext set to this, bindings that name no source resolve against the
            // view's own members.
            InitializeComponent();
            // It will be used the button command.
            this.DataContext = this;
        }
    }
}
