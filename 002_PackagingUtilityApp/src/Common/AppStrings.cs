/*
 * Collects the shared string constants, enumerations and one delegate type used across the app,
 * with no logic of its own. The strings serve as resource keys, as file, registry and XPath
 * locations, and as tag names for package settings, printer and port data, and packaged
 * applications. Several path and command-line strings contain a {0} slot and must be formatted
 * before use. The enums give port kinds, log levels, popup kinds, address radio choices, view
 * model kinds and saved-setting tags.
 */
using System;
using System.Windows;

namespace PackagingUtility.App.Common
{
    public static class Constants
    {
        #region App Strings and constants

        // Application Wide Constants
        public const string LOCALIZE_RESOURCE_ID = "LocalizedData";
        public const string LOCALIZE_CONVERTER_ID = "locConverter";
        public const string LOCALIZE_RESOURCE_XPATH = "STRING_TABLE/STRINGS";
        /// <summary>
        /// The {0} slot must be filled, for example through string.Format, before use; the leading
        /// backslash lets the result be appended straight onto a directory path.
        /// </summary>
        public const string LOCALIZE_XML_PATH = @"\res\strings\{0}_strings.xml";
        /// <summary>
        /// The {0} slot fills the key segment under SOFTWARE; the key sits in the current user's
        /// hive, so each Windows user has separate values.
        /// </summary>
        public const string LOG_REG_PATH = @"HKEY_CURRENT_USER\SOFTWARE\{0}\PackagingUtility\Logger";
        /// <summary>
        /// Starts with ".", so it resolves against the process's current working directory, not the
        /// executable's folder; a changed working directory changes which file is found.
        /// </summary>
        public const string SCAB_CONFIG_PATH = @".\res\Config\ConfigData.xml";
        public const string USER_GUIDE_LINK = @"http://www.brivotix.example";
        /// <summary>
        /// Used as a mutex name; named mutexes match only on the exact string, so any code sharing
        /// this mutex must use this same value.
        /// </summary>
        public const string PACKAGE_BUILDER_MUTEX = @"{0307B7C3-87C8-47EF-A2CC-539558618114}-packageBuilder";
        /// <summary>
        /// Relative XPath, evaluated from whatever node the query starts at, unlike
        /// LDCFILE_RESOURCE_XPATH below, which starts at the document root.
        /// </summary>
        public const string SCAB_CONFIG_NAME = @"ConfigData/ScabConfiguration";        
        public const string HELP_CONFIG_NAME = @"ConfigData/HelpIdConfiguration";

        // Installation Maker Settings
        public const string SOURCE_DIR = @"InstallationPackage";
        public const string CORE_DIR = @"Applications";
        public const string PACKAGE_SAVE_PATH = "PackageSavePath";
        public const string PACKAGE_DEFAULT_NAME = "PkgInstaller.exe";
        public const string PACKAGE_ZIP_NAME = "InstallationPackage.zip";
        public const string PACKAGE_DEFAULT_DIR = "CustomPackage";
        public const string COMMAND_LINE = "{0} /ip=<IP Address> /p=<Port Name>\u200E";
        /// <summary>
        /// The leading slash makes this an absolute XPath, so it selects from the document root
        /// whatever node it runs against.
        /// </summary>
        public const string LDCFILE_RESOURCE_XPATH = "/ConfigurationProfiles/PrinterProfiles/PrinterProfile";

        #region App Tags

        // USB Configuration Settings        
        public const string TAG_USB_SUPPORTED = @"USB_SUPPORTED";
        public const string TAG_MANUFACTURERS = @"MANUFACTURERS";

        // Misc. App Variables
        public const string LANGUAGE = "Language";
        public const string FILE = "File";
       
        public const string HIDE_EULA_DURING_INSTALL = "HIDE_EULA";
        public const string SILENT_INSTALL = "SILENT_INSTALL";
        public const string APPS_ONLY = "APPS_ONLY";

        public const string HIDE_DISCOVERY_DURING_INSTALL = "HIDE_DISCOVERY";
        public const string MODIFY_SEARCH_TYPE = "MODIFY_SEARCH_TYPE";
        public const string SUBNET_NAME = "SUBNET_NAME";
        public const string ADDRESS_NAME = "ADDRESS_NAME";

