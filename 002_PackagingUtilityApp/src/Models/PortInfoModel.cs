/*
 * Keeps one lazily created shared instance that caches the local ports reported by the framework
 * proxy and builds the list of port types offered to the user. GetLocalPorts runs discovery only
 * while its cached collection is empty, and discovery parses each child element of the returned
 * XML into a LOCAL PortInfo. GetAvailablePorts rebuilds its shared list on each call from package
 * settings, config data and installed applications. Errors in discovery or parsing are logged and
 * swallowed, leaving the cached collection as it was.
 */
using PackagingUtility.App.Common;
using PackagingUtility.FrameworkProxy;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;

namespace PackagingUtility.App.Models
{
    /// <summary>
    /// This class manages all port information
    /// This class will be refreshed only once at the start of the application.
    /// Helps to load device details list
    /// </summary>
    public class PortInfoModel
    {
        private static PortInfoModel instance_ = null;
        private static readonly Object lockObj_ = new Object();

        /// <summary>
        /// Filled by discovery and returned directly, so every caller holds this same collection.
        /// </summary>
        private ObservableCollection<PortInfo> localPortList_ = new ObservableCollection<PortInfo>();
        private List<PortInfo> availablePorts_ = new List<PortInfo>();
        // Hiding class constructor
        private PortInfoModel() { }

        // Single instance creation 
        public static PortInfoModel Current
        {
            get
            {
                lock (lockObj_)
                {
                    if (instance_ == null)
                    {
                        instance_ = new PortInfoModel();
                    }
                    return instance_;
                }
            }
        }

        /// <summary>
        /// Discovery runs only while the collection is empty, so a discovery that found nothing or
        /// failed is tried again on the next call.
        /// </summary>
        public ObservableCollection<PortInfo> GetLocalPorts()
        {
            if (localPortList_.Count == 0)
            {
                DiscoverLocalPort();
            }
            return localPortList_;
        }

        private bool DiscoverLocalPort()
        {
            bool flag = true;
            using (ApiLogger al = new ApiLogger())
            {
                try
                {
                    Logger.Current.Info("Disovery local port");
                    // The reply is treated as XML whose root element holds one child element per
                    // device.
                    string portDataAll = IJWProxy.Instance().Invoke("DiscoveryModule.DiscoverLocalPorts", "");

                    ParseDevicedata(portDataAll);
                }
                catch (Exception e)
                {
                    Logger.Current.Error(e.Message);
                }
            }
            return flag;
        }

        private void ParseDevicedata(string portDataAll)
        {
            try
            {
                XmlDocument doc = new XmlDocument();

                doc.LoadXml(portDataAll);

                // Device List Node
                XmlElement devicelst = doc.DocumentElement;

                if (devicelst != null)
                {
                    // Device node
                    foreach (XmlElement device in devicelst.SelectNodes("*"))
                    {
                        // Each child's full markup is handed to PortInfo unparsed and tagged
                        // LOCAL; an exception from loading the XML or from a PortInfo constructor
                        // is logged, and ports added before it stay in the list.
                        PortInfo port = new PortInfo(device.OuterXml,PortTypes.LOCAL);
                        localPortList_.Add(port);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Current.Error("Error in device data parsing : {0}", e.Message);
            }
        }

        public List<PortInfo> GetAvailablePorts()
        {
            // The same list instance is cleared and refilled on every call, so a list returned
            // earlier changes too. A missing or non-bool APPS_ONLY counts as on, giving only LOCAL
            // and STANDARD_TCP_IP; with it off, USB_SUPPORTED "1" and no TRAVELPRINT, the result
            // is USB, UNC, LOCAL, STANDARD_TCP_IP.
            availablePorts_.Clear();
            // Only offer the other port types when APPS_ONLY is explicitly off
            if (!(PackageSettingsModel.Current.GetValue("APPS_ONLY") as Nullable<bool> ?? true))
            {
                // USB
                if (ConfigDataModel.Current.GetValue("USB_SUPPORTED").Equals("1"))
                {
                    availablePorts_.Add(new PortInfo(PortTypes.USB));
                }

                // Travelprint
                if (MsiApplicationModel.Current.IsApplicationPresent("TRAVELPRINT"))
                {
                    availablePorts_.Add(new PortInfo(PortTypes.TRAVELPRINT));
                }

                // UNC
                availablePorts_.Add(new PortInfo(PortTypes.UNC));
            }

            // LOCAL 
            availablePorts_.Add(new PortInfo(PortTypes.LOCAL));

            // Standard TCP/IP
            availablePorts_.Add(new PortInfo(PortTypes.STANDARD_TCP_IP));

            return availablePorts_;
        }
    }
}
