namespace PackagingUtility.App.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for FinishView.xaml
    /// </summary>
    public partial class FinishView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FinishView"/> class.
        /// </summary>
        public FinishView()
        {
            this.InitializeComponent();
        }
    }
}