        public const string PRINTER_OBJECT_NAME = "PRINTER_OBJECT_NAME";
        public const string DRIVER_DATA_STREAM = "DRIVER_DATA_STREAM";
        public const string OEMBYTE = "OEMBYTE";
        public const string SELECTED_MANUFACTURERS = "SELECTED_MANUFACTURERS";
        /// <summary>
        /// Same value as TAG_MANUFACTURERS, so a lookup by either constant hits the same key.
        /// </summary>
        public const string MANUFACTURERS = "MANUFACTURERS";

        public const string TRAVEL_PRINT_APP_SELECTED = "TRAVEL_PRINT_APP_SELECTED";

        // Discovery Configuration tag
        public const string DISCOVERY_PARAMS = "DISCOVERY_PARAMS";
        public const string UNICAST_ADDRESS = "UnicastAddress";
        public const string REMOTE_SUBNETS = "RemoteSubnets";

        // HWObj Tags
        public const string TAG_IP_ADDRESS = @"IPADDRESS";
        public const string TAG_MODEL_NAME = @"_1284STRID";
        public const string TAG_SERIES_NAME = @"SERIESSTRID";
        public const string TAG_HOST_NAME = @"IPNAME";
        public const string TAG_MAC_ADDRESS = @"MACUAA";
        public const string TAG_AIO_MODEL_NAME = @"aioModelName";
        public const string TAG_DEVICE = "DEVICE";
        public const string DRIVER_ID = "DRIVER_ID";
        public const string DRIVER_NAME = "DRIVER_NAME";

        // Silent Install Tags
        public const string PRINTER_NAME = "PRINTER_NAME";
        public const string PRINTER_SERIES_NAME = "PRINTER_SERIES_NAME";
        public const string PRINTER_MODEL_NAME = "PRINTER_MODEL_NAME";
        public const string PRINTER_DEFAULT_CHECK = "SET_DEFAULT";
        public const string PRINTER_SHARE_CHECK = "DEVICE_SHARED";
        public const string PRINTER_SHARE_NAME = "DEVICE_SHARE_NAME";
        public const string PRINTER_COMMENT = "DEVICE_SHARE_COMMENTS";
        public const string PRINTER_LOCATION = "DEVICE_SHARE_LOCATION";

        // Driver Configuration Tags
        public const string LDC_FILE_PATH = "DRIVERCONFIG_PATH";
        public const string DRIVER_CONFIG_EXE_PATH = "CONFIG_EXE_PATH";
        public const string LDC_PROFILE_NAME = "WILLOW_DESC";

        public const string DRIVER_CONFIG_SUPPORTED = "DRIVER_CONFIG_SUPPORTED";
        public const string ADD_OR_MODIFY_PRINTER = "ADD_OR_MODIFY_PRINTER";
        public const string DRIVER_PRODUCT_NAME = "DRIVER_PRODUCT_NAME";

        // CustomPackage.Exe Tags
        public const string TAG_PRINTER_INFO = @"PRINTER_INFO";
        public const string TAG_OTHER_INFO = @"OTHER_INFO";
        public const string TAG_POPUP_DATA = @"POPUP_DATA";
        public const string TAG_APPLICATION = @"APPLICATION";
        public const string TAG_APPLICATION_NAME = @"APPLICATION_NAME";
        public const string TAG_APPLICATION_SIZE = @"APPLICATION_SIZE";
        public const string TAG_APPLICATION_VERSION = @"APPLICATION_VERSION";
        public const string TAG_APPLICATION_DESCRIPTION = @"APPLICATION_DESCRIPTION";
        public const string TAG_PACKAGE_NAME = @"PACKAGE_NAME";
        public const string TAG_SUMMARY = @"SUMMARY";
        public const string TAG_SUMMARY_ITEM = @"SUMMARY_ITEM";
        public const string TAG_DESCRIPTION = @"DESCRIPTION";
        public const string TAG_CURRENT_DIR = @"CURRENT_DIR";
        public const string TAG_COMMAND_LINE_SYNTAX = @"COMMAND_LINE_SYNTAX";

