/*
 * Backs the add/modify printer popup. The input XML supplies a printer record and driver options.
 * The bound properties edit that record in place, and OK serialises it back as PRINTER_INFO XML in
 * OutParams. The record's AddOrModify value decides whether names start fresh or are remembered,
 * so unchanged names pass validation. Validation runs through the IDataErrorInfo indexer, which
 * also controls whether OK is enabled. For the driver configuration file, the popup can browse for
 * an .ldc/.xdc file or launch an external configuration tool, extracting the tool from an MSI
 * first if needed, and it adopts the file the tool writes when it exits.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Xml;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows.Interop;

using PackagingUtility.App.Common;
using PackagingUtility.App.Models;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using Microsoft.Win32;

namespace PackagingUtility.App.Popups
{
    /// <summary>
    /// Implements IPopupViewModel so the popup container can read ReturnCode and OutParams after
    /// closing, and IDataErrorInfo so bindings get per-field error text.
    /// </summary>
    public class AddPrinterViewModel : ObservableObject, IDataErrorInfo, IPopupViewModel, IDisposable
    {
        #region Fields

        /// <summary>
        /// Localization key resolved by ContainerTitle, not the displayed title itself.
        /// </summary>
        private const string addPrinterTitle_ = "LBL_ADD_PRINTER_TITLE";

        private PopupContainer container_;
        /// <summary>
        /// -1 means no button has set a result yet, and ClosePopupCommand refuses to close the
        /// window in that state; OK sets 1, while Cancel and CancelOnEsc set 0.
        /// </summary>
        private int returnCode_ = -1;
        /// <summary>
        /// Output path handed to the external configuration tool; driverConfigProc_Exited checks it
        /// again to see whether the tool wrote the file.
        /// </summary>
        private string ldcFilePath_ = "";
        /// <summary>
        /// Holds the PRINTER_INFO XML built by OK and returned through OutParams.
        /// </summary>
        private string printerDetails_ = "";
        private bool isViewEnabled_ = true;
        /// <summary>
        /// Original printer name in modify mode; IsPrinterObjectNameValid skips a name still equal
        /// to it, so the printer's own name is not reported as a duplicate.
        /// </summary>
        private string prevPrinterName_ = "";
     
        /// <summary>
        /// Any id containing "V4" selects the V4 tool, MSI, .xdc extension and argument format
        /// everywhere in this class; any other id uses the classic .ldc variants.
        /// </summary>
        private string selectedDriverId_ = "";
        /// <summary>
        /// Original share name kept in modify mode for IsPrinterShareNameValid; it stays empty in
        /// add mode.
        /// </summary>
        private string prevPrintersharedName_ = "";
        /// <summary>
        /// Parsed from DRIVER_CONFIG_SUPPORTED; stays false when that element is absent or
        /// unparsable, which makes IsDriverConfigAvailable false.
        /// </summary>
        private bool isDriverConfigSupported_;
        private PrinterUserInfo printerUserInfo_;
        /// <summary>
        /// The running configuration tool, or null when none is running; it is cleared on exit and
        /// on a failed launch.
        /// </summary>
        private Process driverConfigProc_ ;

        #endregion

        #region Constructors

        public AddPrinterViewModel(PopupContainer container, string inParam)
        {
            this.container_ = container;

            ParseInputParam(inParam);
            
            // Defaults are applied only if a PRINTER_INFO element was parsed.
            if( printerUserInfo_ != null)
            {
                // In add mode the share name simply starts as the printer name.
                if (printerUserInfo_.AddOrModify == "Add")
                {
                    printerUserInfo_.ShareName = printerUserInfo_.PrinterName;
               }
                else
                {
                    // Remembering the original name lets validation accept it unchanged, even
                    // though the duplicate check would find it.
                    prevPrinterName_ = printerUserInfo_.PrinterName;
                    // An unshared printer with no share name gets the printer name as a starting
                    // share name. Otherwise the existing share name becomes the baseline that
                    // validation compares against.
                    if (printerUserInfo_.ShareName == "" && !printerUserInfo_.IsShared)
                    {
                        printerUserInfo_.ShareName = printerUserInfo_.PrinterName;
                    }
                    else
                    {
                        prevPrintersharedName_ = printerUserInfo_.ShareName;
                    }
                }
            }
    }

        /// <summary>
        /// Reads the root's children: PRINTER_INFO becomes the edited record, and OTHER_INFO
        /// supplies DRIVER_CONFIG_SUPPORTED and DRIVER_ID. Any exception stops parsing and leaves
        /// whatever was set so far; examples are malformed XML or a non-element child failing the
        /// XmlElement cast.
        /// </summary>
        private void ParseInputParam(string inParam)
        {
            try
            {
                XmlDocument inputDoc = new XmlDocument();
                inputDoc.LoadXml(inParam);
                // FirstChild is taken as the root, so the input is expected to begin directly with
                // the root element.
                XmlElement rootElement = inputDoc.FirstChild as XmlElement;

                foreach (XmlElement element in rootElement.ChildNodes)
                {
                    if (element.Name.Equals("PRINTER_INFO"))
                    {
                        printerUserInfo_ = new PrinterUserInfo(element.OuterXml);
                    }
                    else if (element.Name.Equals("OTHER_INFO"))
                    {
                        foreach (XmlElement e in element.ChildNodes)
                        {
                            if (e.Name.Equals("DRIVER_CONFIG_SUPPORTED"))
                            {
                                // TryParse accepts true/false case-insensitively and leaves false
                                // on any other text.
                                Boolean.TryParse(e.InnerText, out isDriverConfigSupported_);
                            }
                            if (e.Name.Equals("DRIVER_ID"))
                            {
                                selectedDriverId_ = e.InnerText;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Ignore if there is an exception while parsing the inParam
            }
        }
       
        #endregion

        #region Properties

        /// <summary>
        /// Setting the path also refreshes the stored profile name. The order matters because
        /// LdcProfileName reads the file at the path just assigned. An empty or unreadable path
        /// yields an empty profile name.
        /// </summary>
        public string LdcFilePath
        {
            get
            {
                return printerUserInfo_.PrinterLdcPath;
            }
            set
            {
                printerUserInfo_.PrinterLdcPath = value;
                printerUserInfo_.PrinterLdcProfileName = this.LdcProfileName;
                printerUserInfo_.DriverConfigMsi = this.DriverConfigMsiFile;
                RaisePropertyChanged("LdcFilePath");
            }
        }

        /// <summary>
        /// Recomputed on every read by loading the file; nothing is cached.
        /// </summary>
        public string LdcProfileName
        {
            get
            {
                return GetProfileNameFromLDC();
            }
        }

        public string DriverConfigMsiFile
        {
            get
            {
                return printerUserInfo_.DriverConfigMsi;
            }
            set
            {
                printerUserInfo_.DriverConfigMsi = value;
            }
        }

        /// <summary>
        /// Returns the name attribute of the first
        /// /ConfigurationProfiles/PrinterProfiles/PrinterProfile element in the file at
        /// LdcFilePath. A missing node gives an empty string. Any load error is logged and also
        /// gives an empty string.
        /// </summary>
        public string GetProfileNameFromLDC()
        {
            string ProfileName = "";
            XmlElement PrinterProfileNode = null;
            try
            {
                XmlDocument PrinterProfilesDoc = new XmlDocument();
                PrinterProfilesDoc.Load(LdcFilePath);
                PrinterProfileNode = PrinterProfilesDoc.SelectSingleNode("/ConfigurationProfiles/PrinterProfiles/PrinterProfile") as XmlElement;
                if (PrinterProfileNode != null)
                {
                    ProfileName = PrinterProfileNode.GetAttribute("name");
                }
            }
            catch (Exception e)
            {
                Logger.Current.Error(e.Message);
            }
            return ProfileName;
        }
        /// <summary>
        /// Prefers a local MSI under &lt;current directory&gt;\InstallationPackage\install\ and
        /// falls back to the first matching application registered in MsiApplicationModel. Example:
        /// for an id containing V4 it checks ...\install\ConfigurationUtilityx86.msi. If that file
        /// is absent and a V4DRIVERCONFIG application exists, that application's FileName is
        /// returned. With neither present, the nonexistent local path is returned.
        /// </summary>
        public string GetDriverConfigMsiPath(string driverId)
        {
            
            //build path for local msi
            string DriverconfigMsiPath = string.Empty;
            string mApplicationType = string.Empty;
            // Relative to the process's current working directory, not the executable's folder.
            DriverconfigMsiPath = Directory.GetCurrentDirectory();
            DriverconfigMsiPath += "\\";
            DriverconfigMsiPath +="InstallationPackage";
            DriverconfigMsiPath += "\\install\\";
            string DriverConfigMSi="";


            if (driverId.Contains("V4"))
            {
                mApplicationType = "V4DRIVERCONFIG";
                DriverConfigMSi = "ConfigurationUtilityx86.msi";

            }
            else {
                mApplicationType = "DRIVERCONFIG";
                DriverConfigMSi = "DriverConfig.msi";
            }
            DriverconfigMsiPath += DriverConfigMSi;
            if (!File.Exists(DriverconfigMsiPath))
            {
            //build path for network msi
            var app = MsiApplicationModel.Current.GetApplicationByType(mApplicationType);
            if (app.Count() != 0)
            {
                    DriverconfigMsiPath = app.First().FileName;
                }
                
            }
            return DriverconfigMsiPath;

        }

        /// <summary>
        /// Trimmed on set, so validation and the duplicate check see the name without surrounding
        /// spaces.
        /// </summary>
        public string PrinterObjectName
        {
            get
            {
                return printerUserInfo_.PrinterName;
            }
            set
            {
                printerUserInfo_.PrinterName = value.Trim();
                RaisePropertyChanged("PrinterObjectName");
            }
        }

        /// <summary>
        /// Trimmed on set, the same way as PrinterObjectName.
        /// </summary>
        public string PrinterShareName
        {
            get
            {
                return printerUserInfo_.ShareName;
            }
            set
            {
                printerUserInfo_.ShareName = value.Trim();
                RaisePropertyChanged("PrinterShareName");
            }
        }

        /// <summary>
        /// Follows the reading direction of the current localization.
        /// </summary>
        public FlowDirection PopupFlowDirection
        {
            get
            {
                return LocalizationModel.Current.IsRtl ?
                          FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            }
        }

        public string PrinterComment
        {
            get
            {
                return printerUserInfo_.PrinterComment;
            }
            set
            {
                printerUserInfo_.PrinterComment = value;
                RaisePropertyChanged("PrinterComment");
            }
        }

        public string PrinterLocation
        {
            get
            {
                return printerUserInfo_.PrinterLocation;
            }
            set
            {
                printerUserInfo_.PrinterLocation = value;
                RaisePropertyChanged("PrinterLocation");
            }
        }

        /// <summary>
        /// Toggling sharing in either direction resets the share name to the current printer name,
        /// discarding any edited share name.
        /// </summary>
        public bool IsShared
        {
            get
            {
                return printerUserInfo_.IsShared;
            }
            set
            {
                printerUserInfo_.IsShared = value;
                PrinterShareName = PrinterObjectName;
                RaisePropertyChanged("IsShared");
            }
        }

        /// <summary>
        /// True only when DRIVER_CONFIG_SUPPORTED was true and the tool's installer can be found.
        /// The installer counts as found when exactly one application of the matching type is
        /// registered, or when the local MSI exists under InstallationPackage\install. Re-evaluated
        /// on every read.
        /// </summary>
        public bool IsDriverConfigAvailable
        {
            get
            {
                string mApplicationType = string.Empty;
                string DriverConfigMSi = string.Empty;
                if (selectedDriverId_.Contains("V4"))
                {
                    mApplicationType = "V4DRIVERCONFIG";
                    DriverConfigMSi = "ConfigurationUtilityx86.msi";

                }
                else
                {
                    mApplicationType = "DRIVERCONFIG";
                    DriverConfigMSi = "DriverConfig.msi";
                }
                // Checks the registered MSI applications first and falls back to the file system
                // only if that finds no single match.
                bool retVal = (MsiApplicationModel.Current.GetApplicationByType(mApplicationType)).Count() == 1;
                if (!retVal)
                {
                    string DriverconfigMsiPath = string.Empty;
                    DriverconfigMsiPath = Directory.GetCurrentDirectory();
                    DriverconfigMsiPath += "\\";
                    DriverconfigMsiPath +="InstallationPackage";
                    DriverconfigMsiPath += "\\install\\";
                    DriverconfigMsiPath += DriverConfigMSi;
                    retVal = File.Exists(DriverconfigMsiPath);
                }
                return (retVal && isDriverConfigSupported_);
            }
        }

        /// <summary>
        /// Looks for the extracted tool in an OEM-specific subfolder of the temp folder and returns
        /// the first executable matching the pattern, or an empty string. Example with OEM value X
        /// and a V4 driver: it searches
        /// %TEMP%\PrinterDriverConfigurationUtility\X\PrinterDriverConfigurationUtility\ for
        /// *ConfigurationUtility.exe.
        /// </summary>
        private string GetDriverConfigPath()
        {
            string DriverConfigPath = System.IO.Path.GetTempPath();
            string subpath = string.Empty;
            string OEM = ConfigDataModel.Current.GetValue("OEM");
            if (selectedDriverId_.Contains("V4") )
            {
                DriverConfigPath += "PrinterDriverConfigurationUtility\\";
                DriverConfigPath =DriverConfigPath + OEM + "\\";
                DriverConfigPath += "PrinterDriverConfigurationUtility\\";
                subpath = "*ConfigurationUtility.exe";
            }
            else
            {
                DriverConfigPath += "DriverConfigurationUtility\\";
                DriverConfigPath =DriverConfigPath + OEM + "\\";
                DriverConfigPath += "DriverConfig\\";
                subpath = "*ConfigMan.exe";
            }

            try
            {
                string[] fileEntries = Directory.GetFiles(DriverConfigPath, subpath);
                if (fileEntries.Length > 0)
                {
                    DriverConfigPath = fileEntries[0];
                }
                else
                {
                    DriverConfigPath = string.Empty;
                }
            }
            catch (Exception)
            {
              
               // A missing directory makes GetFiles throw, which is treated the same as finding no
               // executable.
               DriverConfigPath = string.Empty;
                
            }
            return DriverConfigPath;
        }

        /// <summary>
        /// Gets the path of the background image used by the popups.
        /// </summary>
        public ImageBrush BackgroundImage
        {
            get
            {
                // A new brush is built on every read; if the image cannot be loaded, the brush has
                // no image source.
                ImageBrush backgroundImageBrush = new ImageBrush();

                try
                {
                    var backgroundImage = new BitmapImage(new Uri(Directory.GetCurrentDirectory() +
                                                                    "\\res\\images\\lightgreybackground.png",
                                                                    UriKind.Absolute));
                    backgroundImageBrush.ImageSource = backgroundImage;
                }
                catch (Exception)
                {
                    // swallow the exception if the window background image is not found.
                }

                return backgroundImageBrush;
            }
        }

        public string ContainerTitle
        {
            get { return LocalizationModel.Current.GetLabel(addPrinterTitle_); }
        }

        public bool IsViewEnabled
        {
            get { return isViewEnabled_; }
            set
            {
                isViewEnabled_ = value;
                RaisePropertyChanged("IsViewEnabled");
            }
        }
        /// <summary>
        /// IDataErrorInfo per-field validation, where an empty string means valid. The share name
        /// is checked only while sharing is on, and any other property name is always valid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;

                switch (columnName)
                {
                    case "PrinterObjectName":
                        result = IsPrinterObjectNameValid();
                        break;

                    case "PrinterShareName":
                        if (IsShared)
                        {
                            result = IsPrinterShareNameValid();
                        }
                        break;

                    case "LdcFilePath":
                        result = IsDriverConfigFileValid();
                        break;
                }

                return result;
            } 
        }

        /// <summary>
        /// Runs only when the share name differs from the original. The rules are tried in order
        /// and the first failure's localized message is returned: longer than 220 characters, then
        /// containing \ / or a comma, then a duplicate in PackageSettingsModel. Example: "Lab,2"
        /// fails the character rule before any duplicate lookup.
        /// </summary>
        private string IsPrinterShareNameValid()
        {
            string result = "";
            if (PrinterShareName != prevPrintersharedName_)
            {
                if (PrinterShareName.Length > 220)
                {
                    result = LocalizationModel.Current.GetLabel("MSG_SHARE_NAME_LIMIT");
                }
                else if (PrinterShareName.Contains('\\') || PrinterShareName.Contains('/') || PrinterShareName.Contains(','))
                {
                    result = LocalizationModel.Current.GetLabel("MSG_INVALID_SHARE_NAME_CHARACTER");
                }
                else if (PackageSettingsModel.Current.IsDuplicateShareName(PrinterShareName.Trim()))
                {
                    result = LocalizationModel.Current.GetLabel("MSG_DUPLICATE_SHARE_NAME");
                }
            }
            return result;
        }

        /// <summary>
        /// An empty path is valid, so the file is optional. Otherwise the path must be at most 255
        /// characters and end in exactly .ldc or .xdc; the comparison is case-sensitive, so .LDC
        /// fails. The file must also exist. Every failure gives the same message.
        /// </summary>
        private string IsDriverConfigFileValid()
        {
            string result = "";
            if (LdcFilePath != null)
            {
                string Fileextension = Path.GetExtension(LdcFilePath);
                if (LdcFilePath.Length > 255)
                {
                    result = LocalizationModel.Current.GetLabel("MSG_LDCFILE_PATH_INVALID");
                }
                else if (((Fileextension != ".ldc") && (Fileextension !=".xdc")) && (LdcFilePath != ""))
                {
                    result = LocalizationModel.Current.GetLabel("MSG_LDCFILE_PATH_INVALID");
                }
                else if (!File.Exists(LdcFilePath) && LdcFilePath != "")
                {
                    result = LocalizationModel.Current.GetLabel("MSG_LDCFILE_PATH_INVALID");
                }
            }
            return result;
        }

        /// <summary>
        /// Same scheme as the share-name check, but against the original printer name. Here '/' is
        /// allowed; only '\' and ',' are rejected.
        /// </summary>
        private string IsPrinterObjectNameValid()
        {
            string result = "";
            if (PrinterObjectName != prevPrinterName_)
            {
                if (PrinterObjectName.Length > 220)
                {
                    result = LocalizationModel.Current.GetLabel("MSG_PRINTEROBJECT_NAME_LIMIT");
                }
                else if (PrinterObjectName.Contains('\\') || PrinterObjectName.Contains(','))
                {
                    result = LocalizationModel.Current.GetLabel("MSG_INVALID_PRINTER_NAME_CHARACTER");
                }
                else if (PackageSettingsModel.Current.IsDuplicatePrinter(PrinterObjectName.Trim()))
                {
                    result = LocalizationModel.Current.GetLabel("MSG_DUPLICATE_PRINTEROBJECT_NAME");
                }
            }
            return result;
        }

        /// <summary>
        /// The object-level error is always empty; all messages come from the indexer.
        /// </summary>
        public string Error
        {
            get { return ""; }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each command getter returns a new RelayCommand instance.
        /// </summary>
        public ICommand BrowseLdcFile
        {
            get
            {
                return new RelayCommand(
                    () => { BrowseForLdcFile(); }
                    ,
                    () => { return true; }
                   );
            }
        }

        /// <summary>
        /// On activation, passes the container's native window handle to
        /// NativeMethods.EnableSysmenu for the SC_CLOSE item.
        /// </summary>
        public ICommand PopupActivatedCommand
        {
            get
            {
                return new RelayCommand<EventArgs>((args) =>
                {
                    NativeMethods.EnableSysmenu(new WindowInteropHelper(container_).Handle,
                                                NativeMethods.SC_CLOSE,
                                                1);
                });
            }
        }

        /// <summary>
        /// Handles the window's closing event. Closing is cancelled while ReturnCode is still -1,
        /// so the title-bar close works only after OK, Cancel or Esc has set a result.
        /// </summary>
        public ICommand ClosePopupCommand
        {
            get
            {
                return new RelayCommand<CancelEventArgs>((args) =>
                {
                    args.Cancel = (ReturnCode == -1) ? true : false;
                });
            }
        }

        public ICommand SelectNewConfig
        {
            get
            {
                return new RelayCommand(
                    () => { LaunchDriverConfig(); }
                    ,
                    () => { return true; }
                   );
            }
        }

        /// <summary>
        /// Opens the help file at the ADD_PRINTER topic when a map id exists, otherwise at the
        /// table of contents; an ArgumentException from showing help is ignored.
        /// </summary>
        public ICommand HelpLaunch
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        try
                        {
                            var helpPath = HelpModel.Current.GetHelpPath();
                            var helpUrl = HelpModel.Current.GetMapIdValue("ADD_PRINTER");

                            if (helpUrl.Length != 0)
                            {
                                System.Windows.Forms.Help.ShowHelp(null, helpPath,
                                                                   System.Windows.Forms.HelpNavigator.TopicId,
                                                                   helpUrl);
                            }
                            else
                            {
                                System.Windows.Forms.Help.ShowHelp(null, helpPath,
                                                                   System.Windows.Forms.HelpNavigator.TableOfContents);
                            }
                        }
                        catch (ArgumentException)
                        {
                            //do nothing
                        }
                    });
            }
        }

        /// <summary>
        /// Enabled only while CheckOKEnable passes. On execute, it wraps the record's XML in a
        /// PRINTER_INFO element and stores it for OutParams. Any exception is swallowed and the
        /// popup stays open.
        /// </summary>
        public ICommand OK
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        try
                        {
                            string outParam = "<PRINTER_INFO>";
                            // An unshared printer is reported with an empty share name, whatever
                            // was typed.
                            if (!printerUserInfo_.IsShared)
                            {
                                printerUserInfo_.ShareName = "";
                            }

                            outParam += printerUserInfo_.ToXmlData();
                            outParam += "</PRINTER_INFO>";
                            printerDetails_ = outParam;
                            // The return code must be set before Close; otherwise
                            // ClosePopupCommand would cancel the close.
                            ReturnCode = 1;
                            container_.Close();
                        }
                        catch (Exception)
                        { }
                    }
                    ,
                    () => { return CheckOKEnable(); }
                   );
            }
        }

        public ICommand Cancel
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        ReturnCode = 0;
                        container_.Close();
                    }
                    ,
                    () => { return true; }
                   );
            }
        }

        /// <summary>
        /// Same as Cancel, but disabled while IsViewEnabled is false, so Esc cannot close the popup
        /// while the external tool is running.
        /// </summary>
        public ICommand CancelOnEsc
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        returnCode_ = 0;
                        container_.Close();
                    }
                    ,
                    () => { return IsViewEnabled; }
                   );
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Opens a file dialog in CommonApplicationData\DriverConfigurations\ when that folder
        /// exists, filtered to .xdc for V4 drivers and .ldc otherwise. On confirmation it stores
        /// the path, which reads the profile name, then resolves the MSI path for the record.
        /// </summary>
        private void BrowseForLdcFile()
        {
            string initialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            initialDirectory += "\\DriverConfigurations\\";

            OpenFileDialog fileDialog = new OpenFileDialog();
            if (selectedDriverId_.Contains("V4"))
            {
                fileDialog.Filter = "xdc Files (*.xdc)|*.xdc";
            }
            else
            {
                fileDialog.Filter = "ldc Files (*.ldc)|*.ldc";
            }
            fileDialog.InitialDirectory = Directory.Exists(initialDirectory) ? initialDirectory : string.Empty;
            fileDialog.Title = LocalizationModel.Current.GetLabel("LBL_SELECT_LDC_FILE");
            fileDialog.RestoreDirectory = true;

            bool? dialogResult = fileDialog.ShowDialog();
            if (dialogResult == true)
            {
                LdcFilePath = fileDialog.FileName;
                DriverConfigMsiFile = GetDriverConfigMsiPath(selectedDriverId_);
            }
        }

        /// <summary>
        /// OK is disabled when any check fails: the printer name is empty or invalid, sharing is on
        /// with an empty share name, the share name is invalid, or the configuration file path is
        /// invalid. All checks run.
        /// </summary>
        private bool CheckOKEnable()
        {
            bool retValue = true;
            if (PrinterObjectName.Length == 0 || this["PrinterObjectName"].Length != 0)
            {
                retValue = false;
            }
            if ((IsShared && (PrinterShareName != null && PrinterShareName.Length == 0)) ||
                this["PrinterShareName"].Length != 0)
            {
                retValue = false;
            }

            if (this["LdcFilePath"].Length != 0)
            {
                retValue = false;
            }

            return retValue;
        }

        /// <summary>
        /// Makes sure the configuration tool exists, extracting it from its MSI when it is not
        /// found. It then starts the tool on a fresh output path and disables the view until the
        /// tool exits. Errors are logged and leave the view enabled with no process tracked.
        /// </summary>
        private void LaunchDriverConfig()
        {


            using (var apiLogger = new ApiLogger())
            {
                try
                {
                    // Resolved first because the extraction step below uses it as the MSI source.
                    DriverConfigMsiFile = GetDriverConfigMsiPath(selectedDriverId_);
                    string DriverConfigPath = string.Empty;
                    DriverConfigPath = GetDriverConfigPath();

                    //Compensate if driver config is not installed.
                    if (DriverConfigPath == string.Empty)
                    {
                        string DriverInstallPath = "";
                        if (selectedDriverId_.Contains("V4"))
                        {
                            DriverInstallPath = Path.GetTempPath() + "\\PrinterDriverConfigurationUtility";
                        }
                        else
                        {
                            DriverInstallPath = Path.GetTempPath() + "\\DriverConfigurationUtility";
                        }
                        string  sourcepath = "\"" + DriverConfigMsiFile + "\"";
                        string destpath = "\"" + DriverInstallPath + "\"";
                        // msiexec /a performs an administrative install, which unpacks the package
                        // into TARGETDIR, and /qn runs it without UI. WaitForExit blocks the UI
                        // thread until extraction finishes, so the tool can be found afterwards.
                        string arguments = String.Format("/a {0} /qn TARGETDIR={1} REINSTALLMODE=amus", sourcepath, destpath);

                        using (Process process = Process.Start("msiexec", arguments))
                        {
                            process.WaitForExit();
                        }
                    }
                    Logger.Current.Info("Launch Driver Config");

                    // A new, unused file name is chosen on every launch, so an earlier output file
                    // is never overwritten.
                    ldcFilePath_ = GetLDCFilePath();
                    string oem = ConfigDataModel.Current.GetValue("OEM");
                    String printerName = ConfigDataModel.Current.GetValue("DEFAULT_PRINTER_NAME");

                    // Looked up again because extraction may have just created the executable. If
                    // the path is still empty, Start throws and the catch below logs the failure.
                    DriverConfigPath = GetDriverConfigPath();
                    string args = "";
                    // The V4 tool receives "save /xdc <path>"; the classic tool receives the OEM
                    // value, default printer name and output file as /m, /d and /f. Every value
                    // goes through QuoteArgument.
                    if (selectedDriverId_.Contains("V4"))
                    {
                        args = "save /xdc " + QuoteArgument(ldcFilePath_);
                    }
                    else
                    {
                        args = "/m " + QuoteArgument(oem) + " /d " + QuoteArgument(printerName) + " /f " + QuoteArgument(ldcFilePath_);
                    }
                    driverConfigProc_ = new Process();

                    driverConfigProc_.StartInfo.UseShellExecute = false;
                    driverConfigProc_.StartInfo.FileName = DriverConfigPath;
                    driverConfigProc_.StartInfo.Arguments = args;
                    // Required for the Exited event to be raised.
                    driverConfigProc_.EnableRaisingEvents = true;
                    driverConfigProc_.Exited += new EventHandler(driverConfigProc_Exited);
                    driverConfigProc_.Start();

                    // Disabling the view blocks edits and Esc while the tool runs;
                    // driverConfigProc_Exited re-enables it.
                    IsViewEnabled = false;
                }
                catch (Exception ex)
                {
                    Logger.Current.Error("Launch Driver config failed : " + ex.Message);
                    driverConfigProc_ = null;
                }
            }
        }

        /// <summary>
        /// Quotes one argument so the standard Windows command-line parser returns it unchanged.
        /// Backslashes stay literal except in a run right before a quote, where they are doubled
        /// and one more is added to escape the quote. Trailing backslashes are doubled because the
        /// closing quote follows them. Null becomes an empty quoted argument. Examples: C:\dir\
        /// becomes "C:\dir\\", and a"b becomes "a\"b".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            StringBuilder quoted = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value ?? string.Empty)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                quoted.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                quoted.Append(c);
            }
            quoted.Append('\\', backslashes * 2);
            quoted.Append('"');
            return quoted.ToString();
        }

        /// <summary>
        /// Runs when the tool exits, on a thread-pool thread. If the tool wrote the output file,
        /// the file is adopted through LdcFilePath; otherwise the path is cleared. The process is
        /// then disposed and the field cleared, so Dispose does not touch it again.
        /// </summary>
        void driverConfigProc_Exited(object sender, EventArgs e)
        {
            if (File.Exists(ldcFilePath_))
            {
                LdcFilePath = ldcFilePath_;
            }
            else
            {
                LdcFilePath = "";
            }
            ((Process)sender).Dispose();
            driverConfigProc_ = null;
            // The view flag and the OK requery are marshalled to the UI dispatcher because this
            // handler does not run on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                IsViewEnabled = true;
                ((RelayCommand)OK).RaiseCanExecuteChanged();

            }));
          
        }

        /// <summary>
        /// Creates CommonApplicationData\DriverConfigurations\ if needed and returns
        /// &lt;OEM&gt;&lt;ext&gt; in it, adding _1, _2, ... until the name is free. Example: if
        /// X.ldc and X_1.ldc both exist, X_2.ldc is returned.
        /// </summary>
        private string GetLDCFilePath()
        {
            string LDCFileName = "";
            string printerPath = "";
            LDCFileName = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            LDCFileName += "\\DriverConfigurations\\"; 
            
            if (!Directory.Exists(LDCFileName))
            {
                Directory.CreateDirectory(LDCFileName);
            }
            string OEM = ConfigDataModel.Current.GetValue("OEM");
            string fileExtension = ".ldc"; 
            if(selectedDriverId_.Contains("V4"))
            {
                fileExtension = ".xdc";
            }
            else
            {
                fileExtension = ".ldc";
            }
            printerPath = LDCFileName + OEM + fileExtension;
            
            int i = 0;
            while (File.Exists(printerPath))
            {
                i++;
            
                printerPath = LDCFileName + OEM + "_" + i + fileExtension;
            }

            return printerPath;
        }
        #endregion

        #region IPopupViewModel Members

        /// <summary>
        /// -1 until a button sets it; 1 after OK, 0 after Cancel or Esc.
        /// </summary>
        public int ReturnCode
        {
            get { return returnCode_; }
            set { returnCode_ = value; }
        }

        /// <summary>
        /// The PRINTER_INFO XML produced by OK; empty until then.
        /// </summary>
        public string OutParams
        {
            get { return printerDetails_; }
            set { printerDetails_ = value; }
        }

        public PopupType Type
        {
            get { return PopupType.ADD_PRINTER; }
        }
        public double Height
        {
            get { return PopupConstants.ADD_PRINTER_HEIGHT; }
        }

        public double Width
        {
            get { return PopupConstants.ADD_PRINTER_WIDTH; }
        }
        #endregion
        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposing the Process object releases its resources but does not end a running tool.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (driverConfigProc_ != null)
                {
                    driverConfigProc_.Dispose();
                }
            }
        }
        #endregion
    }
}
