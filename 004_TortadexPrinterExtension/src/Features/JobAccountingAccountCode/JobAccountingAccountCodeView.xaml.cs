/*
 * Editable selection view with the job-level JobAccountingAccountCode stack id. It takes its
 * free-text and length-limit handling from EditableSelectionFeatureView.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.JobAccountingAccountCode
{
    /// <summary>
    /// Interaction logic for JobAccountingAccountCodeView.xaml
    /// </summary>
    [FeatureStackId(FeatureStackId.JobAccountingAccountCode, FeatureStackLevel.Job)]
    public partial class JobAccountingAccountCodeView : EditableSelectionFeatureView
    {
        public JobAccountingAccountCodeView()
        {
            // After the XAML loads, the view is its own DataContext for bindings.
            InitializeComponent();
            // It will be used the button command.
            this.DataContext = this;
        }
    }
}
