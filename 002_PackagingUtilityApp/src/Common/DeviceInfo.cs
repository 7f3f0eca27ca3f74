/*
 * Holds the properties of a device, parsed from an XML string. Each child element of the root
 * becomes a name/text entry in a map, and the read-only properties look up fixed element names,
 * returning null when an element was absent. HostName can also be overwritten. ColorType is set
 * separately and only turned into a localized label by ColorTypeDisplayName. Parsing runs inside
 * an ApiLogger block, so it is bracketed in the log.
 */
using PackagingUtility.App.Models;
using PackagingUtility.App.Views;
using System;
using System.Collections.Generic;
using System.Xml;

namespace PackagingUtility.App.Common
{
    public class DeviceInfo
    {
        /// <summary>
        /// Keys are element names exactly as written, compared case-sensitively. The map is empty
        /// with the parameterless constructor or when parsing fails.
        /// </summary>
        private Dictionary<string, string> devicePropMap_ = new Dictionary<string, string>();
        public DeviceInfo()
        {
        }

        public DeviceInfo(string deviceData)
        {
            ParseDeviceData(deviceData);
        }

        private void ParseDeviceData(string deviceData)
        {
            using (ApiLogger logger = new ApiLogger())
            {
                try
                {
                    XmlDocument xDoc = new XmlDocument();
                    // With no resolver, loading does not fetch anything the XML refers to.
                    xDoc.XmlResolver = null;
                    xDoc.LoadXml(deviceData);
                    XmlElement rootElem = xDoc.DocumentElement;
                    if (rootElem != null)
                    {
                        // Only the root's direct child elements are read; anything nested below a
                        // child reaches the map through InnerText, which joins all text beneath
                        // it.
                        foreach (XmlElement node in rootElem.SelectNodes("*"))
                        {
                            try
                            {
                                // A repeated element name makes Add throw; the exception is
                                // swallowed, so the first occurrence wins.
                                devicePropMap_.Add(node.Name, node.InnerText);
                            }
                            catch (Exception exp)
                            {
                            }
                        }
                    }
                }
                catch (Exception exp)
                {
                    // Malformed XML fails in LoadXml and is logged, so the map stays empty and
                    // every lookup property returns null.
                    Logger.Current.Error(exp.Message);
                }
            }
        }

        public string IpAddress
        {
            get
            {
                string ip;
                devicePropMap_.TryGetValue("IPADDRESS", out ip);
                return ip;
            }
        }

        public string ModelName
        {
            get
            {
                string model;
                devicePropMap_.TryGetValue("_1284STRID", out model);
                return model;
            }
        }

        public string SeriesName
        {
            get
            {
                string series;
                devicePropMap_.TryGetValue("SERIESSTRID", out series);
                return series;
            }
        }

        public string MacAddress
        {
            get
            {
                string macAddress;
                devicePropMap_.TryGetValue("MACUAA", out macAddress);
                return macAddress;
            }
        }

        public string HostName
        {
            get
            {
                string hostName;
                devicePropMap_.TryGetValue("IPNAME", out hostName);
                return hostName;
            }
            set
            {
                // The indexer adds or replaces the IPNAME entry, so later HostName reads return
                // this value.
                devicePropMap_["IPNAME"] = value;
            }
        }

        public string ColorType { get; set; }

        public bool IsScanner
        {
            get
            {
                string aioModel;
                // Only true when an aioModelName element exists with non-empty text; a missing
                // element counts as empty.
                if (!devicePropMap_.TryGetValue("aioModelName", out aioModel))
                {
                    aioModel="";
                }
                if (aioModel.Length > 0)
                {
                    return true;
                }
                return false;
            }
        }

        public string ColorTypeDisplayName
        {
            get
            {
                if (this.ColorType == null)
                {
                    return "";
                }
                // Matching ignores case under the current culture, so "Mono" or "COLOR" also
                // match; any other value gives an empty string.
                if (this.ColorType.Equals("mono", StringComparison.CurrentCultureIgnoreCase))
                {
                    return LocalizationModel.Current.GetLabel("LBL_MONO");
                }
                if (this.ColorType.Equals("color", StringComparison.CurrentCultureIgnoreCase))
                {
                    return LocalizationModel.Current.GetLabel("LBL_COLOR");
                }
                return "";
            }
        }

    }
}
