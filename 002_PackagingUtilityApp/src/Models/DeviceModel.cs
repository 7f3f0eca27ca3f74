/*
 * Discovers printers on a background worker and keeps the results in two live collections: every
 * device, and the subset that can scan. Discover builds a parameter string from settings and the
 * chosen OEM byte, clears both lists and starts the worker. The worker calls the discovery module,
 * and the completion handler parses the returned XML, attaches colour types by IP address and
 * raises DiscoveryCompleted. One shared instance holds the lists, so callers bound to them see
 * them emptied and refilled in place. A discovery cannot start while another run is still busy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml;
using PackagingUtility.App.Common;
using PackagingUtility.App.Models;
using PackagingUtility.FrameworkProxy;

namespace PackagingUtility.App.Models
{
    /// <summary>
    /// Device Model
    /// </summary>
    public class DeviceModel : IDisposable
    {
        /// <summary>
        /// One worker is reused for every discovery. Its completion handler runs on the thread that
        /// started it when that thread has a synchronization context, such as the UI thread.
        /// </summary>
        private BackgroundWorker discoveryWorker_;

        /// <summary>
        /// Discovery Completed event
        /// </summary>
        public event EventHandler DiscoveryCompleted; 

        /// <summary>
        /// Device List
        /// </summary>
        private ObservableCollection<DeviceInfo> deviceList_ = new ObservableCollection<DeviceInfo>();

        /// <summary>
        /// MFP Device list
        /// </summary>
        private ObservableCollection<DeviceInfo> mfpDeviceList_ = new ObservableCollection<DeviceInfo>();

        /// <summary>
        /// Selected OEM byte
        /// </summary>
        private string selectedOEMByte_ = "";

        /// <summary>
        /// Private, so the shared instance from Current is the only one; the handlers are wired
        /// once here and reused by every run.
        /// </summary>
        private DeviceModel()
        {
            discoveryWorker_ = new BackgroundWorker();
            // Needed for CancelAsync, which throws when the worker does not support cancellation.
            discoveryWorker_.WorkerSupportsCancellation = true;
            discoveryWorker_.DoWork += new DoWorkEventHandler(discoveryWorker__DoWork);
            discoveryWorker_.RunWorkerCompleted += new RunWorkerCompletedEventHandler(discoveryWorker__RunWorkerCompleted);
        }
        /// <summary>
        /// Gets the single instance of DeviceModel
        /// </summary>
        public static DeviceModel Current
        {
            get
            {
                // Every access takes the lock, so two threads cannot create two instances.
                lock (lockObj_)
                {
                    if (instance_ == null)
                    {
                        instance_ = new DeviceModel();
                    }
                    return instance_;
                }
            }
        }

        /// <summary>
        /// Get all the discovered devices
        /// </summary>
        /// <returns>Obsrvable collection of devices</returns>
        public ObservableCollection<DeviceInfo> GetDevices()
        {
            // Returns the live collection, not a copy; each discovery clears and refills it.
            return deviceList_;
        }

        /// <summary>
        /// Get all the discovered devices with the specified filter
        /// </summary>
        /// <param name="filter">filter contraints.Supported contraints are MFP,IP address</param>
        /// <returns>Obsrvable collection of devices</returns>
        public ObservableCollection<DeviceInfo> GetDevices(string filter)
        {
            // Only an MFP value of "true", in any letter case, selects the scanner list; any other
            // value, including other filter constraints, gives the full list.
            string isMfp = XmlStringParser.get(filter, "MFP");
            if (isMfp.Equals("true", StringComparison.InvariantCultureIgnoreCase))
            {
                return mfpDeviceList_;
            }
            return GetDevices();
        }

        /// <summary>
        /// Starts device discovery in background
        /// </summary>
        /// <param name="discoveryParam">Discovery parmeter</param>
        /// <returns>true if success</returns>
        public bool Discover(string discoveryParam)
        {
            return Discover(discoveryParam,true);
        }

        /// <summary>
        /// Starts device discovery in background
        /// </summary>
        /// <param name="discoveryParam">Discovery parmeter</param>
        /// <param name="refresh">Force discovery if true</param>
        /// <returns>true if success</returns>
        public bool Discover(string discoveryParam,bool refresh)
        {
            using (new ApiLogger())
            {
                // Cache path: when devices are already listed and no refresh is requested,
                // listeners are notified synchronously on the calling thread and no worker runs.
                if (deviceList_.Count > 0 && !refresh)
                {
                    Logger.Current.Info("Returning from cache as refresh is not required");
                    if (DiscoveryCompleted != null)
                    {
                        DiscoveryCompleted(this, null);
                    }
                    return true;
                }
                bool bestatus = true;
                // Both lists are emptied before the worker starts, so they stay empty if starting
                // fails.
                deviceList_.Clear();
                mfpDeviceList_.Clear();
                try
                {
                    // Each extra setting is appended under its own name: the colour-type request,
                    // the UPD setting, the series names of the selected manufacturers and the OEM
                    // byte.
                    discoveryParam += XmlStringParser.set("true", "COLORTYPE_REQUIRED");
                    discoveryParam += XmlStringParser.set(ConfigDataModel.Current.GetValue("UPD"), "UPD");

                    string seriesList = PackageSettingsModel.Current.GetValue("SELECTED_MANUFACTURERS") as string;
                    discoveryParam += XmlStringParser.set(ConfigDataModel.Current.GetSeriesNames(seriesList), "MODEL_NAME");

                    discoveryParam += XmlStringParser.set(selectedOEMByte_, "OEMBYTE");
                    
                    Logger.Current.Info("Discovery parameter {0}", discoveryParam);
                    // RunWorkerAsync throws InvalidOperationException while a previous run is
                    // still busy; that is caught below and reported as false.
                    discoveryWorker_.RunWorkerAsync(discoveryParam);
                }
                catch (InvalidOperationException ex)
                {
                    bestatus = false;
                    Logger.Current.Error(ex.Message);
                }
                return bestatus;
            }
        }

        /// <summary>
        /// OEM byte
        /// </summary>
        /// <param name="oemByte">OEM byte</param>
        public void SetOemByte(string oemByte)
        {
            // Takes effect on the next Discover call, which appends it under OEMBYTE.
            selectedOEMByte_ = oemByte;
        }

        /// <summary>
        /// Run worker completed event handler
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">Event argument</param>
        void discoveryWorker__RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            using (new ApiLogger())
            {
                if (e.Error != null)
                {
                    Logger.Current.Error("An error occured in do work : {0}", e.Error);
                }
                else if (e.Cancelled)
                {
                    // Do nothing
                    return;
                }
                deviceList_.Clear();
                mfpDeviceList_.Clear();
                string discoveredData = e.Result as string;

                // An empty or non-string result leaves both lists empty; DiscoveryCompleted is
                // still raised so listeners learn that discovery ended.
                if (discoveredData == null || discoveredData=="")
                {
                    Logger.Current.Error("No device data found !!!");
                    if (DiscoveryCompleted != null)
                    {
                        DiscoveryCompleted(this, null);
                    }
                    return;
                }

                Logger.Current.Info("Discovered data : {0}", discoveredData);
             
                // Parsing finishes before the event is raised, so handlers see the complete lists.
                ParseDevicedata(discoveredData);
                if (DiscoveryCompleted != null)
                {
                    DiscoveryCompleted(this, null);
                }
            }
        }


        /// <summary>
        /// Parse the Xml data of all discovered printers
        /// </summary>
        /// <param name="deviceDataAll">Device data returned from discovery</param>
        private void ParseDevicedata(string deviceDataAll)
        {
            try
            {
                var devicesXml = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched while loading.
                devicesXml.XmlResolver = null;
                devicesXml.LoadXml(deviceDataAll);

                var rootNode = devicesXml.DocumentElement;
                if (rootNode != null)
                {
                    // Colour types are read first so that each device can look up its own while
                    // the loop runs.
                    Dictionary<string, string> colorTypeInfo = ParseColorTypeInfo(rootNode);
                    // Walks the element children in document order.
                    foreach (XmlElement devictInfoNode in rootNode.SelectNodes("*"))
                    {
                        if (devictInfoNode.Name.Equals("COLORTYPE"))
                        {
                            continue;
                        }
                        var device = new DeviceInfo(devictInfoNode.OuterXml);
                        try
                        {
                            // A device whose IP address has no colour entry is logged and kept,
                            // with its colour type unset.
                            device.ColorType = colorTypeInfo[device.IpAddress];
                        }
                        catch (KeyNotFoundException)
                        {
                            Logger.Current.Error("Color type for {0} is not available", device.IpAddress);
                        }
                        deviceList_.Add(device);
                        // Scanner-capable devices go into both lists, so the MFP list is always a
                        // subset of the full list.
                        if (device.IsScanner)
                        {
                            mfpDeviceList_.Add(device);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure partway through is only logged; devices added before it stay in the
                // lists.
                Logger.Current.Error("Error in device data parsing : {0}", ex.Message);
            }
        }

        /// <summary>
        /// Parse the color type field
        /// </summary>
        /// <param name="rootNode">The root element containing the device data</param>
        /// <returns>Dictionary container containing the color type for an IP address</returns>
        private Dictionary<string, string> ParseColorTypeInfo(XmlElement rootNode)
        {
            var colorTypeMap = new Dictionary<string, string>();
            var colorTypeNode = rootNode.SelectSingleNode("COLORTYPE") as XmlElement;
            if (colorTypeNode != null)
            {
                string colorTypeData = colorTypeNode.InnerText;
                string[] colorTypeDataArray = colorTypeData.Split(';');
                foreach (var colorTypeDataEntry in colorTypeDataArray)
                {
                    var colorTypeInfo = colorTypeDataEntry.Split(':');
                    // Entries that do not split into exactly two parts are skipped, such as an
                    // empty piece after a trailing semicolon or a key that holds a colon.
                    if (colorTypeInfo.Length == 2)
                    {
                        try
                        {
                            // A repeated IP address throws here and is ignored, so its first
                            // colour type is kept.
                            colorTypeMap.Add(colorTypeInfo[0], colorTypeInfo[1]);
                        }
                        catch (Exception)
                        {
                            //Dup key
                        }
                    }
                }
            }
            // Empty when the root has no COLORTYPE child.
            return colorTypeMap;
        }

        /// <summary>
        /// Backgrown worker event handler
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">Event Argument</param>
        void discoveryWorker__DoWork(object sender, DoWorkEventArgs e)
        {
            using (new ApiLogger())
            {
                try
                {
                    Logger.Current.Info("Starting disovery");
                    // Runs on a pool thread; the module's reply becomes the worker result that is
                    // handed to the completion handler.
                    e.Result = IJWProxy.Instance().Invoke("DiscoveryModule.DiscoverDevices", e.Argument as string);
                }
                catch (Exception exCatcher)
                {
                    // Failures are swallowed here, so the result stays null and the completion
                    // handler reports that no device data was found.
                    Logger.Current.Error(exCatcher.Message);
                }
                if (discoveryWorker_.CancellationPending)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Cancels ongoing discovery
        /// </summary>
        /// <returns>true if success</returns>
        public bool CancelDiscovery()
        {
            using (new ApiLogger())
            {
                bool bestatus = true;
                try
                {
                    // Only requests cancellation; the call returns at once without waiting for the
                    // worker.
                    discoveryWorker_.CancelAsync();
                }
                catch (InvalidOperationException)
                {
                    bestatus = false;
                }
                return bestatus;
            }
        }

        /// <summary>
        /// Dispose the resources
        /// </summary>
        public void Dispose()
        {
            // Releases the worker; the shared instance returned by Current is not reset.
            Dispose(true);
        }

        /// <summary>
        /// Dispose the resources
        /// </summary>
        /// <param name="disposing">
        /// It is a boolean value informing the call is initiated by Dispose
        /// or Distructor.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                discoveryWorker_.Dispose();
            }
        }

        private static DeviceModel instance_ = null;
        private static readonly object lockObj_ = new object();
    }
}
