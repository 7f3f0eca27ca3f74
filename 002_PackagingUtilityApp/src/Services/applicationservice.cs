/*
 * Application-wide singleton that prepares the shared models and opens the main window. Initialize
 * sets up config, logging, localization and the MSI model. Start creates the main container, makes
 * it the application's main window, navigates to the first view and shows it. End closes that
 * window.
 */
using System;
using System.Windows;
using Microsoft.Practices.ServiceLocation;
using PackagingUtility.App.Common;
using PackagingUtility.App.Models;
using PackagingUtility.App.ViewModels;

namespace PackagingUtility.App.Services
{
    public class ApplicationService
    {
        private static ApplicationService instance_ = null;
        private static readonly object lockObj_ = new object();

        private Window container_;

        public static ApplicationService Current
        {
            get
            {
                // Lazily created under the lock, so concurrent first reads get a single instance.
                lock (lockObj_)
                {
                    if (instance_ == null)
                    {
                        instance_ = new ApplicationService();
                    }
                }
                return instance_;
            }
        }

        private ApplicationService()
        {
        }

        public bool Initialize()
        {
            using (var api = new ApiLogger())
            {
                // create config files
                ConfigDataModel.Current.Initialize();
                // create log files
                Logger.Current.Initalize();   
                // initialize localization
                LocalizationModel.Current.Initialize();
                // Initialize primary MSI Model
                MsiApplicationModel.Current.Initialize();

                // Returns true whenever every step completes. An exception from any step
                // propagates to the caller as the using block disposes the logger.
                return true;
            }
        }

        public void Start()
        {
            using (var api = new ApiLogger())
            {
                // Create Main View Model and above to static resource of container
                ViewModelLocator lcator = new ViewModelLocator();
                container_ = new MainContainer();

                try
                {                
                    // MainWindow must be set before the first use of NavigationService.Current,
                    // whose constructor captures Application.Current.MainWindow as the window
                    // whose DataContext it replaces.
                    Application.Current.MainWindow = container_;

                    NavigationService.Current.NavigateNext();

                    container_.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    container_.Show();
                }
                catch (Exception ex)
                {
                    // Logged and then rethrown, so the caller still sees the failure.
                    Logger.Current.Error(ex.Message);
                    throw;
                }
            }
        }

        public void End()
        {
            // Requires Start to have run first; container_ is null until then.
            container_.Close();
        }
    }
}
