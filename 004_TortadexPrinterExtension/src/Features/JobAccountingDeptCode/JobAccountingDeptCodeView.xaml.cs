/*
 * Editable selection view with the job-level JobAccountingDeptCode stack id. Text typed into its
 * combo box is handled by EditableSelectionFeatureView.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.JobAccountingDeptCode
{
    /// <summary>
    /// Interaction logic for JobAccountingDeptCodeView.xaml
    /// </summary>
    [FeatureStackId(FeatureStackId.JobAccountingDeptCode, FeatureStackLevel.Job)]
    public partial class JobAccountingDeptCodeView : EditableSelectionFeatureView
    {
        public JobAccountingDeptCodeView()
        {
            // Setting this view as the DataContext lets source-less bindings in the markup reach
            // its properties.
            InitializeComponent();
            // It will be used the button command.
            this.DataContext = this;
        }
    }
}
