namespace PackagingUtility.App.Models
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using System;
    using System.IO;
    using System.Xml.XPath;

    using PackagingUtility.App.Common;
    using System.Windows.Threading;
    using System.Threading;
    using System.Windows;

    using PackagingUtility.App.Converters;
    //
    // PackageSettingsModel - Model for storing user selections
    //
    public class PackageSettingsModel
    {
        #region Singleton creation
        //
        // Private constructor for singleton 
        //
        private PackageSettingsModel()
        {
            SettingsChanged += PackageSettingsModel_SettingsChanged;
        }

        static PackageSettingsModel instance_ = null;
        static readonly object lockObj_ = new object();
        /// <summary>
        /// Global instance to PackageSettingsModel
        /// </summary>
        public static PackageSettingsModel Current
        {
            get
            {
                lock (lockObj_)
                {
                    if (instance_ == null)
                    {
                        instance_ = new PackageSettingsModel();
                    }
                    //all objects should be created from this instance, ensure that no other object is created
                    return instance_;
                }
            }
        }
        #endregion

        #region SettingChangedEventHandler
        /// <summary>
        /// This is event handler to handle setting changed in package settings model
        /// </summary>
        /// <param name="sender"> who raised this setting</param>
        /// <param name="e"> arguments</param>
        private void PackageSettingsModel_SettingsChanged(object sender, SettingsEventsArgs e)
        {
            lock (lockObj_)
            {
                //if it is relevant to applications, reset selection
                if (e.SettingName.Equals("APPS_ONLY") ||
                    e.SettingName.Equals("HIDE_DISCOVERY"))
                {
                    ResetDriverSelections();
                }
            }
        }

        /// <summary>
        /// This is to handle reset settings changes
        /// </summary>
        private void ResetDriverSelections()
        {
            printerList_.Clear();
            SelectTravelPrint();
        }

        /// <summary>
        /// Broadcast setting changes
        /// </summary>
        public event SettingsChangeEventHandler SettingsChanged;
        public delegate void SettingsChangeEventHandler(object sender, SettingsEventsArgs e);
        #endregion

        #region Printer
        /// <summary>
        /// Does the printer list contain any printers
        /// </summary>
        public bool HasPrinters
        {
            get
            {
                return printerList_.Count > 0;
            }
        }

        /// <summary>
        /// Do we have an existing printer with the same printer object name
        /// </summary>
        /// <param name="printObjectName">name to check for</param>
        /// <returns>True if it is a duplicate</returns>
        public bool IsDuplicatePrinter(string printObjectName)
        {
            int printerCount = printerList_.Count(printer => printer.UserData.PrinterName != null && printer.UserData.PrinterName.Equals(printObjectName));

            return printerCount > 0;
        }

        /// <summary>
        /// Do we have an existing printer with the share name
        /// </summary>
        /// <param name="shareName">name to check for</param>
        /// <returns>True if it is a duplicate</returns>
        public bool IsDuplicateShareName(string shareName)
        {
            int printerCount = printerList_.Count(printer =>
                    printer.UserData.ShareName != null && printer.UserData.ShareName.Equals(shareName));

            return printerCount > 0;
        }

        #endregion

        #region Settings List

        Dictionary<string, object> settingsMap_ = new Dictionary<string, object>();
        private List<string> paramListForSave_ = Enum.GetNames(typeof(SettingsSavedTags)).ToList();

        //
        // SetValue - Stash away a setting for retrieval later
        //
        // 1st param is the key for the setting
        // 2nd param is the value for the setting
        public void SetValue(string param, object value)
        {
            using (ApiLogger method = new ApiLogger())
            {
                try
                {
                    settingsMap_[param] = value;
                    if (SettingsChanged != null)
                    {
                        Logger.Current.Info("Raising SettingsChanged event");
                        SettingsChanged(this, new SettingsEventsArgs(param, value));
                    }
                }
                catch (Exception e)
                {
                    Logger.Current.Error("An exception occurred during settins save, exception= {0}", e.Message);
                }
            }
        }

        //
        // GetValue - Retrieve an setting
        //
        // 1st param is the key for the setting
        public object GetValue(string param)
        {
            using (ApiLogger method = new ApiLogger())
            {
                object value = null;

                if (!settingsMap_.TryGetValue(param, out value))
                {
                    Logger.Current.Error("{0} param could not be found in settings", param);
                    value = "";
                }

                return value;
            }
        }

        #endregion
        #region Printer List
        private ObservableCollection<PrinterInfo> printerList_ = new ObservableCollection<PrinterInfo>();
        private ObservableCollection<PrinterInfo> nonPrinterDriverList_ = new ObservableCollection<PrinterInfo>();

        /// <summary>
        /// To get the list of Printers added.
        /// </summary>
        /// <returns>List of PrinterInfo objects with information about the printer.</returns>
        public ObservableCollection<PrinterInfo> GetPrinterList()
        {
            using (ApiLogger method = new ApiLogger())
            {
                return printerList_; 
            }
        }

        /// <summary>
        /// To get the list of Non-printer applications and drivers added.
        /// </summary>
        /// <returns>List of PrinterInfo objects with information about the non-printer application or drivers.</returns>
        public ObservableCollection<PrinterInfo> GetNonPrinterDriverList()
        {
            using (ApiLogger method = new ApiLogger())
            {
                return nonPrinterDriverList_;
            }
        }

        /// <summary>
        /// To add the printer to printer list.
        /// </summary>
        /// <param name="printer">printer information added</param>
        public void AddPrinterToList(PrinterInfo printer)
        {
            using (ApiLogger method = new ApiLogger())
            {
                printer.IsDeleting = false;
                printerList_.Insert(0, printer);
                SelectTravelPrint();
            }
        }

        /// <summary>
        /// To add a non-printer application or driver to the non-printer list.
        /// </summary>
        /// <param name="printer">application or driver info added to the list.</param>
        public void AddUpdateNonPrinterDriverToList(PrinterInfo printer)
        {
            using (ApiLogger method = new ApiLogger())
            {
                if (!IsDuplicateApps(printer))
                {
                    printer.IsDeleting = false;
                    nonPrinterDriverList_.Insert(0, printer);
                }
                else
                {
                    int numPorts = nonPrinterDriverList_.Count(listFromPrinter => listFromPrinter.Port != null && printer.Port.PortName != null && listFromPrinter.Port.PortName.Equals(printer.Port.PortName));
                    if (numPorts <= 0)
                    {
                        foreach (PrinterInfo listFromPrinter in nonPrinterDriverList_)
                        {
                            if (listFromPrinter.Driver.ProductName == printer.Driver.ProductName)
                            {
                                if (listFromPrinter.Device != null)
                                {
                                    listFromPrinter.Device = printer.Device;
                                }
                                listFromPrinter.Port = printer.Port;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the non-printer application or driver is already present in the list.
        /// </summary>
        /// <param name="printerinfo">contains applications or driver information to check if it is already added to the list..</param>
        /// <returns>True if it is already in the list, False otherwise.</returns>
        public bool IsDuplicateApps(PrinterInfo printerinfo)
        {
            int printerCount = nonPrinterDriverList_.Count(printer => printer.Driver != null && 
                                                                      printerinfo.Driver.ProductName != null && 
                                                                      printer.Driver.ProductName.Equals(printerinfo.Driver.ProductName));
            return printerCount > 0;
        }

        /// <summary>
        /// Updates the printer information in the printer list.
        /// </summary>
        /// <param name="printerIndex">position of the printer in the list, whose information needs to be updated.</param>
        /// <param name="printer">user data with printer, share and location names.</param>
        public void ModifyPrinterInList(int printerIndex, PrinterUserInfo printer)
        {
            using (ApiLogger method = new ApiLogger())
            {
                PrinterInfo currentPrinter = printerList_.ElementAt(printerIndex);
                currentPrinter.UserData = printer;
            }
        }

        /// <summary>
        /// Removes the application or driver from the list.
        /// </summary>
        /// <param name="currentApp">application or driver object to be removed.</param>
        /// <returns>True if successful, False otherwise.</returns>
        public bool RemoveNonPrinterFromList(MsiApplicationInfo currentApp)
        {
            using (ApiLogger method = new ApiLogger())
            {
                bool ret = false;
                PrinterInfo deletedApp = null;
                try
                {
                    foreach (PrinterInfo printerData in nonPrinterDriverList_)
                    {
                        if (printerData.Driver == currentApp)
                        {
                            deletedApp = printerData;
                            break;
                        }
                    }
                    if (deletedApp != null)
                    {
                        deletedApp.IsDeleting = true;
                        nonPrinterDriverList_.Remove(deletedApp);
                        ret = true;
                    }
                }
                catch (System.ArgumentOutOfRangeException)
                {
                    Logger.Current.Error("Invalid printer" + deletedApp.UserData.PrinterName);
                    ret = false;
                }
                return ret;
            }
        }

        /// <summary>
        /// Removes the printer from the list given its printerInfo object.
        /// </summary>
        /// <param name="currentPrinter">printer information to be removed from the list</param>
        /// <returns>True if successful, False otherwise.</returns>
        public bool RemovePrinterFromList(PrinterInfo currentPrinter)
        {
            using (ApiLogger method = new ApiLogger())
            {
                bool ret = true;
                try
                {
                    PrinterInfo itemToDelete = currentPrinter;
                    itemToDelete.IsDeleting = true;
                    StartDeleteWaitTimer(itemToDelete);
                }
                catch (System.ArgumentOutOfRangeException)
                {
                    Logger.Current.Error("Invalid printer" + currentPrinter.UserData.PrinterName);
                    ret = false;
                }               
                return ret;
            }
        }

        /// <summary>
        /// Removes the printer from the list given its index.
        /// </summary>
        /// <param name="index">index of the printer to be deleted.</param>
        /// <returns>True if successful, False otherwise.</returns>
        public bool RemovePrinterFromList(int index)
        {
            using (ApiLogger method = new ApiLogger())
            {
                bool ret = true;
                PrinterInfo itemToDelete = null;
                try
                {
                    itemToDelete = printerList_.ElementAt(index);
                    itemToDelete.IsDeleting = true;
                    StartDeleteWaitTimer(itemToDelete);
                }
                catch (System.ArgumentOutOfRangeException)
                {
                    Logger.Current.Error("Index is not valid. Index=" + index);
                    ret = false;
                }               
                return ret;
            }
        }

        /// <summary>
        /// Prepare a special printer info object for fax drivers. For fax drivers, the printer creation
        /// helper will not be run after installation, so we must help the printer package with this information.
        /// </summary>
        public void PreparePrinterInfoForNonPrinterDriver()
        {
            PrinterInfo item = null;

            using (ApiLogger method = new ApiLogger())
            {
                try
                {
                    foreach (PrinterInfo currentPrinter in Current.GetPrinterList())
                    {
                        if (currentPrinter.Port != null && currentPrinter.Port.PortType != PortTypes.USB)
                        {
                            item = currentPrinter;
                            break;
                        }
                        item = currentPrinter;
                    }

                    PrinterInfo printerInfo = new PrinterInfo();
                    IEnumerable<MsiApplicationInfo> msiApps = MsiApplicationModel.Current.GetSelectedApps();
                    var obj = new DistinctConverter();
                    msiApps = obj.Convert(msiApps, typeof(IEnumerable<MsiApplicationInfo>), null, null) as IEnumerable<MsiApplicationInfo>;

                    // only add the fax driver one time
                    foreach (MsiApplicationInfo driverInfo in msiApps)
                    {
                        if (driverInfo.IsFaxDriver)
                        {
                            object manufacturerObj = Current.GetValue("SELECTED_MANUFACTURERS");
                            string manufacturer = manufacturerObj as string;
                            string faxObject = ConfigDataModel.Current.GetOEMFaxObjectName(manufacturer);
                            PrinterInfo currentPrinter = null;
                            string printerInfoString = "";
                            printerInfoString += XmlStringParser.Set(faxObject, "PRINTER_NAME");
                            printerInfoString = XmlStringParser.Set(printerInfoString, "PRINTER_INFO");
                            PrinterUserInfo userInfo = new PrinterUserInfo(printerInfoString);

                            bool? appsOnly = Current.GetValue("APPS_ONLY") as bool?;
                            if (appsOnly.GetValueOrDefault() && appsOnly.HasValue)
                            {
                                currentPrinter = new PrinterInfo();
                                currentPrinter.Port = new PortInfo();
                            }
                            else
                            {
                                currentPrinter = new PrinterInfo(item);
                                if (item.Port != null && item.Port.PortType == PortTypes.USB)
                                {
                                    // change the port type to local
                                    PortInfo localPortInfo = new PortInfo(PortTypes.LOCAL);
                                    localPortInfo.PortName = "LPT1:";
                                    currentPrinter.Port = localPortInfo;
                                }
                            }

                            currentPrinter.UserData = userInfo;
                            currentPrinter.Driver = driverInfo;
                            currentPrinter.IsDefault = false;
                            
                            Current.AddUpdateNonPrinterDriverToList(currentPrinter);
                            break;
                        }
                    }
                }
                catch (Exception exception)
                {
                    Logger.Current.Error("Exception : {0}", exception.Message);
                }
            }
        }

        /// <summary>
        /// Starts the 300 ms wait of the delete animation. The callback holds the timer, so it is not
        /// collected before it fires.
        /// </summary>
        private void StartDeleteWaitTimer(PrinterInfo itemToDelete)
        {
            Timer deleteWaitTimer = null;
            deleteWaitTimer = new Timer(state => { deleteWaitTimer.Dispose(); OnAnimationTimerExpired(state); }, itemToDelete, 300, Timeout.Infinite);
        }

        /// <summary>
        /// This method is a callback from Animation timer
        /// </summary>
        /// <param name="itemToDelete">Item to be deleted</param>
        private void OnAnimationTimerExpired(object itemToDelete)
        {
            try
            {
                Dispatcher taskDispatcher = Application.Current.Dispatcher;
                taskDispatcher.BeginInvoke(new Action(() => { ExecuteDeletePrinterOperation(itemToDelete); }), null);
            }

            catch (Exception) //Dispatcher might not be available
            {
                printerList_.Remove(itemToDelete as PrinterInfo);
            }
        }

        /// <summary>
        /// This method is to Execute Delete printer operation
        /// </summary>
        /// <param name="itemToDelete">Item to be deleted</param>
        private void ExecuteDeletePrinterOperation(object itemToDelete)
        {
            PrinterInfo printer = itemToDelete as PrinterInfo;
            int deletedIndex = printerList_.IndexOf(printer);
            bool lastDefaultDeleted = printer.IsDefault;
            string deletedDriverId = printer.Driver.DriverId;            

            printerList_.Remove(itemToDelete as PrinterInfo);

            if (lastDefaultDeleted)
            {
                SelectNextDefault(deletedIndex);
            }

            // if there are no more printer that are using a particular driver,
            // deselect the driver. Note that this logic changes when there is
            // a concept of multiple printer queues sharing same driver and port.
            bool bDeselectDriver = true;
            foreach (PrinterInfo printerData in printerList_)
            {
                if (printerData.Driver.DriverId == deletedDriverId)
                {
                    bDeselectDriver = false;
                    break;
                }
            }

            // if no printers are using the deleted driver, unselect it
            if (bDeselectDriver)
            {
                MsiApplicationModel.Current.SelectDriver(deletedDriverId, false);
            }

            SelectTravelPrint();
        }

        /// <summary>
        /// Select the next printer as default when the current default printer is deleted
        /// </summary>
        /// <param name="deletedIndex">Index of deleted element</param>
        private void SelectNextDefault(int deletedIndex)
        {
            try
            {
                //if the deleted index is not 0, then select the previous printer in the list
                PrinterInfo printerInfo = printerList_.ElementAt(deletedIndex - 1);
                printerInfo.IsDefault = true;
            }
            catch (System.ArgumentOutOfRangeException)
            {
                try
                {
                    // if there are no printers left after the first place (no printers before or after
                    // the element to be removed), select the next element after the first place
                    PrinterInfo printerInfo = printerList_.ElementAt(deletedIndex);
                    printerInfo.IsDefault = true;
                }
                catch (System.ArgumentOutOfRangeException)
                {
                    try
                    {
                        //this is the last element, so select the first element
                        PrinterInfo printerInfo = printerList_.ElementAt(deletedIndex);
                        printerInfo.IsDefault = true;
                    }
                    catch (System.ArgumentOutOfRangeException)
                    {
                        //empty list, do nothing
                    }
                }
            }
        }
        /// <summary>
        /// This routine is to select travel print based on travel port in the printer list
        /// </summary>
        private void SelectTravelPrint()
        {
            if( IsTravelPortSelected())
            {  
                MsiApplicationModel.Current.MakeApplicationHiddenByType("TRAVELPRINT", true);
                MsiApplicationModel.Current.SelectApplicationByType("TRAVELPRINT", true);
            }
            else
            {
                MsiApplicationModel.Current.MakeApplicationHiddenByType("TRAVELPRINT", false);
                bool? isTravelAppselected = Current.GetValue("TRAVEL_PRINT_APP_SELECTED") as bool?;
                if (isTravelAppselected.GetValueOrDefault() && isTravelAppselected.HasValue)
                {
                    MsiApplicationModel.Current.SelectApplicationByType("TRAVELPRINT", true);
                }
                else
                {  
                    MsiApplicationModel.Current.SelectApplicationByType("TRAVELPRINT", false); //deselect Travel Print
                }
            } 
        }

        /// <summary>
        /// Save the settings and printers selected to a file to be restored later.
        /// </summary>
        /// <param name="filename">filename to save the settings and printers.</param>
        /// <returns>True if successful, False otherwise.</returns>
        public bool SaveSettingsToFile(string filename)
        {
            using (ApiLogger method = new ApiLogger())
            {
                bool ret = true;
                try
                {
                    StreamWriter streamWriter = new StreamWriter(new FileStream(filename, FileMode.Create, FileAccess.Write));

                    //write the settings to the file
                    using (StreamWriter file = streamWriter)
                    {
                        foreach (string param in paramListForSave_)
                        {
                            try
                            {
                                object value = settingsMap_[param];
                                if (value != null)
                                {
                                    string serializedXmlString = XmlStringParser.Set(value.ToString(), param);
                                    try
                                    {
                                        file.WriteLine(serializedXmlString);
                                    }
                                    catch (IOException e)
                                    {
                                        Logger.Current.Error(e.Message);
                                    }
                                }
                            }
                            catch (KeyNotFoundException e)
                            {
                                Logger.Current.Error(e.Message);
                            }
                        }

                        // write the printer list to the file
                        foreach (PrinterInfo info in printerList_.Reverse())
                        {
                            string deviceString = XmlStringParser.Set(info.ToXmlData(true), "DEVICE");
                            try
                            {
                                file.WriteLine(deviceString);
                            }
                            catch (IOException e)
                            {
                                Logger.Current.Error(e.Message);
                            }
                        }

                        foreach (PrinterInfo info in nonPrinterDriverList_.Reverse())
                        {
                            string deviceString = XmlStringParser.Set(info.ToXmlData(true), "DEVICE");
                            try
                            {
                                file.WriteLine(deviceString);
                            }
                            catch (IOException e)
                            {
                                Logger.Current.Error(e.Message);
                            }
                        }
                    }
                }
                catch (System.Exception exception)
                {
                    Logger.Current.Error("Exception : {0}", exception.Message);
                    ret = false;
                }
                return ret;
            }
        }

        /// <summary>
        /// Check the printer list to see whether the travel port is selected.
        /// </summary>
        /// <returns>True if travel port is in the list, False otherwise.</returns>
        public bool IsTravelPortSelected()
        {
            bool isTravelPortSelected = false;
            foreach (PrinterInfo item in printerList_)
            {
                if (item.Port != null && item.Port.PortType == PortTypes.TRAVELPRINT)
                {
                    isTravelPortSelected = true;
                    break;
                }
            }
            return isTravelPortSelected;
        }

        /// <summary>
        /// Sets the port information for non-printer apps and drivers.
        /// </summary>
        /// <param name="port">contains port information - port type, port number etc.</param>
        public void SetPortInfoForNonPrinterDriver(PortInfo port)
        {
            foreach (PrinterInfo currentPrinter in nonPrinterDriverList_)
            {
                currentPrinter.Port = port;
            }
        }

        /// <summary>
        /// Sets the Device information for the non-printer apps and drivers.
        /// </summary>
        /// <param name="device">contains Device information for the non-printer apps and drivers.</param>
        public void SetDeviceForNonPrinterDriver(DeviceInfo device)
        {
            foreach (PrinterInfo currentPrinter in nonPrinterDriverList_)
            {
                currentPrinter.Device = device;
            }
        }
        #endregion
    }
}
