namespace PackagingUtility.App.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ApplicationsView.xaml
    /// </summary>
    public partial class ApplicationsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationsView"/> class.
        /// </summary>
        public ApplicationsView()
        {
            this.InitializeComponent();
        }
    }
}
