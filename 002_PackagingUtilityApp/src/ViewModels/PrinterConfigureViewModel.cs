/*
 * Drives the printer setup page: it reads the driver list and the printer list from shared models
 * and exposes commands that change that printer list. Add and Modify build a nested tagged string
 * with XmlStringParser.set and pass it to the ADD_PRINTER popup. An OK result's returned string is
 * parsed into a PrinterUserInfo and written back through PackageSettingsModel. SelectedDriver is
 * the one piece of state held here: the driver-selection command sets it, and AddPrinter both
 * reads it and is turned on or off by it. Each command getter builds a new RelayCommand every time
 * it is read.
 */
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
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PackagingUtility.App.ViewModels
{
    /// <summary>
    /// Provides a central point for managing printer configuration process.
    /// </summary>
    public class PrinterConfigureViewModel : ViewModelBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public PrinterConfigureViewModel()
        {
            // Starts with whatever driver the model returns for this argument. If that is null,
            // AddPrinter stays disabled until the user picks a driver.
            SelectedDriver = MsiApplicationModel.Current.GetDriver("");
        }

        #region Data Properties

        /// <summary>
        /// Store selected driver and port.
        /// </summary>
        public MsiApplicationInfo SelectedDriver { get; set; }

        /// <summary>
        /// Store list of drivers selected by user
        /// </summary>
        public List<MsiApplicationInfo> Drivers
        {
            // This getter reads straight from the shared model each time, so this class keeps no
            // copy of the list.
            get { return MsiApplicationModel.Current.Drivers; }
        }

        /// <summary>
        /// Store list of printers selected driver and port.
        /// </summary>
        public ObservableCollection<PrinterInfo> PrinterData
        {
            // ModifyPrinter, DefaultToggle and AddPrinter all work on this model-owned collection.
            // Changes made through the model therefore show up here.
            get { return PackageSettingsModel.Current.GetPrinterList(); }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Driver selected event
        /// </summary>
        public ICommand SelectDriver
        {
            get
            {
                return new RelayCommand<SelectionChangedEventArgs>(delegate(SelectionChangedEventArgs args)
                {
                    // If the added item is not an MsiApplicationInfo, the as cast sets
                    // SelectedDriver to null, which disables AddPrinter.
                    try
                    {
                        // Gets the added driver.
                        SelectedDriver = args.AddedItems[0] as MsiApplicationInfo;
                    }
                    catch (IndexOutOfRangeException) { }
                });
            }
        }

        /// <summary>
        /// Delete command
        /// </summary>
        public ICommand DeletePrinter
        {
            get
            {
                return new RelayCommand<PrinterInfo>(delegate(PrinterInfo currentPrinter)
                {
                    // The button and icon flags are OR-ed into one int for the message box. The
                    // printer is removed only when the answer is Yes.
                    if (SytatiaMessageBox.Show("LBL_WINDOW_TITLE",
                        "MSG_DELETE_WARNING",
                        (int)System.Windows.MessageBoxButton.YesNo | (int)System.Windows.MessageBoxImage.Question)
                        == (int)MessageBoxResult.Yes)
                    {
                        PackageSettingsModel.Current.RemovePrinterFromList(currentPrinter);
                    }
                });
            }
        }

        /// <summary>
        /// Edit command
        /// </summary>
        public ICommand ModifyPrinter
        {
            get
            {
                return new RelayCommand<PrinterInfo>(delegate(PrinterInfo currentPrinter)
                {
                    // Generate Popup data.
                    PrinterUserInfo printerInfo = null;
                    // The mode tag and the printer's current user data are joined and then wrapped
                    // as PRINTER_INFO. The driver facts are wrapped as OTHER_INFO, and the
                    // combined string is wrapped once more as POPUP_DATA.
                    string popupInData = XmlStringParser.set("Modify", "ADD_OR_MODIFY_PRINTER");
                    popupInData += currentPrinter.UserData.ToXmlData();
                    popupInData = XmlStringParser.set(popupInData, "PRINTER_INFO");

                    string otherInfo = XmlStringParser.set(currentPrinter.Driver.IsWillowSupported.ToString(), "DRIVER_CONFIG_SUPPORTED");
                    otherInfo += XmlStringParser.set(currentPrinter.Driver.DriverId, "DRIVER_ID");
                    popupInData += XmlStringParser.set(otherInfo, "OTHER_INFO");

                    popupInData = XmlStringParser.set(popupInData, "POPUP_DATA");
                    string returnValue = "";
                    // -1 is the "not found" value, matching what IndexOf returns when the printer
                    // is missing.
                    int index = -1;

                    // Get User selected printer name
                    if (Popup.Instance.Show(PopupType.ADD_PRINTER, popupInData, ref returnValue) == (int)MessageBoxResult.OK)
                    {
                        // The popup's returned string is the only source of the edited values. If
                        // the user does not press OK, nothing is changed.
                        printerInfo = new PrinterUserInfo(returnValue);

                        // The position is looked up from the live list after the popup closes. If
                        // the printer is no longer there, the edit is dropped rather than applied
                        // to the wrong entry.
                        index = PrinterData.IndexOf(currentPrinter);
                        if (index != -1)
                        {
                            PackageSettingsModel.Current.ModifyPrinterInList(index, printerInfo);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Default toggle command
        /// </summary>
        public ICommand DefaultToggle
        {
            get
            {
                return new RelayCommand<PrinterInfo>(delegate(PrinterInfo currentPrinter)
                {
                    // This clears the flag on every printer except the one passed in, and leaves
                    // that printer's own IsDefault as it is. For example, with printers A, B and
                    // C, toggling B clears A and C and leaves B unchanged.
                    foreach (PrinterInfo printer in PrinterData)
                    {
                        if (printer != currentPrinter)
                        {
                            printer.IsDefault = false;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Process Add button
        /// </summary>
        public ICommand AddPrinter
        {
            get
            {
                return new RelayCommand(delegate()
                {
                    // This reads SelectedDriver without a null check. The can-execute delegate
                    // below disables the command while it is null.
                    string printerName = SelectedDriver.DriverStreamDisplayName;
                    string prefix = string.Empty;

                    // The default name prefix depends on the OEM setting. "Printer" uses the
                    // selected manufacturer's PrintObjectName, or an empty string if no
                    // manufacturer is selected. Any other value joins the OEM value with
                    // DEFAULT_PRINTER_NAME.
                    string deviceType = ConfigDataModel.Current.GetValue("OEM");
                    if (deviceType != null && deviceType.Equals("Printer"))
                    {
                        ManufacturerInfo selectedManufacturer = ConfigDataModel.GetSelectedManufacturer();
                        if (selectedManufacturer != null)
                        {
                            prefix = selectedManufacturer.PrintObjectName;
                        }
                    }
                    else
                    {
                        string defaultDeviceType = ConfigDataModel.Current.GetValue("DEFAULT_PRINTER_NAME");
                        // A null OEM value joins as an empty string, so the prefix then begins
                        // with a space.
                        prefix = deviceType + " " + defaultDeviceType;
                    }

                    if (printerName != null && printerName.Length > 0)
                    {
                        // Worked example: OEM "ABC", DEFAULT_PRINTER_NAME "Device" and display
                        // name "X100" give "ABC Device X100". An empty or null display name leaves
                        // the prefix as it was.
                        prefix = prefix + " " + printerName;
                    }

                    // When UPD is "2", the WEBDRIVERVER value is added in brackets. Continuing the
                    // example with a version of 5.1 gives "ABC Device X100 (5.1)".
                    if (ConfigDataModel.Current.GetValue("UPD").Equals("2"))
                    {
                        prefix += " (";
                        prefix += ConfigDataModel.Current.GetValue("WEBDRIVERVER");
                        prefix += ")";
                    }

                    // Generate Popup data.
                    string popupInData = XmlStringParser.set("Add", "ADD_OR_MODIFY_PRINTER");
                    // In Add mode, only the suggested name is sent as printer info. In Modify
                    // mode, the full user data is sent instead.
                    popupInData += XmlStringParser.set(prefix, "PRINTER_NAME");
                    popupInData = XmlStringParser.set(popupInData, "PRINTER_INFO");

                    // The driver facts are taken from the driver selected on the page, not from an
                    // existing printer.
                    string otherInfo = XmlStringParser.set(SelectedDriver.IsWillowSupported.ToString(), "DRIVER_CONFIG_SUPPORTED");
                    otherInfo += XmlStringParser.set(SelectedDriver.DriverId, "DRIVER_ID");
                    popupInData += XmlStringParser.set(otherInfo, "OTHER_INFO");

                    popupInData = XmlStringParser.set(popupInData, "POPUP_DATA");
                    string returnValue = "";

                    // Add to printer list
                    PrinterInfo printer = new PrinterInfo();

                    // Get User selected printer name
                    if (Popup.Instance.Show(PopupType.ADD_PRINTER, popupInData, ref returnValue) ==(int)MessageBoxResult.OK)
                    {
                        // Make default if first printer.
                        printer.IsDefault = true;

                        // Set printer name.
                        PrinterUserInfo printerInfo = new PrinterUserInfo(returnValue);
                        // The new printer's name and settings come only from what the popup
                        // returns.
                        printer.UserData = printerInfo;

                        // Other printers are not added as Default by default.
                        foreach (PrinterInfo p in PrinterData)
                        {
                            // This clears the flag on every existing printer. Because the new
                            // printer was set as default above, it ends up the only default,
                            // however many printers already exist.
                            p.IsDefault = false;
                        }

                        // Set Driver based on printer selection in popup.
                        printer.Driver = SelectedDriver;
                        // The new printer starts with a fresh PortInfo, and its driver is the
                        // driver currently selected on the page.
                        printer.Port = new PortInfo();
                        // The printer is added to the list before the driver is marked selected in
                        // the MSI model, so the MSI file list is updated only once a printer
                        // really exists.
                        PackageSettingsModel.Current.AddPrinterToList(printer);

                        // New printer is added. Update the list of MSI files.
                        MsiApplicationModel.Current.SelectDriver(SelectedDriver.DriverId, true);
                    }

                }, delegate()
                {
                    // If there is no Driver and port selected, disable AddPrinter button
                    if (SelectedDriver == null)
                    {
                        // No selected driver means there is nothing to build a printer from, so
                        // the Add button is disabled.
                        return false;
                    }
                    return true;
                });
            }
        }

        /// <summary>
        /// Cancel application
        /// </summary>
        public ICommand CancelApp
        {
            get
            {
                return new RelayCommand<System.ComponentModel.CancelEventArgs>(delegate(System.ComponentModel.CancelEventArgs args)
                {
                    // Call Cancel method in base class to perform cancellation
                    // Base class methods contain logic for decision making whether user have already performed some actions
                    Cancel(args);
                },
                delegate(System.ComponentModel.CancelEventArgs args)
                {
                    // Whether cancelling is allowed comes from the base class's isUserCancel_
                    // flag. The base Cancel method decides the outcome using the passed
                    // CancelEventArgs.
                    return this.isUserCancel_;
                });
            }
        }

        /// <summary>
        /// Close application
        /// </summary>
        public ICommand CloseApp
        {
            get
            {
                return new RelayCommand(delegate()
                {
                    // This ends the application directly, with no confirmation, unlike CancelApp.
                    ApplicationService.Current.End();
                },
                delegate()
                {
                    return true;
                }
                );
            }
        }

        /// <summary>
        /// Moves to Next page
        /// </summary>
        public ICommand MoveNext
        {
            get
            {
                return new RelayCommand(delegate()
                {
                    Next();
                }, 
                delegate()
                {
                    // The user cannot move forward until the settings model reports at least one
                    // printer.
                    return PackageSettingsModel.Current.HasPrinters;
                });
            }
        }

        /// <summary>
        /// Moves to Previous page
        /// </summary>
        public ICommand MovePrevious
        {
            get
            {
                return new RelayCommand(delegate()
                {
                    // Going back needs no check, so its can-execute always returns true.
                    Previous();
                }, 
                delegate()
                {
                    return true;
                });
            }
        }

        /// <summary>
        /// Key Down command for F1 key
        /// </summary>
        public ICommand KeyDownCommand
        {
            get
            {
                return new RelayCommand<KeyEventArgs>(delegate(KeyEventArgs args)
                {
                    // Only F1 is handled. Every other key passes through with no effect.
                    if (args.Key == Key.F1)
                    {
                        ShowHelp("PRINTER_CONFIGURE");
                    }
                },
                delegate(KeyEventArgs args)
                {
                    return true;
                }
                );
            }
        }

        /// <summary>
        /// Invokes help launching process
        /// </summary>
        public ICommand HelpLaunch
        {
            get
            {
                return new RelayCommand(delegate()
                {
                    // This uses the same help topic key as the F1 handler, so the button and the
                    // key open the same page.
                    ShowHelp("PRINTER_CONFIGURE");
                },
                delegate()
                {
                    return true;
                }
                );
            }
        }
        #endregion
    }
}
