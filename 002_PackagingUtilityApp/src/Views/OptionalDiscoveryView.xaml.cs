namespace PackagingUtility.App.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for OptionalDiscoveryView.xaml
    /// </summary>
    public partial class OptionalDiscoveryView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OptionalDiscoveryView"/> class.
        /// </summary>
        public OptionalDiscoveryView()
        {
            this.InitializeComponent();
        }
    }
}