        // Printer Port tags
        public const string PRINTER_IP_ADDRESS = "IPADDRESS";
        public const string PRINTER_HOST_NAME = "HOST_NAME";
        public const string PRINTER_PORT_TYPE = "PORT_TYPE";
        public const string PRINTER_PORT_NAME = "PORT_NAME";
        public const string PRINTER_ADD_PORT = "ADD_PORT";
        public const string PRINTER_OEM_NAME = "OEM";
        public const string PRINTER_OEM_DRIVER_NAME = "OEM_NAME";
        public const string PRINTER_PORT_DESCRIPTION = "PORT_DESC";
        public const string PRINTER_PORT_DISPLAY = "PORT_DISPLAY";
        /// <summary>
        /// These display strings parallel the PortTypes members, but the text differs from the
        /// member names, so Enum.Parse on them would fail and mapping needs explicit code.
        /// </summary>
        public const string STANDARD_TCP_IP = "Standard TCP/IP Port";
        public const string USB = "USB";
        public const string TRAVELPRINT = "Travel Print";
        public const string LOCAL = "Local Port";
        public const string UNC = "UNC Port";

        public const string GENERIC_OEM = @"Printer";
        public const string TRAVELPRINT_PORT_NAME = "Travel Print Port";
        #endregion

        // Extracted File Names and Directories from Zip file 
        public const string PACKAGE_USER_SETTINGS_FILE = "PackageUserSettings.xml";
        public const string DRIVER_CONFIG_DIR = "DriverConfigurationUtility";
        public const string DRIVER_CONFIG_V4_DIR = "PrinterDriverConfigurationUtility";
        // AppTypes to cross check in xml file
        public const string APPTYPE_DRIVERCONFIG = "DRIVERCONFIG";
        public const string APPTYPE_DRIVERCONFIG_V4 = @"V4DRIVERCONFIG";
        public const string APPTYPE_TRAVELPRINT = "TRAVELPRINT";

        #endregion
    }
    #region Enumerations
    public enum PortTypes
    {
        /// <summary>
        /// First member, so its value is 0 and it is the default of any unset PortTypes field.
        /// </summary>
        UNKNOWN,
        STANDARD_TCP_IP,
        USB,
        TRAVELPRINT,
        LOCAL,
        UNC
    }
    /// <summary>
    /// Internal, so it is visible only inside this assembly, unlike the public enums here.
    /// </summary>
    internal enum LogLevel
    {
        Info,
        Warn,
        Error,
        Fatal
    }
    /// <summary>
    /// Enum to represent the type of popup being displayed on screen
    /// </summary>
    public enum PopupType 
    {
        /// <summary>
        /// Values are explicit, so stored or compared numbers stay stable if members are reordered.
        /// </summary>
        NONE = 0,
        MODIFYSEARCH = 1,
        ADD_PRINTER = 2,
        SELECT_MANUFACTURER = 3,
        FOLDER_BROWSE = 4,
        DOTNET_WARNING = 5,
    }
    public enum RadioSelection
    {
        /// <summary>
        /// Value 0, so it is also the default of an unset RadioSelection.
        /// </summary>
        NO_SELECTION = 0,
        DEVICE_LOCAL_SUBNET = 1,
        DEVICE_ADDRESS = 2,
        DEVICE_SUBNET = 3,
    }
    public enum ViewModelType
    {
        NONE = 0,
        /// <summary>
        /// Members after NONE number implicitly from 1, so START is 1 and FINISH is 11; inserting a
        /// member shifts every later value.
        /// </summary>
        START,
        LICENSE,
        CONFIGURE,
        CORE_DISCOVERY,
        PRINTER_CONFIGURE,
        PACKAGE_SUMMARY,
        PROGRESS,
        ADVANCED_DISCOVERY,
        APPLICATIONS,
        OPTIONAL_DISCOVERY,
        FINISH
    }
    #endregion

    public enum SettingsSavedTags
    {
        /// <summary>
        /// Only HIDE_EULA is numbered; the rest follow, so IPADDRESS is 4 and PRINTER_NAME is 5.
        /// Member names equal several Constants strings, so ToString() on SILENT_INSTALL yields the
        /// same text as Constants.SILENT_INSTALL.
        /// </summary>
        HIDE_EULA = 0,
        HIDE_DISCOVERY,
        MANUFACTURERS,
        SILENT_INSTALL,
        IPADDRESS,
        PRINTER_NAME
    }
    /// <summary>
    /// Handlers get the window and an int command id and answer with a bool.
    /// </summary>
    public delegate bool Win32EventHandler(Window window, int cmdId);
    
}
