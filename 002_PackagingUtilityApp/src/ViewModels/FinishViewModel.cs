/*
 * Backs the final wizard page by reading PackageSettingsModel.Current for the saved package's
 * directory, the command line that runs the package, and whether discovery is deferred. The Finish
 * command can open that directory through the shell when the check box is set, which is true by
 * default. It then clears isUserCancel_ and ends the application through ApplicationService.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using PackagingUtility.App.Common;
using PackagingUtility.App.Models;
using PackagingUtility.App.Popups;
using PackagingUtility.App.Services;

namespace PackagingUtility.App.ViewModels
{
    /// <summary>
    ///   ViewModel for Finished Page
    /// </summary>
    public class FinishViewModel : ViewModelBase
    {
        /// <summary>
        ///   backing field for open browser option
        /// </summary>
        bool isChecked_ = true;
        /// <summary>
        ///   Gets or sets a value indicating whether Open Browser On Finish Is Checked
        /// </summary>
        public bool IsOpenBrowserOnFinishChecked
        {
            get { return isChecked_; }
            set
            {
                isChecked_ = value;
                // The change notification keeps a bound check box in step when the value is set
                // from code.
                RaisePropertyChanged("IsOpenBrowserOnFinishChecked");
            }
        }

        /// <summary>
        ///   Gets Created Package Location directory
        /// </summary>
        public string CreatedPackageLocation
        {
            get
            {
                // PackageSavePath holds a full file path, so GetDirectoryName drops the file name.
                // For example, C:\A\CustomPackage\stamp\BPkgInstaller.exe gives
                // C:\A\CustomPackage\stamp.
                string path = PackageSettingsModel.Current.GetValue("PackageSavePath") as string;
                return Path.GetDirectoryName(path);
            }
        }

        /// <summary>
        ///   Gets a value indicating whether Discovery Later
        /// </summary>
        public bool IsDiscoveryLater
        {
            get
            {
                // The setting is unboxed as bool, so it must hold a bool. A true HIDE_DISCOVERY
                // makes this false.
                return !(bool)PackageSettingsModel.Current.GetValue("HIDE_DISCOVERY");
            }
        }
        /// <summary>
        ///   Gets the command prompt text
        /// </summary>
        public string CommandPrmoptText
        {
            get
            {
                string commandPrmopt = LocalizationModel.Current.GetLabel("LBL_COMMAND_PROMPT");
                // The example command is built from the package's file name plus placeholder
                // switches and ends in a left-to-right mark. The label then goes above it on its
                // own line, with the command in quotes.
                string fileName = string.Format("{0} /ip=<IP Address> /p=<Port Name>\u200E", Path.GetFileName(PackageSettingsModel.Current.GetValue("PackageSavePath") as string));
                string message = string.Format("{0}\n\"{1}\"", commandPrmopt, fileName);
                return message;

            }
        }
        /// <summary>
        ///   Gets -FinishButton Command
        /// </summary>
        public ICommand FinishButton
        {
            get
            {
                return new RelayCommand(
                () =>
                {
                    if (isChecked_)
                    {
                        try
                        {
                            // UseShellExecute makes Start open the directory path through the
                            // shell instead of treating it as an executable. A failure is only
                            // logged, so the application still ends.
                            Process.Start(new ProcessStartInfo(CreatedPackageLocation) { UseShellExecute = true });
                        }
                        catch (System.Exception e)
                        {
                            Logger.Current.Error(e.Message);
                        }
                       
                    }

                    // The flag is cleared before End. The other pages' CancelApp commands in this
                    // document use this flag as their can-execute test.
                    isUserCancel_ = false;
                    ApplicationService.Current.End();
                }, () => { return true; });
            }
        }

     
        /// <summary>
        ///   Gets CancelApp Command
        /// </summary>
        public ICommand CancelApp
        {
            get
            {
                // The can-execute delegate always returns false, so the command system never runs
                // Cancel through this command.
                return new RelayCommand<CancelEventArgs>(
                    args => { Cancel(args); },
                    args => { return false; });
            }
        }

    }
}
