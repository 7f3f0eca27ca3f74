namespace PackagingUtility.App.Views
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ProgressView.xaml
    /// </summary>
    public partial class ProgressView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressView"/> class.
        /// </summary>
        public ProgressView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Cancel closes the window, whose Closing asks the page to confirm (CancelApp).
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
        }
    }
}
