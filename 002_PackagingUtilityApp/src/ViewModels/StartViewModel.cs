namespace PackagingUtility.App.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows.Input;
    using GalaSoft.MvvmLight.Command;
    using PackagingUtility.App.Models;

    /// <summary>
    /// The start page displayed in the PackagingUtility. 
    /// </summary>
    public class StartViewModel : ViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StartViewModel"/> class.
        /// </summary>
        public StartViewModel()
        {
        }

        /// <summary>
        /// Gets the command to indicate that the user wants to progress to the next state
        /// </summary>
        public ICommand MoveNext
        {
            get
            {
                return new RelayCommand(
                            () => Next(),
                            () => true);
            }
        }

        /// <summary>
        /// Gets the command to indicate that the user wants to cancel the PackagingUtility
        /// </summary>
        public ICommand CancelApp
        {
            get
            {
                return new RelayCommand<CancelEventArgs>(
                            (args) => this.Cancel(args),
                            (args) => this.isUserCancel_);
            }
        }

        /// <summary>
        /// Gets the command to indicate that the user wants to access User Guide
        /// </summary>
        public ICommand LaunchUG
        {
            get
            {
                return new RelayCommand(
                            () =>
                            {
                                try
                                {
                                    String fileName = HelpModel.Current.GetUGPath();
                                    if (fileName.Length > 0)
                                    {
                                        Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
                                    }
                                }
                                catch (Exception)
                                {
                                    // nothing to do here
                                }
                            });
            }
        }
    }
}
