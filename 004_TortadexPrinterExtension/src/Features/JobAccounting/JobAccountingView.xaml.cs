/*
 * Code-behind for a toggle selection view with the job-level JobAccounting stack id; a StyleCop
 * spelling rule is suppressed on it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.JobAccounting
{
    /// <summary>
    /// Interaction logic for JobAccountingView.xaml
    /// </summary>
    [FeatureStackId(FeatureStackId.JobAccounting, FeatureStackLevel.Job)]
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Reviewed. Suppression is OK here.")]
    public partial class JobAccountingView : SelectionFeatureView<ToggleData>
    {
        public JobAccountingView()
        {
            // The markup is built first. Then the view becomes its own DataContext so that its
            // bindings and commands resolve against it.
            InitializeComponent();
            // It will be used the button command.
            this.DataContext = this;
        }
    }
}
