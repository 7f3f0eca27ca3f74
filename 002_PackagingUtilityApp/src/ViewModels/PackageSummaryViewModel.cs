using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Xml;
using GalaSoft.MvvmLight.Command;
using PackagingUtility.App.Common;
using PackagingUtility.App.Models;
using PackagingUtility.App.Popups;
using PackagingUtility.App.Services;
using PackagingUtility.App.Converters;

namespace PackagingUtility.App.ViewModels
{
    /// <summary>
    /// View Model for Package summary page.
    /// </summary>
    public class PackageSummaryViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field Data Time format
        /// </summary>
        private const string dateTimeFormat_ = "dd-MM-yyyy_HH-mm-ss";

        /// <summary>
        /// Backing field for  XmlDataProvider
        /// </summary>
        private XmlDataProvider xmlDataProvider_;

        

        /// <summary>
        /// Initializes a new instance of the <see cref="PackageSummaryViewModel" /> class.
        /// </summary>
        public PackageSummaryViewModel()
        {
          PackageSettingsModel.Current.SetValue("PackageSavePath", GetDefaultPath());

        }

           /// <summary>
        /// Gets Selected Components Xml
        /// </summary>
        public XmlDocument SelectedComponentsXml
        {
            get
            {
                return GetSummaryXml();
            }

          
        }

        /// <summary>
        /// Gets  or Sets Package Save Path.
        /// </summary>
        public string PackageSavePath
        {
            get
            {
                return PackageSettingsModel.Current.GetValue("PackageSavePath") as string;
            }

            set
            {
                PackageSettingsModel.Current.SetValue("PackageSavePath", value);
                RaisePropertyChanged("PackageSavePath");
            }
        }

        /// <summary>
        /// Gets Destination folder browser command 
        /// </summary>
        public ICommand BrowseDirectory
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        string description = XmlStringParser.set(LocalizationModel.Current.GetLabel("LBL_SELECT_DESTINATION"), "DESCRIPTION");
                        description += XmlStringParser.set(PackageSavePath, "CURRENT_DIR");

                        string newDir = string.Empty;
                        if (1 == Popup.Instance.Show(PopupType.FOLDER_BROWSE, description, ref newDir))
                        {
                            PackageSavePath = newDir;
                            PackageSavePath = PackageSavePath + DateTime.Now.ToString(dateTimeFormat_) + @"\";
                            PackageSavePath += GetPackageName();
                        }
                    });
            }
        }

        /// <summary>
        /// Gets -Next Button Command 
        /// </summary>
        public ICommand MoveNext
        {
            get
            {
                return new RelayCommand(
                () =>
                {
                    Next();
                   
                });
            }
        }

        /// <summary>
        /// Gets -PreviousButton Command
        /// </summary>
        public ICommand MovePrevious
        {
            get
            {
                return new RelayCommand(
                () =>
                {
                    Previous();
                });
            }
        }

        /// <summary>
        /// Gets CancelApp Command
        /// </summary>
        public ICommand CancelApp
        {
            get
            {
                return new RelayCommand<CancelEventArgs>(
                    args => { Cancel(args);  },
                    args => { return isUserCancel_; });
            }
        }

        /// <summary>
        /// Gets CloseApp Command
        /// </summary>
        public ICommand CloseApp
        {
            get
            {
                return new RelayCommand(
                () =>
                {
                    ApplicationService.Current.End();
                }, () => { return true; });
            }
        }

        /// <summary>
        /// Gets the Default Path of the Package Saving
        /// </summary>
        /// <returns>Default directory path</returns>
        private string GetDefaultPath()
        {
            string drivetoInstall = "C:\\";
            try
            {
                drivetoInstall = System.IO.Directory.GetDirectoryRoot(Environment.GetFolderPath(Environment.SpecialFolder.Windows));
            }
            catch (Exception)
            {
                
            }
            string defaultPath = drivetoInstall + ConfigDataModel.Current.GetValue("OEM") + @"\CustomPackage\";
            string dateTime = DateTime.Now.ToString(dateTimeFormat_);
            defaultPath = defaultPath + dateTime + @"\";
            defaultPath += GetPackageName();
            return defaultPath;
        }

        /// <summary>
        /// Gets the Package File Name
        /// </summary>
        /// <returns>Package File Name</returns>
        private string GetPackageName()
        {
            string packageName = "";
            if (ConfigDataModel.GetSelectedManufacturer() != null)
            {
                packageName = ConfigDataModel.GetSelectedManufacturer().ManufacturerName;
                packageName = packageName.Replace(" ", "");
            }

            packageName += "PkgInstaller.exe";
            return packageName;
        }
        /// <summary>
        /// Builds the Xml for items that are installed. This data is binds to the Xaml data portion of the UI
        /// </summary>
        /// <returns>a handle to the larger Xml document</returns>
        private XmlDocument GetSummaryXml()
        {
            XmlDocument fullXml = new XmlDocument();
            try
            {
                // Get all installing items in the model and serialize into Xml.
                string cachedData = string.Empty;
                string deviceString;
                foreach (PrinterInfo driverInfo in PackageSettingsModel.Current.GetPrinterList())
                {
                    deviceString = XmlStringParser.set(driverInfo.ToXmlData(), "DEVICE");
                    cachedData += XmlStringParser.set(deviceString, "SUMMARY_ITEM");
                }

                foreach (PrinterInfo nonDriverInfo in PackageSettingsModel.Current.GetNonPrinterDriverList())
                {
                    deviceString = XmlStringParser.set(nonDriverInfo.ToXmlData(), "DEVICE");
                    cachedData += XmlStringParser.set(deviceString, "SUMMARY_ITEM");
                }

                string appString;
                IEnumerable<MsiApplicationInfo> selectedApps = MsiApplicationModel.Current.GetSelectedOptionalApps();

                // Filter the distinct applications that are only need to be displayed in summary like installer and staging utility.
                DistinctConverter converter = new DistinctConverter();
                selectedApps = converter.Convert(selectedApps, typeof(IEnumerable<MsiApplicationInfo>), null, null) as IEnumerable<MsiApplicationInfo>;

                foreach (MsiApplicationInfo appInfo in selectedApps)
                {
                    if (appInfo.IsAppSelectable && !appInfo.IsFaxDriver)
                    {
                        appString = XmlStringParser.set(appInfo.ToXmlData(), "APPLICATION");
                        cachedData += XmlStringParser.set(appString, "SUMMARY_ITEM");

                       // If the application has dependent application then add the dependent applications to the summary.
                       if (appInfo.DependentAppList != null)
                       {
                           foreach (var dependentApp in appInfo.DependentAppList)
                           {
                               if (dependentApp.IsAppSelectable)
                               {
                                   appString = XmlStringParser.set(dependentApp.ToXmlData(), "APPLICATION");
                                   cachedData += XmlStringParser.set(appString, "SUMMARY_ITEM");
                               }
                           }
                       }
                       
                    }
                }

                // load the Xml with the generated XML content
                cachedData = XmlStringParser.set(cachedData, "SUMMARY");
               
                fullXml.LoadXml(cachedData);
            }
            catch (Exception e)
            {
                Logger.Current.Error(e.Message);
            }

            return fullXml;
        }
    }
}
