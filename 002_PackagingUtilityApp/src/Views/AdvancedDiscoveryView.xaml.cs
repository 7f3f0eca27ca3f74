namespace PackagingUtility.App.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for AdvancedDiscoveryView.xaml
    /// </summary>
    public partial class AdvancedDiscoveryView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AdvancedDiscoveryView"/> class.
        /// </summary>
        public AdvancedDiscoveryView()
        {
            this.InitializeComponent();
        }
    }
}
