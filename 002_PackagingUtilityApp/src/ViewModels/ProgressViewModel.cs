using GalaSoft.MvvmLight.Command;
using PackagingUtility.App.Common;
using PackagingUtility.App.Converters;
using PackagingUtility.App.Models;
using PackagingUtility.App.Popups;
using PackagingUtility.App.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace PackagingUtility.App.ViewModels
{
    /// <summary>
    /// Progress screen functionality.
    /// </summary>
    public class ProgressViewModel : ViewModelBase, IDisposable
    {
        #region Private Data
        /// <summary>
        /// Stores the worker thread instance.
        /// </summary>
        private BackgroundWorker packageWorker_ = new BackgroundWorker();

        /// <summary>
        /// Event for UI(main) thread to wait for Worker thread completion.
        /// </summary>
        private AutoResetEvent workerCompleted_ = new AutoResetEvent(false);

        /// <summary>
        /// After consecutive canceling, prevent race condition that application may be closed
        /// before packaging process being canceled.
        /// </summary>
        private ManualResetEvent cancelClicked_ = new ManualResetEvent(true);

        /// <summary>
        /// Store destination path of package from User Settings Model.
        /// </summary>
        private string destinationPath_ = "";

        /// <summary>
        /// Set the Maximum value to Total number of entries.
        /// </summary>
        private double maximumProgress_ = 100.0;

        /// <summary>
        /// Store the current display item(progress item)
        /// </summary>
        private string currentItem_ = "";

        /// <summary>
        /// Set the Minimun value to zero.
        /// </summary>
        private double minimumProgress_;

        /// <summary>
        /// Set the Current Progress value.
        /// </summary>
        private double currentProgress_;

        /// <summary>
        /// State objetc for saving progress indication for File processing(Adding File Progress).
        /// </summary>
        private double currentProgressTick_;

        /// <summary>
        /// To display the current value in percentage in the progress screen.
        /// </summary>
        private int currentProgressPercentage_;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public ProgressViewModel()
        {
            // Initialize data.
            packageWorker_.DoWork += new DoWorkEventHandler(packageWorker__DoWork);
            packageWorker_.RunWorkerCompleted += new RunWorkerCompletedEventHandler(packageWorker__RunWorkerCompleted);
            packageWorker_.WorkerSupportsCancellation = true;

            destinationPath_ = PackageSettingsModel.Current.GetValue("PackageSavePath") as string;
        }

        #region Data Properties
        /// <summary>
        /// Displays the Current Progress value.
        /// </summary>
        public double CurrentProgress
        {
            get
            {
                return currentProgress_;
            }
            set
            {
                currentProgress_ = value;
                RaisePropertyChanged("CurrentProgress");
            }
        }

        /// <summary>
        /// Displays the minimum progress value.
        /// </summary>
        public double MinimumProgress
        {
            get
            {
                return minimumProgress_;
            }
            set
            {
                minimumProgress_ = value;
                RaisePropertyChanged("MinimumProgress");
            }
        }

        /// <summary>
        /// Displays the maximum progress value.
        /// </summary>
        public double MaximumProgress
        {
            get
            {
                return maximumProgress_;
            }
            set
            {
                maximumProgress_ = value;
                RaisePropertyChanged("MaximumProgress");
            }
        }

        /// <summary>
        /// Displays the current progress item.
        /// </summary>
        public string CurrentDisplayItem
        {
            get
            {
                return currentItem_;
            }
            set
            {
                currentItem_ = value;
                RaisePropertyChanged("CurrentDisplayItem");
            }
        }

        /// <summary>
        /// Displays the current progress value in terms of percentage.
        /// </summary>
        public int CurrentProgressPercentage
        {
            get
            {
                return currentProgressPercentage_;
            }
            set
            {
                currentProgressPercentage_ = value;
                RaisePropertyChanged("CurrentProgressPercentage");
            }
        }

        #endregion

        #region Commands
        /// <summary>
        /// Called when View loads.
        /// </summary>
        public ICommand ViewLoaded
        {
            get
            {
                return new RelayCommand(delegate()
                {
                    // Save PackageSettings to file.
                    string configFile = Path.GetTempPath() + "PackageUserSettings.xml";
                    PackageSettingsModel.Current.SaveSettingsToFile(configFile);

                    // Trigger packaging process.  
                    packageWorker_.RunWorkerAsync();

                });
            }
        }

        /// <summary>
        /// Cancel packaging process
        /// </summary>
        public ICommand CancelApp
        {
            get
            {
                return new RelayCommand<System.ComponentModel.CancelEventArgs>(delegate(System.ComponentModel.CancelEventArgs args)
                {
                    // If cancel is clicked at the time of generating zip while transfer operation is complete, 
                    // wait till the worker completed event wait handle is set by the worker thread.
                    cancelClicked_.Reset();

                    // Ask the user to confirm cancellation.
                    int ans = SytatiaMessageBox.Show("LBL_WINDOW_TITLE", "MSG_CANCEL_WARNING", (int)MessageBoxButton.YesNo | (int)MessageBoxImage.Question);
                    if (ans == (int)MessageBoxResult.Yes)
                    {
                        args.Cancel = false;

                        // Show that the cancel process is occuring.
                        CurrentDisplayItem = LocalizationModel.Current.GetLabel("MSG_CANCELLING");

                        packageWorker_.CancelAsync();
                        cancelClicked_.Set();

                        // Wait for the worker thread to set the event that indicates cancellation completion.
                        workerCompleted_.WaitOne();
                    }
                    else
                    {
                        args.Cancel = true;
                        cancelClicked_.Set();
                    }
                },
                delegate(System.ComponentModel.CancelEventArgs args)
                {
                    return isUserCancel_;
                });
            }
        }

        /// <summary>
        /// Close the application
        /// </summary>
        public ICommand CloseApp
        {
            get
            {
                return new RelayCommand<System.ComponentModel.CancelEventArgs>(delegate(System.ComponentModel.CancelEventArgs args)
                {
                    ApplicationService.Current.End();
                });
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Creates an installation package (Zip file)
        /// </summary>
        private void CreatePackage()
        {
            using (ApiLogger logger = new ApiLogger())
            {
                try
                {
                    CurrentDisplayItem = LocalizationModel.Current.GetLabel("MSG_PREPARE_PACKAGING");

                    using (Ionic.Zip.ZipFile zipfile = new Ionic.Zip.ZipFile())
                    {
                        zipfile.SaveProgress += new EventHandler<Ionic.Zip.SaveProgressEventArgs>(zipfile_SaveProgress);
                        zipfile.Comment = string.Format("This installation package is created by {0}", LocalizationModel.Current.GetLabel("LBL_WINDOW_TITLE"));

                        // Add MSI packages.
                        AddMsiFiles(zipfile);

                        // Adding Common files.
                        AddCommonFiles(zipfile);

                        AddDriverConfigFiles(zipfile);

                        // Create the folder, if it does not exist.
                        string packageFolder = Path.GetDirectoryName(destinationPath_);
                        Directory.CreateDirectory(packageFolder);

                        // Avoid Parallel deflation
                        zipfile.ParallelDeflateThreshold = -1;

                        zipfile.Save(packageFolder + @"\InstallationPackage.zip");

                        if (!packageWorker_.CancellationPending)
                        {
                            // Create Package summary file.
                            CreateSummaryFile();
                        }
                    }
                }
                catch (Exception e)
                {
                    CurrentDisplayItem = LocalizationModel.Current.GetLabel("MSG_PACKAGING_ERROR");
                    Logger.Current.Error("Error occured during package creation, Error : {0}", e.Message);
                    packageWorker_.CancelAsync();
                }
            }
        }

        /// <summary>
        /// Creates html that displays summary of package created.
        /// </summary>
        private void CreateSummaryFile()
        {
            string htmlData = "";
            foreach (PrinterInfo printer in PackageSettingsModel.Current.GetPrinterList())
            {
                string data = printer.ToXmlData(true);
                data += XmlStringParser.set(printer.Driver.DriverName, "DRIVER_NAME");
                htmlData += XmlStringParser.set(data, "DEVICE");
            }

            foreach (PrinterInfo printer in PackageSettingsModel.Current.GetNonPrinterDriverList())
            {
                string data = printer.ToXmlData(true);
                data += XmlStringParser.set(printer.Driver.DriverName, "DRIVER_NAME");
                htmlData += XmlStringParser.set(data, "DEVICE");
            }

            {
                // Set the application information.
                IEnumerable<MsiApplicationInfo> allSelectedApps = MsiApplicationModel.Current.GetSelectedOptionalApps();

                // Remove duplicate entries.
                DistinctConverter converter = new DistinctConverter();
                allSelectedApps = converter.Convert(allSelectedApps, typeof(IEnumerable<MsiApplicationInfo>), null, null) as IEnumerable<MsiApplicationInfo>;

                foreach (MsiApplicationInfo app in allSelectedApps)
                {
                    // Add only selectable apps.
                    // Fax Drivers should not be a part of application information
                    // since Fixed screen is not visible for Fax Drivers.
                    if(app.IsAppSelectable && !app.IsFaxDriver)
                    {
                        string data = app.ToXmlData();
                        htmlData += XmlStringParser.set(data, "APPLICATION");
                        if (app.DependentAppList != null)
                        {
                            foreach (MsiApplicationInfo depApp in app.DependentAppList)
                            {
                                // Add only selectable apps.
                                if (depApp.IsAppSelectable)
                                {
                                    string depdata = depApp.ToXmlData();
                                    htmlData += XmlStringParser.set(depdata, "APPLICATION");
                                }
                            }
                        }
                    }
                }

                htmlData += XmlStringParser.set((PackageSettingsModel.Current.GetValue("HIDE_DISCOVERY")).ToString(), "HIDE_DISCOVERY");
                htmlData += XmlStringParser.set((PackageSettingsModel.Current.GetValue("HIDE_EULA")).ToString(), "HIDE_EULA");

                ManufacturerInfo selectedManufacturer = ConfigDataModel.GetSelectedManufacturer();
                if (selectedManufacturer != null)
                {
                    htmlData += XmlStringParser.set(selectedManufacturer.ManufacturerName, "MANUFACTURERS");
                }

                htmlData += XmlStringParser.set(Path.GetFileName(destinationPath_), "PACKAGE_NAME");
                htmlData += XmlStringParser.set(PackageSettingsModel.Current.GetValue("SILENT_INSTALL").ToString(), "SILENT_INSTALL");

                // The Command line syntax unless HIDE_DISCOVERY = true
                if ((PackageSettingsModel.Current.GetValue("HIDE_DISCOVERY") as Nullable<bool>) != true)
                {
                    string syntax = System.Security.SecurityElement.Escape(string.Format("{0} /ip=<IP Address> /p=<Port Name>\u200E", Path.GetFileName(PackageSettingsModel.Current.GetValue("PackageSavePath") as string)));

                    htmlData += XmlStringParser.set(syntax, "COMMAND_LINE_SYNTAX");
                }

                htmlData += XmlStringParser.set(ConfigDataModel.Current.GetValue("TITLE_BAR"), "TITLE_BAR");

                // Get the location of the current excecuting assembly.
                htmlData = XmlStringParser.set(htmlData, "SUMMARY_DATA");
                string path = Path.GetDirectoryName(destinationPath_);
                string xsltPath = System.Environment.CurrentDirectory + @"\res\config\PackageSummary.xslt";
                if (HtmlGenerator.GenerateHtmlFile(htmlData, xsltPath, path + @"\PackageSummary.html"))
                {
                    Logger.Current.Info("Summary file creation successful.");
                }
                else
                {
                    Logger.Current.Error("Summary file creation failed!!!");
                }
            }
        }

        /// <summary>
        /// Add Common files.
        /// </summary>
        private void AddCommonFiles(Ionic.Zip.ZipFile zipfile)
        {
            using (ApiLogger logger = new ApiLogger())
            {
                // Add files in Install directory.
                string rootDir = Directory.GetCurrentDirectory() + @"\InstallationPackage";

                // Install folder.
                zipfile.AddDirectory(rootDir + @"\install", "Install");

                // Notices folder.
                zipfile.AddDirectory(rootDir + @"\Notices", "Notices");

                // Setup.ini and Setup.exe file.
                string[] rootFiles = { rootDir + @"\setup.exe", rootDir + @"\setup.ini" };
                zipfile.AddFiles(rootFiles, "");

                string configFile = Path.GetTempPath() + "PackageUserSettings.xml";
                zipfile.AddFile(configFile, "Install");

                // Remove legacy files.
                if (zipfile.ContainsEntry(@"install\DriverConfig.msi"))
                {
                    zipfile.RemoveEntry(@"install\DriverConfig.msi");
                }

                if (zipfile.ContainsEntry(@"install\ConfigurationUtilityx86.msi"))
                {
                    zipfile.RemoveEntry(@"install\ConfigurationUtilityx86.msi");
                }
            }
        }

        /// <summary>
        /// Add MSI files from selected apps
        /// </summary>
        private void AddMsiFiles(Ionic.Zip.ZipFile zipfile)
        {
            using (ApiLogger logger = new ApiLogger())
            {
                // Get apps to be copied to zip file.
                string sourceDir = Directory.GetCurrentDirectory().TrimEnd(Path.DirectorySeparatorChar) +
                                   Path.DirectorySeparatorChar + "InstallationPackage" + Path.DirectorySeparatorChar;

                IEnumerable<MsiApplicationInfo> allSelectedApps = MsiApplicationModel.Current.GetSelectedApps();
                bool addDotNetFolder = false;
                foreach (MsiApplicationInfo app in allSelectedApps)
                {
                    zipfile.AddFile(app.FileName, GetPathInArchive(sourceDir, app));

                    addDotNetFolder |= app.IsDotNetRequired;

                    // Dependent Apps.
                    if (app.DependentAppList != null && app.DependentAppList.Count > 0)
                    {
                        AddDependentApps(app, zipfile);
                    }
                }

                // For silent installs, .Net framework need not be included in the package.
                if (addDotNetFolder)
                {
                    bool? isSilentInstall = PackageSettingsModel.Current.GetValue("SILENT_INSTALL") as Nullable<bool>;
                    if (!isSilentInstall == true)
                    {
                        string dotNetFolder = Directory.GetCurrentDirectory() + @"\InstallationPackage\dotNet";
                        if (Directory.Exists(dotNetFolder))
                        {
                            zipfile.AddDirectory(dotNetFolder, "dotNet");
                        }
                    }
                }
            }
        }

        /// <summary> 
        /// Gets the path of msi files in archive 
        /// </summary> 
        /// <param name="sourceDir">Source directory where installation package has been copied</param> 
        /// <param name="msi">msi file path with its file name</param> 
        /// <returns></returns> 
        private string GetPathInArchive(string sourceDir, MsiApplicationInfo msi)
        {
            string msiDir = Path.GetDirectoryName(msi.FileName);
            string pathInArchive = msiDir.Substring(sourceDir.Length);

            if (!msi.IsPrinterDriver && !msi.IsOptional)
            {
                try
                {
                    int indexOfFirstDirectorySeparatorChar = pathInArchive.IndexOf('\\');
                    string applicationClass = pathInArchive.Substring(indexOfFirstDirectorySeparatorChar, pathInArchive.Length - indexOfFirstDirectorySeparatorChar);
                    pathInArchive = "Applications" + applicationClass;
                }
                catch (ArgumentOutOfRangeException)
                {
                    // Nothing to do here
                    // Since there is no support class for this app
                }
            }

            return pathInArchive;
        }

        /// <summary>
        /// Add Dependent apps.
        /// </summary>
        /// <param name="msi"></param>
        /// <param name="zipfile"></param>
        private void AddDependentApps(MsiApplicationInfo msi, Ionic.Zip.ZipFile zipfile)
        {
            string sourceDir = Directory.GetCurrentDirectory() + @"\InstallationPackage\";

            foreach (MsiApplicationInfo app in msi.DependentAppList)
            {
                if (app.IsAppSelected)
                {
                    zipfile.AddFile(app.FileName, GetPathInArchive(sourceDir, app));
                }
            }
        }

        /// <summary>
        /// Add Driver Configuration files.
        /// </summary>
        private void AddDriverConfigFiles(Ionic.Zip.ZipFile zipfile)
        {
            using (ApiLogger logger = new ApiLogger())
            {
                IEnumerable<MsiApplicationInfo> allSelectedApps = MsiApplicationModel.Current.GetSelectedApps();
                bool driverConfigExists = false;

                // Check whether DriverConfig.msi is selected by user.
                // Add DriverConfigMsi, this will get appended with 
                // ConfigurationUtilityx86.msi.
                // Driver Config Utility goes with this installer.
                foreach (MsiApplicationInfo app in allSelectedApps)
                {
                    if (app.AppType != null && app.AppType == "V4DRIVERCONFIG")
                    {
                        driverConfigExists = true;
                        break;
                    }
                }

                // Get the printer list.
                ObservableCollection<PrinterInfo> printers = PackageSettingsModel.Current.GetPrinterList();
                List<string> configLocations = new List<string>();

                foreach (PrinterInfo printer in printers)
                {
                    // Get driver files
                    if (printer.UserData.PrinterLdcPath.Length != 0 && !configLocations.Contains(printer.UserData.PrinterLdcPath))
                    {
                        configLocations.Add(printer.UserData.PrinterLdcPath);
                    }

                    // Add ConfigurationUtilityx86.msi if no V4 driver config msi was specified.
                    if (printer.Driver.DriverId != null && printer.Driver.DriverId.Contains("V4") && !driverConfigExists &&
                        !configLocations.Contains(printer.UserData.DriverConfigMsi) && printer.UserData.PrinterLdcPath.Length != 0 &&
                        printer.UserData.DriverConfigMsi.Contains("ConfigurationUtilityx86.msi"))
                    {
                        configLocations.Add(printer.UserData.DriverConfigMsi);
                    }
                }

                if (configLocations.Count > 0)
                {
                    // Put the drivers into Install folder of zip file.
                    zipfile.AddFiles(configLocations, "Install");
                }
            } //End of using.
        }

        #endregion

        #region Events
        /// <summary>
        /// Track File reading progress event.
        /// </summary>
        void zipfile_SaveProgress(object sender, Ionic.Zip.SaveProgressEventArgs e)
        {
            // Get the cancel signal from cancel button.
            cancelClicked_.WaitOne(-1);

            if (packageWorker_.CancellationPending)
            {
                Logger.Current.Info("Package save process is cancelled");
                // User cancelled.
                e.Cancel = true;
                return;
            }

            if (e.EventType == Ionic.Zip.ZipProgressEventType.Saving_BeforeWriteEntry)
            {
                string currentMsg = LocalizationModel.Current.GetLabel("MSG_PACKAGING_COMPONENT");
                currentMsg = string.Format(currentMsg, e.CurrentEntry.FileName);
                Logger.Current.Info(currentMsg);

                MaximumProgress = e.EntriesTotal * 100;
                CurrentDisplayItem = currentMsg;
            }
            else if (e.EventType == Ionic.Zip.ZipProgressEventType.Saving_AfterWriteEntry)
            {
                currentProgressTick_ = e.EntriesSaved * 100;
                CurrentProgress = currentProgressTick_;
                CurrentProgressPercentage = (int)(((double)e.EntriesSaved / (double)e.EntriesTotal) * 100);
            }
            else if (e.EventType == Ionic.Zip.ZipProgressEventType.Saving_EntryBytesRead)
            {
                double percentageDone = (double)e.BytesTransferred / (double)e.TotalBytesToTransfer * 100;
                CurrentProgress = currentProgressTick_ + percentageDone;
            }
            else if (e.EventType == Ionic.Zip.ZipProgressEventType.Saving_Completed)
            {
                Logger.Current.Info("Zip file generation completed, saved to {0}", destinationPath_);
                CurrentDisplayItem = LocalizationModel.Current.GetLabel("LBL_FINISH_TITLE");
            }
        }

        /// <summary>
        /// Occurs when process asynchronous call is finished.
        /// </summary>
        void packageWorker__RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            using (ApiLogger logger = new ApiLogger())
            {
                try
                {
                    System.IO.File.Delete(Path.GetTempPath() + "PackageUserSettings.xml");

                    // Delete folder DriverConfigurationUtility from temp folder.
                    string configDir = Path.GetTempPath() + @"\DriverConfigurationUtility";
                    if (System.IO.Directory.Exists(configDir))
                    {
                        System.IO.Directory.Delete(configDir, true);
                    }
                    configDir = Path.GetTempPath() + @"\PrinterDriverConfigurationUtility";
                    if (System.IO.Directory.Exists(configDir))
                    {
                        System.IO.Directory.Delete(configDir, true);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Current.Error(ex.Message);
                }
                // Check if package generation is cancelled.
                if (e.Cancelled)
                {
                    Logger.Current.Info("Package creation process is cancelled");
                    SytatiaMessageBox.Show("LBL_WINDOW_TITLE", "MSG_PACKAGING_ERROR", (int)MessageBoxButton.OK | (int)MessageBoxImage.Error);
                    workerCompleted_.Set();
                    isUserCancel_ = false;
                    if (ApplicationService.Current != null)
                    {
                        ApplicationService.Current.End();
                    }
                }
                else
                {
                    // Package is created. Signal that worker has completed its operation.
                    workerCompleted_.Set();

                    // Get the Next and move on to final page.
                    Next();
                }
            }
        }

        /// <summary>
        /// RunWorkerAsync operation is performed here.
        /// </summary>
        void packageWorker__DoWork(object sender, DoWorkEventArgs e)
        {
            CreatePackage();

            // Avoid copying PackageInstaller if user cancelled packaging process.
            string destPkgDir = Path.GetDirectoryName(destinationPath_);
            if (packageWorker_.CancellationPending)
            {
                Logger.Current.Info("Package creation process is cancelled");

                // Delete the package created.
                try
                {
                    Directory.Delete(destPkgDir, true);
                }
                catch (Exception ex)
                {
                    Logger.Current.Error("Erroc occurred in cleaning up {0}, Error : {1}", destPkgDir, ex.Message);
                }
                e.Cancel = true;
                // Unblock UI thread.
                workerCompleted_.Set();
                return;
            }

            // Copy PackageInstaller.exe to Selected Location.            
            try
            {
                File.Copy("PackageInstaller.exe", destinationPath_, true);
            }
            catch (Exception ex)
            {
                Logger.Current.Error("Error occurred in copying PackageInstaller.exe, Error : {0}", ex.Message);
                e.Cancel = true;
            }

            // Unblock UI thread.
            workerCompleted_.Set();
        }
        #endregion
        #region IDisposable Members

        /// <summary>
        /// Standard dispose implementation.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Standard dispose implementation.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                packageWorker_.Dispose();
                workerCompleted_.Dispose();
                cancelClicked_.Dispose();
            }
        }
        #endregion
    }
}
