namespace PackagingUtility.App.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ConfigureView.xaml
    /// </summary>
    public partial class ConfigureView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigureView"/> class.
        /// </summary>
        public ConfigureView()
        {
            this.InitializeComponent();
        }
    }
}
