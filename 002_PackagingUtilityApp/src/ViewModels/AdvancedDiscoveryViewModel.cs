/*
 * Drives the printer-setup page of the packaging wizard. The user picks a port and a driver, and
 * AddPrinter, ModifyPrinter, DeletePrinter and DefaultToggle edit the printer list held by
 * PackageSettingsModel. SelectPort, SelectLocalPort and SelectDriver store the list selections,
 * and IsPortDataValid checks them before a printer can be added. AddPrinter and ModifyPrinter
 * build nested XML with XmlStringParser, show the ADD_PRINTER popup and act only when it returns
 * 1. The APPS_ONLY setting, through IsAddPrinterAvailable, decides whether Next needs printers or
 * only a valid port, and where MoveNext, MovePrevious and DiscoveryView lead.
 */
using PackagingUtility.App.Common;
using PackagingUtility.App.Converters;
using PackagingUtility.App.Models;
using PackagingUtility.App.Popups;
using PackagingUtility.App.Services;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PackagingUtility.App.ViewModels
{
    /// <summary>
    /// Advanced Discovery ViewModel Class
    /// </summary>
    public class AdvancedDiscoveryViewModel : ViewModelBase
    {
        /// <summary>
        /// Static, so every instance of this view model shares one lock, and PackageSettingsChanged
        /// runs from different instances never overlap.
        /// </summary>
        private static readonly object lockObj_ = new object();
        /// <summary>
        /// Backing field for SelectedDriver, which raises PropertyChanged on set, unlike the
        /// SelectedPort and SelectedLocalPort auto-properties.
        /// </summary>
        private MsiApplicationInfo selectedDriver_;

        public AdvancedDiscoveryViewModel()
            : base()
        {
            // Settings changes from any source reach PackageSettingsChanged, which reacts only to
            // APPS_ONLY and HIDE_DISCOVERY.
            PackageSettingsModel.Current.SettingsChanged += new PackageSettingsModel.SettingsChangeEventHandler(
                PackageSettingsChanged);
        }

        private void PackageSettingsChanged(object sender, SettingsEventsArgs e)
        {
            lock (lockObj_)
            {
                // Switching either mode invalidates what was entered. Each port from AdvancedPorts
                // loses its name and IP address, and all three selections go back to null, so
                // IsPortDataValid returns false and AddPrinter stays disabled until the user picks
                // again.
                if (e.SettingName.Equals("APPS_ONLY") || e.SettingName.Equals("HIDE_DISCOVERY"))
                {
                    foreach (PortInfo port in AdvancedPorts)
                    {
                        port.PortName = string.Empty;
                        port.PortIpAddress = string.Empty;
                    }

                    // SelectedPort and SelectedLocalPort raise no PropertyChanged, so bindings are
                    // not told of this reset; only the SelectedDriver assignment notifies.
                    SelectedPort = null;
                    SelectedLocalPort = null;
                    SelectedDriver = null;
                }
            }
        }

        /// <summary>
        /// list of PrinterInfo data to be shown in UI
        /// </summary>
        public ObservableCollection<PrinterInfo> PrinterData
        {
            get
            {
                return PackageSettingsModel.Current.GetPrinterList();
            }
        }

        public ObservableCollection<PortInfo> LocalPortData
        {
            get
            {
                return PortInfoModel.Current.GetLocalPorts();
            }
        }

        public List<MsiApplicationInfo> Drivers
        {
            get
            {
                return MsiApplicationModel.Current.Drivers;
            }
        }

        public List<PortInfo> AdvancedPorts
        {
            get
            {
                return PortInfoModel.Current.GetAvailablePorts();
            }
        }

        /// <summary>
        /// If True, "+" button to add printer must be available.
        /// Applicable when HIDE_DISCOVERY is true.
        /// </summary>
        public bool IsAddPrinterAvailable
        {
            get
            {
                // The as-cast turns a missing or non-bool setting into null, and null == false is
                // false, so the + button is offered only when APPS_ONLY is stored as the bool
                // false.
                if ((PackageSettingsModel.Current.GetValue("APPS_ONLY") as bool?) == false)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Selected Port Information
        /// </summary>
        public PortInfo SelectedPort { set; get; }

        /// <summary>
        /// Used in place of SelectedPort when SelectedPort is of type LOCAL; GetSelectedPort
        /// returns this object itself in that case.
        /// </summary>
        public PortInfo SelectedLocalPort { set; get; }

        /// <summary>
        /// Selected Driver Information
        /// </summary>
        public MsiApplicationInfo SelectedDriver
        {
            get
            {
                return selectedDriver_;
            }

            set
            {
                selectedDriver_ = value;
                // Notifies bindings so that a driver reset from SelectPort or
                // PackageSettingsChanged shows in the driver list.
                this.RaisePropertyChanged("SelectedDriver");
            }
        }

        /// <summary>
        /// Returns if current port data is valid or not
        /// </summary>
        private bool IsPortDataValid()
        {
            // Starts false, so any port type not matched below, and any exception, yields an
            // invalid result.
            bool isPortDataValid = false;
            try
            {
                // USB and travel-print ports need no further input. This if is separate from the
                // chain below, but none of the later branches match these types, so the true
                // stays.
                if (SelectedPort.PortType == PortTypes.USB ||
                    SelectedPort.PortType == PortTypes.TRAVELPRINT)
                {
                    isPortDataValid = true;
                }
                // A LOCAL port is valid only once a local port is also chosen. If
                // SelectedLocalPort is null, its PortType read throws; a null SelectedPort throws
                // at the first check. In both cases the catch leaves the result false.
                if (SelectedPort.PortType == PortTypes.LOCAL &&
                    SelectedLocalPort.PortType == PortTypes.LOCAL)
                {
                    isPortDataValid = true;
                }
                else if (SelectedPort.PortType == PortTypes.STANDARD_TCP_IP)
                {
                    // A TCP/IP port needs both a non-empty name and a non-empty IP address, and
                    // PortInfo's string indexer must return an empty string for each field. For
                    // example, name 'P1' and an address, with two empty indexer results, give
                    // true; a non-empty indexer result for either field gives false.
                    if (SelectedPort.PortName.Length > 0 &&
                        SelectedPort["PortName"].Length == 0 &&
                        SelectedPort.PortIpAddress.Length > 0 &&
                        SelectedPort["PortIpAddress"].Length == 0)
                    {
                        isPortDataValid = true;
                    }
                }
                else if (SelectedPort.PortType == PortTypes.UNC)
                {
                    // A UNC port only needs a non-empty name whose indexer result for PortName is
                    // empty.
                    if (SelectedPort.PortName.Length > 0 && SelectedPort["PortName"].Length == 0)
                    {
                        isPortDataValid = true;
                    }
                }
            }
            catch (Exception)
            {
                // Ignore, the optional app has not been selected
            }
            return isPortDataValid;
        }

        //<summary>
        //for Travel Print, always override the portname with
        //current OEM + " Travel Print Port"
        //</summary>
        private string GetTravelPrintPortName()
        {
            // Builds the name from the OEM configuration value. An OEM of 'Foo' gives 'Foo Travel
            // Print Port', while the value 'Printer' gives just 'Travel Print Port'.
            string portnameTravelPrint = "";
            string oem = ConfigDataModel.Current.GetValue("OEM");
            if (!oem.Equals("Printer"))
            {
                portnameTravelPrint = oem;
                portnameTravelPrint += " ";
            }

            portnameTravelPrint += "Travel Print Port";
            return portnameTravelPrint;
        }

        private bool EnableNext()
        {
            // When the + button is hidden, no printer list is built, so Next depends only on the
            // port choice; otherwise at least one printer must be in the list.
            if (!IsAddPrinterAvailable)
            {
                return IsPortDataValid();
            }
            else
            {
                return PackageSettingsModel.Current.HasPrinters;
            }
        }

        private PortInfo GetSelectedPort()
        {
            PortInfo selectedPort = null;

            // LOCAL ports hand back SelectedLocalPort itself. Other types go through Clone(), and
            // for travel print the name from GetTravelPrintPortName is written onto that returned
            // object rather than onto SelectedPort.
            if (SelectedPort.PortType == PortTypes.LOCAL)
            {
                selectedPort = SelectedLocalPort;
            }
            else
            {
                selectedPort = SelectedPort.Clone();
                if (SelectedPort.PortType == PortTypes.TRAVELPRINT)
                {
                    selectedPort.PortName = GetTravelPrintPortName();
                }
            }
            return selectedPort;
        }

        public ICommand MoveNext
        {
            get
            {
                // Each read of a command property builds a new RelayCommand. MoveNext's
                // can-execute delegate is EnableNext, evaluated on each CanExecute query.
                return new RelayCommand(
                    () =>
                    {
                        // With APPS_ONLY stored as false, the flow continues to application
                        // selection. Otherwise the chosen port is recorded for the non-printer
                        // driver and the wizard jumps to the summary. That else case is exactly
                        // where IsAddPrinterAvailable is false, so EnableNext has required valid
                        // port data and a non-null SelectedPort, which GetSelectedPort
                        // dereferences.
                        if ((PackageSettingsModel.Current.GetValue("APPS_ONLY") as bool?) == false)
                        {
                            GotoSpecificView(ViewModelType.APPLICATIONS);
                        }
                        else
                        {
                            PackageSettingsModel.Current.SetPortInfoForNonPrinterDriver(GetSelectedPort());
                            GotoSpecificView(ViewModelType.PACKAGE_SUMMARY);
                        }
                    },
                    () => { return EnableNext(); });
            }
        }

        public ICommand MovePrevious
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        // Mirrors MoveNext: with printers enabled the previous page is CONFIGURE,
                        // otherwise APPLICATIONS.
                        if (IsAddPrinterAvailable)
                        {
                            GotoSpecificView(ViewModelType.CONFIGURE);
                        }
                        else
                        {
                            GotoSpecificView(ViewModelType.APPLICATIONS);
                        }
                    },
                    () => { return true; });
            }
        }

        public ICommand DiscoveryView
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        // Returns to core discovery when printers are being added, and to optional
                        // discovery otherwise.
                        if (IsAddPrinterAvailable)
                        {
                            GotoSpecificView(ViewModelType.CORE_DISCOVERY);
                        }
                        else
                        {
                            GotoSpecificView(ViewModelType.OPTIONAL_DISCOVERY);
                        }
                    },
                    () => { return true; });
            }
        }

        public ICommand CancelApp
        {
            get
            {
                // Can run only while isUserCancel_ is true. ViewModelBase clears that flag before
                // shutting down after a failed navigation, so the shutdown is not met with the
                // cancel prompt.
                return new RelayCommand<CancelEventArgs>(
                    (args) =>
                    {
                        Cancel(args);
                    },
                    (args) => { return isUserCancel_; });
            }
        }

        public ICommand CloseApp
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        // Ends the application through ApplicationService without the confirmation
                        // that CancelApp shows.
                        ApplicationService.Current.End();
                    },
                    () => { return true; });
            }
        }

        public ICommand KeyDownCommand
        {
            get
            {
                return new RelayCommand<KeyEventArgs>(
                    (args) =>
                    {
                        // Only F1 is handled and other keys have no effect; it opens the same help
                        // id as HelpLaunch.
                        if (args.Key == Key.F1)
                        {
                            ShowHelp("ADVANCED_DISCOVERY");
                        }
                    },
                    (args) => { return true; });
            }
        }

        public ICommand HelpLaunch
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        ShowHelp("ADVANCED_DISCOVERY");
                    },
                    () =>
                    {
                        return true;
                    });
            }
        }

        public ICommand SelectDriver
        {
            get
            {
                return new RelayCommand<SelectionChangedEventArgs>(
                    (args) =>
                    {
                        try
                        {
                            // The first newly selected item becomes the driver; an item of another
                            // type becomes null through the as-cast.
                            SelectedDriver = args.AddedItems[0] as MsiApplicationInfo;
                        }
                        catch (IndexOutOfRangeException)
                        {
                            //Added catch block with empty statement body, since this is not expecting
                            //any exception to be caught.
                        }
                    });
            }
        }

        public ICommand SelectPort
        {
            get
            {
                return new RelayCommand<SelectionChangedEventArgs>(
                    (args) =>
                    {
                        try
                        {
                            // A new port choice also replaces SelectedDriver with whatever
                            // MsiApplicationModel.GetDriver returns for an empty id, and that
                            // setter notifies the driver list.
                            SelectedPort = args.AddedItems[0] as PortInfo;
                            SelectedDriver = MsiApplicationModel.Current.GetDriver("");
                        }
                        catch (IndexOutOfRangeException)
                        {
                            //Added catch block with empty statement body, since this is not expecting
                            //any exception to be caught.
                        }
                    });
            }
        }

        public ICommand SelectLocalPort
        {
            get
            {
                return new RelayCommand<SelectionChangedEventArgs>(
                   (args) =>
                   {
                       try
                       {
                           // Only stores the pick; IsPortDataValid and GetSelectedPort read it
                           // when SelectedPort is LOCAL.
                           SelectedLocalPort = args.AddedItems[0] as PortInfo;
                       }
                       catch (IndexOutOfRangeException)
                       {
                           //Added catch block with empty statement body, since this is not expecting
                           //any exception to be caught.
                       }
                   });
            }
        }

        public ICommand AddPrinter
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        // The can-execute check at the end requires a non-null SelectedDriver and
                        // valid port data, which this body dereferences.
                        string driverStreamDisplayName = SelectedDriver.DriverStreamDisplayName;
                        string printerName = string.Empty;
                        string driverName = string.Empty;
                        string oem = ConfigDataModel.Current.GetValue("OEM");
                        ManufacturerInfo selectedManufacturer;

                        // Printer name source: for OEM 'Printer' it is the selected manufacturer's
                        // PrintObjectName, left empty if none is selected. For any other OEM it is
                        // the OEM plus DEFAULT_PRINTER_NAME, so 'Foo' and 'Bar' give 'Foo Bar'.
                        if (oem != null && oem.Equals("Printer"))
                        {
                            selectedManufacturer = ConfigDataModel.GetSelectedManufacturer();
                            if (selectedManufacturer != null)
                            {
                                printerName = selectedManufacturer.PrintObjectName;
                            }
                        }
                        else
                        {
                            string printerType = ConfigDataModel.Current.GetValue(
                                "DEFAULT_PRINTER_NAME");
                            printerName = oem + " " + printerType;
                        }

                        // driverName is taken here, before the stream and version suffixes, so it
                        // stays 'Foo Bar' while printerName can grow. With display name 'PCL6',
                        // UPD '2' and WEBDRIVERVER '1.0', the printer name becomes 'Foo Bar PCL6
                        // (1.0)'.
                        driverName += printerName;
                        if (driverStreamDisplayName != null && driverStreamDisplayName.Length > 0)
                        {
                            printerName = printerName + " " + driverStreamDisplayName;
                        }

                        if (ConfigDataModel.Current.GetValue("UPD").Equals("2"))
                        {
                            printerName += " (";
                            printerName += ConfigDataModel.Current.GetValue("WEBDRIVERVER");
                            printerName += ")";
                        }
                        // The set calls nest. ADD_OR_MODIFY_PRINTER, PRINTER_NAME and
                        // DRIVER_PRODUCT_NAME go inside PRINTER_INFO, then OTHER_INFO is appended
                        // after it, and the whole string is put inside POPUP_DATA for the popup.
                        string xmlAddOrModify = XmlStringParser.set("Add", "ADD_OR_MODIFY_PRINTER");
                        xmlAddOrModify += XmlStringParser.set(printerName, "PRINTER_NAME");
                        xmlAddOrModify += XmlStringParser.set(driverName, "DRIVER_PRODUCT_NAME");
                        xmlAddOrModify = XmlStringParser.set(xmlAddOrModify, "PRINTER_INFO");

                        bool driverConfigurationSupported = false;

                        //In case of Mentor, we need to check whether DC Util is required
                        if (SelectedDriver.IsWillowSupported == true)
                        {
                            // Driver configuration is flagged only for drivers with
                            // IsWillowSupported, and even then not for a USB port whose driver id
                            // contains 'V4'. ModifyPrinter applies the same rule.
                            if (SelectedPort.PortType == PortTypes.USB
                                && SelectedDriver.DriverId.Contains("V4"))
                            {
                                driverConfigurationSupported = false;
                            }
                            else
                            {
                                driverConfigurationSupported = true;
                            }
                        }

                        string otherInfo = XmlStringParser.set(driverConfigurationSupported.ToString(), "DRIVER_CONFIG_SUPPORTED");
                        otherInfo += XmlStringParser.set(SelectedDriver.DriverId, "DRIVER_ID");
                        xmlAddOrModify += XmlStringParser.set(otherInfo, "OTHER_INFO");

                        xmlAddOrModify = XmlStringParser.set(xmlAddOrModify, "POPUP_DATA");
                        string xmlReturnValue = "";

                        PrinterInfo newPrinter = new PrinterInfo();
                        // A return value of 1 is the only case that creates a printer;
                        // xmlReturnValue then holds the entered data, which PrinterUserInfo
                        // parses.
                        int ret = Popup.Instance.Show(PopupType.ADD_PRINTER, xmlAddOrModify, ref xmlReturnValue);

                        if (ret == 1)
                        {
                            // The new printer is made the default. The loop below clears IsDefault
                            // only on printers already listed, and newPrinter is added afterwards,
                            // so the new one ends up as the only default.
                            newPrinter.IsDefault = true;
                            PrinterUserInfo user = new PrinterUserInfo(xmlReturnValue);
                            newPrinter.UserData = user;
                            newPrinter.Driver = SelectedDriver;
                            newPrinter.Port = GetSelectedPort();

                            // Wisker 22379: Default printer should be unique
                            foreach (PrinterInfo printstruct in PrinterData)
                            {
                                printstruct.IsDefault = false;
                            }

                            PackageSettingsModel.Current.AddPrinterToList(newPrinter);

                            // Marks the printer's driver as selected in MsiApplicationModel by its
                            // id.
                            MsiApplicationModel.Current.SelectDriver(
                                SelectedDriver.DriverId,
                                true);
                        }
                    },
                    () =>
                    {
                        // Add stays disabled until a driver is chosen and IsPortDataValid accepts
                        // the port.
                        return SelectedDriver != null && IsPortDataValid();
                    });
            }
        }

        /// <summary>
        /// Modify printer based on the curent printer selection.
        /// Changes will be taken effect only when OK is selected in popup
        /// </summary>
        public ICommand ModifyPrinter
        {
            get
            {
                return new RelayCommand<PrinterInfo>(
                (PrinterInfo currentPrinter) =>
                {
                    // Modify sends the printer's stored user data as XML instead of building a
                    // name. The driver-configuration flag is worked out from this printer's own
                    // driver and port.
                    string xmlAddOrModify = XmlStringParser.set("Modify", "ADD_OR_MODIFY_PRINTER");
                    xmlAddOrModify += currentPrinter.UserData.ToXmlData();
                    xmlAddOrModify = XmlStringParser.set(xmlAddOrModify, "PRINTER_INFO");
                    bool driverConfigurationSupported = false;

                    //In case of Mentor, we need to check whether DC Util is required
                    if (currentPrinter.Driver.IsWillowSupported == true)
                    {
                        if (currentPrinter.Port.PortType == PortTypes.USB
                            && currentPrinter.Driver.DriverId.Contains("V4"))
                        {
                            driverConfigurationSupported = false;
                        }
                        else
                        {
                            driverConfigurationSupported = true;
                        }
                    }

                    string otherInfo = XmlStringParser.set(driverConfigurationSupported.ToString(), "DRIVER_CONFIG_SUPPORTED");
                    otherInfo += XmlStringParser.set(currentPrinter.Driver.DriverId, "DRIVER_ID");
                    xmlAddOrModify += XmlStringParser.set(otherInfo, "OTHER_INFO");

                    xmlAddOrModify = XmlStringParser.set(xmlAddOrModify, "POPUP_DATA");
                    string xmlReturnValue = "";
                    int index = -1;

                    int ret = Popup.Instance.Show(PopupType.ADD_PRINTER, xmlAddOrModify, ref xmlReturnValue);

                    if (ret == 1)
                    {
                        PrinterUserInfo user = new PrinterUserInfo(xmlReturnValue);
                        // IndexOf locates the printer in the model's list. If it is no longer
                        // there (-1), the popup result is dropped; otherwise ModifyPrinterInList
                        // applies the new user data at that index.
                        index = PrinterData.IndexOf(currentPrinter);

                        if (index != -1)
                        {
                            PackageSettingsModel.Current.ModifyPrinterInList(index, user);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Delete Printer based on current selection.
        /// Changes will be taken effect only when OK is selected in popup
        /// </summary>
        public ICommand DeletePrinter
        {
            get
            {
                return new RelayCommand<PrinterInfo>(
                (PrinterInfo currentPrinter) =>
                {
                    // Removal happens only when the message box returns IDYES; any other answer
                    // leaves the list unchanged.
                    if (PopupMessageBoxReturnValue.IDYES == SytatiaMessageBox.Show("LBL_WINDOW_TITLE", "MSG_DELETE_WARNING", 36))
                    {
                        PackageSettingsModel.Current.RemovePrinterFromList(currentPrinter);
                    }
                });
            }
        }

        /// <summary>
        /// Update IsDefault property based on selection
        /// </summary>
        public ICommand DefaultToggle
        {
            get
            {
                return new RelayCommand<PrinterInfo>(
                (PrinterInfo currentPrinter) =>
                {
                    foreach (PrinterInfo printerinfo in PrinterData)
                    {
                        // The object casts force a reference comparison, so only the exact toggled
                        // instance is skipped, whatever equality PrinterInfo defines. The toggled
                        // printer keeps whatever IsDefault value its binding set.
                        if ((object)printerinfo != (object)currentPrinter)
                        {
                            printerinfo.IsDefault = false;
                        }
                    }
                });
            }
        }
    }
}
