/*
 * Runs the discovery step: it finds network devices, lets the user pick a device and a driver, and
 * maintains the package's printer list. StartDiscovery turns the stored search settings into a
 * DISCOVERY_PARAMS fragment, sets IsSearching and calls DeviceModel.Current.Discover; the
 * DiscoveryCompleted handler clears IsSearching, which enables the search and refresh commands
 * again. The grid selection commands fill SelectedDevice and SelectedDriver. Both must be set
 * before AddPrinter can run, which asks a popup for user data and adds a new default printer
 * through PackageSettingsModel.Current. MoveNext stores the selected device's address and series
 * name before advancing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using System.ComponentModel;
using PackagingUtility.App.Models;
using PackagingUtility.App.Common;
using PackagingUtility.App.Popups;
using System.Windows.Controls;
using PackagingUtility.App.Services;

namespace PackagingUtility.App.ViewModels
{
    public class DiscoveryViewModel : ViewModelBase
    {
        #region code

        #region "constructor"
        /// <summary>
        /// True from StartDiscovery until DiscoveryCompleted fires; while it is set,
        /// ModifySearchPopup and RefreshDeviceList are disabled.
        /// </summary>
        Boolean isSearching_ = false;

        public DiscoveryViewModel()
        {
            DeviceModel.Current.DiscoveryCompleted += new EventHandler(Current_DiscoveryCompleted);
        }

        void Current_DiscoveryCompleted(object sender, EventArgs e)
        {
            IsSearching = false;
        }
        #endregion

        #region "Printers"

        /// <summary>
        /// Fetched from PackageSettingsModel on every read; AddPrinter, ModifyPrinter and
        /// DefaultToggle all work on the items it returns.
        /// </summary>
        public ObservableCollection<PrinterInfo> PrinterData
        {
            get
            {
                return PackageSettingsModel.Current.GetPrinterList();
            }
        }

        #endregion

        #region "devices"

        public ObservableCollection<DeviceInfo> DeviceData
        {
            get
            {
                return DeviceModel.Current.GetDevices();
            }
        }

        #endregion

        #region "Drivers"

        public List<MsiApplicationInfo> Drivers
        {
            get
            {
                return MsiApplicationModel.Current.Drivers;
            }
        }

        #endregion

        #region "IsSearching"

        /// <summary>
        /// Besides the property change, the setter raises a CanExecute change for
        /// ModifySearchPopup, whose enablement depends on this flag.
        /// </summary>
        public Boolean IsSearching
        {
            get
            {
                return isSearching_;
            }
            set
            {
                isSearching_ = value;
                RaisePropertyChanged("IsSearching");
                ((RelayCommand)ModifySearchPopup).RaiseCanExecuteChanged();
            }
        }

        #endregion

        #region "Selected driver"

        /// <summary>
        /// Set by SelectDriver and read by AddPrinter and its CanExecute; unlike SelectedDevice, a
        /// new discovery does not clear it.
        /// </summary>
        public MsiApplicationInfo SelectedDriver
        {
            get;
            set;
        }

        #endregion

        #region "Selected device"

        /// <summary>
        /// Set by SelectDevice and cleared at the start of each discovery; read by MoveNext,
        /// AddPrinter and the naming helpers.
        /// </summary>
        public DeviceInfo SelectedDevice
        {
            get;
            set;
        }

        #endregion

        #region "commands"
        /// <summary>
        /// With no device selected, it advances without touching IPADDRESS or PRINTER_NAME, so any
        /// earlier values stay. It is enabled only while PackageSettingsModel reports HasPrinters.
        /// </summary>
        public ICommand MoveNext
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (SelectedDevice != null)
                    {
                        PackageSettingsModel.Current.SetValue("IPADDRESS", SelectedDevice.IpAddress);
                        // PRINTER_NAME takes the device's series name, not the composed name that
                        // AddPrinter proposes.
                        PackageSettingsModel.Current.SetValue("PRINTER_NAME", SelectedDevice.SeriesName);
                    }
                    Next();
                }, () =>
                {
                    return PackageSettingsModel.Current.HasPrinters;
                });
            }
        }

        public ICommand MovePrevious
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Previous();
                }, () =>
                {
                    return true;
                });
            }
        }

        public ICommand CancelApp
        {
            get
            {
                return new RelayCommand<CancelEventArgs>(
                (args) =>
                {
                    Cancel(args);
                }, (args) => isUserCancel_);
            }
        }

        public ICommand CloseApp
        {
            get
            {
                return new RelayCommand(() =>
                {
                    ApplicationService.Current.End();
                }, () =>
                {
                    return true;
                });
            }
        }

        /// <summary>
        /// Jumps straight to the advanced discovery view instead of the next step.
        /// </summary>
        public ICommand AdvancedDiscovery
        {
            get
            {
                return new RelayCommand(() =>
                {
                    GotoSpecificView(ViewModelType.ADVANCED_DISCOVERY);
                }, () =>
                {
                    return true;
                });
            }
        }

        /// <summary>
        /// F1 opens the DISCOVERY help topic. F5 starts a refreshed discovery without the
        /// !IsSearching check that guards RefreshDeviceList.
        /// </summary>
        public ICommand KeyDownCommand
        {
            get
            {
                return new RelayCommand<System.Windows.Input.KeyEventArgs>((args) =>
                {
                    if (args.Key == System.Windows.Input.Key.F1)
                    {
                        this.ShowHelp("DISCOVERY");
                    }
                    if (args.Key == System.Windows.Input.Key.F5)
                    {
                        StartDiscovery(true);
                    }
                }, (args) =>
                {
                    return true;
                });
            }
        }

        public ICommand HelpLaunch
        {
            get
            {
                return new RelayCommand(() =>
                {
                    this.ShowHelp("DISCOVERY");

                }, () =>
                {
                    return true;
                });
            }
        }

        #region "Drivers"

        /// <summary>
        /// Takes the first newly selected item. An item that is not an MsiApplicationInfo leaves
        /// SelectedDriver null, which AddPrinter's CanExecute treats as no driver.
        /// </summary>
        public ICommand SelectDriver
        {
            get
            {
                return new RelayCommand<SelectionChangedEventArgs>((args) =>
                {
                    try
                    {
                        SelectedDriver = args.AddedItems[0] as MsiApplicationInfo;
                    }
                    catch (IndexOutOfRangeException)
                    {
                        // Ignore..nothing selected in the datagrid
                    }
                });
            }
        }

        #endregion

        #region "Devices"

        /// <summary>
        /// Same pattern as SelectDriver; a non-DeviceInfo item leaves SelectedDevice null.
        /// </summary>
        public ICommand SelectDevice
        {
            get
            {
                return new RelayCommand<SelectionChangedEventArgs>((args) =>
                {
                    try
                    {
                        SelectedDevice = args.AddedItems[0] as DeviceInfo;
                    }
                    catch (IndexOutOfRangeException)
                    {
                        // Ignore..nothing selected in the datagrid
                    }
                });
            }
        }

        #endregion

        #region "Printers"

        /// <summary>
        /// Builds the payload for the add popup. PRINTER_INFO carries the Add mode, the composed
        /// print-object name and the driver product name. OTHER_INFO carries the driver's
        /// configuration-support flag and id. Both are wrapped in POPUP_DATA. Only an OK result
        /// creates a printer.
        /// </summary>
        public ICommand AddPrinter
        {
            get
            {
                return new RelayCommand(() =>
                {
                    string strPOName = string.Empty;
                    string strDriverProductName = string.Empty;
                    // The two helpers share a base name; only the first adds the driver display
                    // name and the optional version suffix.
                    strPOName = GetProjectSpecificPOName(); // determine PO name based upon OEM specific or Printer configurable
                    strDriverProductName = GetProjectSpecificDriverProductName(); // determine DriverProductName based upon OEM specific or Printer configurable
                    string popupData = "";

                    string tmpstring = string.Empty;
                    tmpstring = XmlStringParser.Set("Add", "ADD_OR_MODIFY_PRINTER");
                    tmpstring += XmlStringParser.Set(strPOName, "PRINTER_NAME");
                    tmpstring += XmlStringParser.Set(strDriverProductName, "DRIVER_PRODUCT_NAME");
                    popupData += XmlStringParser.Set(tmpstring, "PRINTER_INFO");

                    String otherInfo = XmlStringParser.Set(SelectedDriver.IsWillowSupported.ToString(), "DRIVER_CONFIG_SUPPORTED");
                    otherInfo += XmlStringParser.Set(SelectedDriver.DriverId, "DRIVER_ID");
                    popupData += XmlStringParser.Set(otherInfo, "OTHER_INFO");
                    popupData = XmlStringParser.Set(popupData, "POPUP_DATA");

                    String data = String.Empty;
                    PrinterInfo printerInfo = new PrinterInfo();
                    // The popup fills data through ref; PrinterUserInfo parses it only when the
                    // result is OK.
                    int ret = Popup.Instance.Show(PopupType.ADD_PRINTER, popupData, ref data);

                    PrinterUserInfo printerUserInfo;
                    PortInfo portInfo;

                    if (ret == (int)Popup.Result.OK)
                    {
                        // The new printer becomes the default: the loop below clears IsDefault on
                        // every entry already in PrinterData before the new one is added.
                        printerInfo.IsDefault = true;
                        printerUserInfo = new PrinterUserInfo(data);
                        printerInfo.UserData = printerUserInfo;
                        printerInfo.Driver = SelectedDriver;
                        printerInfo.Device = SelectedDevice;
                        // Printers added here use a standard TCP/IP port named after the selected
                        // device's host name.
                        portInfo = new PortInfo(PortTypes.STANDARD_TCP_IP);
                        portInfo.PortName = SelectedDevice.HostName;
                        printerInfo.Port = portInfo;
                        foreach (PrinterInfo p in PrinterData)
                        {
                            p.IsDefault = false;
                        }
                        PackageSettingsModel.Current.AddPrinterToList(printerInfo);
                        // Marks the driver selected in MsiApplicationModel by its id.
                        MsiApplicationModel.Current.SelectDriver(SelectedDriver.DriverId, true);
                    }
                }, () =>
                {
                    // Requires both a driver and a device, because the body dereferences both of
                    // them.
                    return (SelectedDriver != null && SelectedDevice != null);
                });
            }
        }

        /// <summary>
        /// Reuses the ADD_PRINTER popup in Modify mode, seeded with the printer's current user
        /// data. On OK only the user info at the printer's index is replaced; the driver and port
        /// stay as they are.
        /// </summary>
        public ICommand ModifyPrinter
        {
            get
            {
                return new RelayCommand<PrinterInfo>((currentPrinter) =>
                {
                    string tmpstring = string.Empty;
                    string popupData = string.Empty;
                    tmpstring = XmlStringParser.Set("Modify", "ADD_OR_MODIFY_PRINTER");
                    tmpstring += currentPrinter.UserData.ToXmlData();
                    popupData += XmlStringParser.Set(tmpstring, "PRINTER_INFO");

                    // Configuration is offered for drivers flagged IsWillowSupported, except on a
                    // USB port when the driver id contains V4. Example: a supported driver whose
                    // id contains V4 gives false on USB and true on a TCP/IP port.
                    bool RDSSupported = false;
                    if (currentPrinter.Driver.IsWillowSupported)
                    {
                        if ((currentPrinter.Port.PortType == PortTypes.USB) && (currentPrinter.Driver.DriverId.Contains("V4")))
                        {
                            RDSSupported = false;
                        }
                        else
                        {
                            RDSSupported = true;
                        }
                    }
                    String otherInfo = XmlStringParser.Set(RDSSupported.ToString(), "DRIVER_CONFIG_SUPPORTED");
                    otherInfo += XmlStringParser.Set(currentPrinter.Driver.DriverId, "DRIVER_ID");
                    popupData += XmlStringParser.Set(otherInfo, "OTHER_INFO");
                    popupData = XmlStringParser.Set(popupData, "POPUP_DATA");

                    String data = String.Empty;
                    int index = -1;
                    int ret = Popup.Instance.Show(PopupType.ADD_PRINTER, popupData, ref data);

                    if (ret == (int)Popup.Result.OK)
                    {
                        PrinterUserInfo tempUserInfo = new PrinterUserInfo(data);
                        // The position in PrinterData is what ModifyPrinterInList uses; if the
                        // printer is no longer in the list, the edit is dropped.
                        index = PrinterData.IndexOf(currentPrinter);
                        if (index != -1)
                        {
                            PackageSettingsModel.Current.ModifyPrinterInList(index, tempUserInfo);
                        }
                    }
                });
            }
        }

        public ICommand DeletePrinter
        {
            get
            {
                // Removes the printer only after a Yes answer; Show receives string keys for the
                // title and the message.
                return new RelayCommand<PrinterInfo>((currentPrinter) =>
                {
                    // Delete from the datagrid using the delegate
                    if (SytatiaMessageBox.Result.YES == SytatiaMessageBox.Show("LBL_WINDOW_TITLE", "MSG_DELETE_WARNING", SytatiaMessageBox.Button.YesNo))
                    {
                        PackageSettingsModel.Current.RemovePrinterFromList(currentPrinter);
                    }
                });
            }
        }

        /// <summary>
        /// Clears IsDefault on every other printer in PrinterData and leaves currentPrinter's own
        /// flag as it is.
        /// </summary>
        public ICommand DefaultToggle
        {
            get
            {
                return new RelayCommand<PrinterInfo>((currentPrinter) =>
                {
                    // Set the rest of PrinterData's IsDefault values to false
                    foreach (PrinterInfo p in PrinterData)
                    {
                        if (p != currentPrinter)
                        {
                            p.IsDefault = false;
                        }
                    }
                });
            }
        }

        #endregion

        #region "Search"

        /// <summary>
        /// Opens the search-settings popup and discovers again on OK; disabled while a search is
        /// running.
        /// </summary>
        public ICommand ModifySearchPopup
        {
            get
            {
                return new RelayCommand(() =>
                {
                    int ret = Popup.Instance.Show(PopupType.MODIFYSEARCH);
                    if (ret == (int)Popup.Result.OK)
                    {
                        StartDiscovery(true);
                    }
                }, () =>
                {
                    return !IsSearching;
                });
            }
        }

        public ICommand ViewLoaded
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // The initial discovery when the view loads passes refresh false to Discover;
                    // the other callers pass true.
                    StartDiscovery(false);
                });
            }
        }

        public ICommand RefreshDeviceList
        {
            get
            {
                return new RelayCommand(() =>
                {
                    StartDiscovery(true);
                }, () =>
                {
                    return !IsSearching;
                });
            }
        }
        #endregion

        #endregion

        #region "implementation"

        /// <summary>
        /// Clears the device selection, turns the stored MODIFY_SEARCH_TYPE into discovery
        /// parameters and starts discovery. An empty setting or a local-subnet choice sends empty
        /// DISCOVERY_PARAMS. A single address sends UnicastAddress. A subnet choice sends
        /// RemoteSubnets as address:subnet followed by a semicolon. Example: ADDRESS_NAME A and
        /// SUBNET_NAME S give "A:S;".
        /// </summary>
        private void StartDiscovery(Boolean refresh)
        {
            using (ApiLogger apilog = new ApiLogger())
            {
                // Cleared because the device list is about to change; this also disables
                // AddPrinter until a new device is picked.
                SelectedDevice = null;
                String piempInput = String.Empty;
                try
                {
                    object value = PackageSettingsModel.Current.GetValue("MODIFY_SEARCH_TYPE");
                    // An empty string means no search type has been chosen yet.
                    if (value.ToString() == String.Empty)
                    {
                        piempInput = XmlStringParser.Set(String.Empty, "DISCOVERY_PARAMS");
                    }
                    else
                    {
                        // Any other value has to be a RadioSelection; a value of another type
                        // fails this cast, and the catch falls back to the local subnet. A
                        // RadioSelection with no case below leaves piempInput as an empty string.
                        RadioSelection rs = (RadioSelection)value;
                        switch (rs)
                        {
                            case RadioSelection.DEVICE_LOCAL_SUBNET:
                                piempInput = XmlStringParser.Set(String.Empty, "DISCOVERY_PARAMS");
                                break;
                            case RadioSelection.DEVICE_ADDRESS:
                                {
                                    String address = (String)PackageSettingsModel.Current.GetValue("ADDRESS_NAME");
                                    piempInput += XmlStringParser.Set(address, "UnicastAddress");
                                    piempInput = XmlStringParser.Set(piempInput, "DISCOVERY_PARAMS");
                                }
                                break;
                            case RadioSelection.DEVICE_SUBNET:
                                {
                                    String address = (String)PackageSettingsModel.Current.GetValue("ADDRESS_NAME");
                                    String subnet = (String)PackageSettingsModel.Current.GetValue("SUBNET_NAME");
                                    piempInput += XmlStringParser.Set(String.Format("{0}:{1};", address, subnet), "RemoteSubnets");
                                    piempInput = XmlStringParser.Set(piempInput, "DISCOVERY_PARAMS");
                                }
                                break;
                        }
                    }
                }
                catch (InvalidCastException)
                {
                    Logger.Current.Error("Cast is not valid, defaulting to local subnet");
                    piempInput = XmlStringParser.Set(String.Empty, "DISCOVERY_PARAMS");
                }

                // Set before Discover so that a completion raised during that call clears the flag
                // instead of being overwritten by it afterwards.
                IsSearching = true;
                DeviceModel.Current.Discover(piempInput, refresh);
            } // end ApiLogger
        }

        /// <summary>
        /// Chooses a base name in priority order. For OEM "Printer" it takes the selected
        /// manufacturer's print-object name, or empty if there is none. If PO_NAME_FROM_DISCOVERY
        /// is "0", it joins the OEM and DEFAULT_PRINTER_NAME with a space. Otherwise it takes the
        /// device's series name, or the model name when the series is empty. It then appends the
        /// driver's stream display name and, when UPD is "2", WEBDRIVERVER in parentheses. Example:
        /// series X, display name Y, UPD "2" and version Z give "X Y (Z)".
        /// </summary>
        private String GetProjectSpecificPOName()
        {
            String strPOName = String.Empty;
            String strDriverProductName = String.Empty;
            String oem = ConfigDataModel.Current.GetValue("OEM");
            // The comparison is ordinal and case-sensitive, so only the exact value "Printer"
            // takes this branch.
            if (oem != null && oem.Equals("Printer"))
            {
                // if OEM is Printer (configurable) then select appropriate PO name based on user choice of printer proj name
                ManufacturerInfo oemInfo = ConfigDataModel.GetSelectedManufacturer();
                if (oemInfo != null)
                {
                    strPOName = oemInfo.PrintObjectName;
                }
            }
            else if (ConfigDataModel.Current.GetValue("PO_NAME_FROM_DISCOVERY").Equals("0"))
            {
                strPOName = oem;
                strPOName += ' ';
                strPOName += ConfigDataModel.Current.GetValue("DEFAULT_PRINTER_NAME");
            }
            else if (SelectedDevice.SeriesName != null && SelectedDevice.SeriesName != String.Empty)
            {
                strPOName = SelectedDevice.SeriesName; // determine PO name based on Device
            }
            else
            {
                strPOName = SelectedDevice.ModelName; // determine PO name based on Device
            }
            strDriverProductName = SelectedDriver.DriverStreamDisplayName; // determine DriverProductName based on selected driver display stream 
            if ((strDriverProductName != null) && (strDriverProductName.Length > 0))
            {
                // Appended only when non-empty, so a missing display name adds no trailing space.
                strPOName = strPOName + ' ' + strDriverProductName;  // combine PO name and DriverProductName
            }
            if (ConfigDataModel.Current.GetValue("UPD").Equals("2"))
            {
                strPOName += " (" + ConfigDataModel.Current.GetValue("WEBDRIVERVER") + ")";
            }
            return strPOName;
        }

        /// <summary>
        /// Makes the same base-name choice as GetProjectSpecificPOName but adds no display name or
        /// version. AddPrinter therefore sends the base name alone as DRIVER_PRODUCT_NAME, and that
        /// base name is also the start of PRINTER_NAME.
        /// </summary>
        private String GetProjectSpecificDriverProductName()
        {
            String strPOName = String.Empty;
            String oem = ConfigDataModel.Current.GetValue("OEM");
            if (oem != null && oem.Equals("Printer"))
            {
                // if OEM is Printer (configurable) then select appropriate PO name based on user choice of printer proj name
                ManufacturerInfo oemInfo = ConfigDataModel.GetSelectedManufacturer();
                if (oemInfo != null)
                {
                    strPOName = oemInfo.PrintObjectName;
                }
            }
            else if (ConfigDataModel.Current.GetValue("PO_NAME_FROM_DISCOVERY").Equals("0"))
            {
                strPOName = oem;
                strPOName += ' ';
                strPOName += ConfigDataModel.Current.GetValue("DEFAULT_PRINTER_NAME");
            }
            else if (SelectedDevice.SeriesName != null && SelectedDevice.SeriesName != String.Empty)
            {
                strPOName = SelectedDevice.SeriesName; // determine PO name based on Device
            }
            else
            {
                strPOName = SelectedDevice.ModelName; // determine PO name based on Device
            }
            return strPOName;
        }

        #endregion

        #endregion
    }
}
