namespace PackagingUtility.App.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using PackagingUtility.App.ViewModels;

    /// <summary>
    /// Interaction logic for LicenseView.xaml
    /// </summary>
    public partial class LicenseView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseView"/> class.
        /// </summary>
        public LicenseView()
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

        /// <summary>
        /// Tells the page whether the EULA can still be scrolled further.
        /// </summary>
        private void EulaScroll_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            LicenseViewModel page = this.DataContext as LicenseViewModel;
            ICommand allowEulaAccept = page == null ? null : page.AllowEulaAccept;
            bool scrollable = this.EulaScroll.VerticalOffset < this.EulaScroll.ScrollableHeight;
            if (allowEulaAccept != null && allowEulaAccept.CanExecute(scrollable))
            {
                allowEulaAccept.Execute(scrollable);
            }
        }
    }
}
