using System.Windows;

namespace PackagingUtility.App
{
    /// <summary>
    /// Main window of the wizard. NavigationService sets the page's view model as its DataContext.
    /// </summary>
    public partial class MainContainer : Window
    {
        public MainContainer()
        {
            InitializeComponent();
        }
    }
}
