/*
 * When WPF raises Startup, passes the command-line arguments to Startup.Start.
 */
using System.Windows;

namespace Tortadex.PrinterExtension
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Startup startup = new Startup();
            startup.Start(e.Args);
        }
    }
}
