using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using PackagingUtility.App.Common;
using PackagingUtility.App.Services;

namespace PackagingUtility.App
{
    /// <summary>
    /// The program: one instance at a time, started in its own folder (all data paths are relative
    /// to the working directory), then the wizard.
    /// </summary>
    public partial class App : Application
    {
        private Mutex singleInstance_;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            bool createdNew;
            singleInstance_ = new Mutex(true, Constants.PACKAGE_BUILDER_MUTEX, out createdNew);
            if (!createdNew)
            {
                singleInstance_.Dispose();
                singleInstance_ = null;
                Shutdown();
                return;
            }

            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            // the EULA is read in the ANSI code page of the language
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            if (ApplicationService.Current.Initialize())
            {
                ApplicationService.Current.Start();
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            if (singleInstance_ != null)
            {
                singleInstance_.ReleaseMutex();
                singleInstance_.Dispose();
            }
            base.OnExit(e);
        }
    }
}
