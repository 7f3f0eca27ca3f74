/*
 * Code-behind for a toggle selection view carrying the job-level MIO_EnableFrontAndBackCover stack
 * id. It loads its markup and uses itself as the data context.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.MIOEnableFrontAndBackCover
{
    /// <summary>
    /// Interaction logic for MIOEnableFrontAndBackCoverView.xaml
    /// </summary>
    [FeatureStackId(FeatureStackId.MIO_EnableFrontAndBackCover, FeatureStackLevel.Job)]
    public partial class MIOEnableFrontAndBackCoverView : SelectionFeatureView<ToggleData>
    {
        public MIOEnableFrontAndBackCoverView()
        {
            // Bindings that give no explicit source resolve against this view once the DataContext
            // is set.
            InitializeComponent();
            // It will be used the button command.
            this.DataContext = this;
        }
    }
}
