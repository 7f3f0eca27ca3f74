/*
 * Editable selection view with the job-level JobAccountingUserID stack id, sharing the typed-value
 * handling of EditableSelectionFeatureView.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.JobAccountingUserId
{
    /// <summary>
    /// Interaction logic for JobAccountingUserIdView.xaml
    /// </summary>
    [FeatureStackId(FeatureStackId.JobAccountingUserID, FeatureStackLevel.Job)]
    public partial class JobAccountingUserIdView : EditableSelectionFeatureView
    {
        public JobAccountingUserIdView()
        {
            // InitializeComponent runs first, and then the view becomes the DataContext for its
            // own bindings.
            this.InitializeComponent();
            // It will be used the button command.
            this.DataContext = this;
        }
    }
}
