namespace PackagingUtility.App.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for PackageSummaryView.xaml
    /// </summary>
    public partial class PackageSummaryView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PackageSummaryView"/> class.
        /// </summary>
        public PackageSummaryView()
        {
            this.InitializeComponent();
        }
    }
}
