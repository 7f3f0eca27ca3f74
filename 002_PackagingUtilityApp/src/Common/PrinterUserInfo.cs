using System;
using System.Xml;

namespace PackagingUtility.App.Common
{
    /// <summary>
    /// What the user gives a printer in the Add/Modify printer popup: its name, sharing, comment,
    /// location and driver configuration. Read from and written to &lt;PRINTER_INFO&gt; data; the
    /// texts stay XML-escaped as they were taken in.
    /// </summary>
    public class PrinterUserInfo
    {
        public PrinterUserInfo()
        {
            PrinterName = "";
            ShareName = "";
            PrinterComment = "";
            PrinterLocation = "";
            PrinterLdcPath = "";
            PrinterLdcProfileName = "";
            DriverConfigMsi = "";
            AddOrModify = "";
            DriverProductName = "";
        }

        /// <summary>
        /// Reads &lt;PRINTER_INFO&gt;...&lt;/PRINTER_INFO&gt;; where a tag stands twice the first counts.
        /// </summary>
        public PrinterUserInfo(string printerInfo)
            : this()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(printerInfo);
                XmlElement root = doc.DocumentElement;

                PrinterName = Read(root, "PRINTER_NAME");
                IsShared = Read(root, "DEVICE_SHARED").Equals("true", StringComparison.OrdinalIgnoreCase);
                ShareName = Read(root, "DEVICE_SHARE_NAME");
                PrinterComment = Read(root, "DEVICE_SHARE_COMMENTS");
                PrinterLocation = Read(root, "DEVICE_SHARE_LOCATION");
                PrinterLdcPath = Read(root, "DRIVERCONFIG_PATH");
                PrinterLdcProfileName = Read(root, "WILLOW_DESC");
                DriverConfigMsi = Read(root, "CONFIG_EXE_PATH");
                AddOrModify = Read(root, "ADD_OR_MODIFY_PRINTER");
                DriverProductName = Read(root, "DRIVER_PRODUCT_NAME");
            }
            catch (XmlException e)
            {
                Logger.Current.Error(e.Message);
            }
        }

        public string PrinterName { get; set; }
        public bool IsShared { get; set; }
        public string ShareName { get; set; }
        public string PrinterComment { get; set; }
        public string PrinterLocation { get; set; }
        /// <summary>Driver configuration file (.ldc or .xdc) chosen for the printer.</summary>
        public string PrinterLdcPath { get; set; }
        /// <summary>Profile name in the driver configuration file.</summary>
        public string PrinterLdcProfileName { get; set; }
        /// <summary>Installer of the driver configuration tool that made the file.</summary>
        public string DriverConfigMsi { get; set; }
        /// <summary>"Add" or "Modify": what the popup was opened for.</summary>
        public string AddOrModify { get; set; }
        public string DriverProductName { get; set; }

        public string ToXmlData()
        {
            return ToXmlData(false);
        }

        /// <summary>
        /// The printer's tags. For the settings file of the package (filesave) the configuration
        /// file is named by its file name alone, since the package carries it in its Install
        /// folder, and what only the popup needs (add or modify, the tool's installer) is left out.
        /// </summary>
        public string ToXmlData(bool filesave)
        {
            string xmlData = "";
            if (!filesave)
            {
                xmlData += XmlStringParser.set(AddOrModify, "ADD_OR_MODIFY_PRINTER");
            }
            xmlData += XmlStringParser.set(PrinterName, "PRINTER_NAME");
            xmlData += XmlStringParser.set(IsShared.ToString().ToLower(), "DEVICE_SHARED");
            xmlData += XmlStringParser.set(ShareName, "DEVICE_SHARE_NAME");
            xmlData += XmlStringParser.set(PrinterComment, "DEVICE_SHARE_COMMENTS");
            xmlData += XmlStringParser.set(PrinterLocation, "DEVICE_SHARE_LOCATION");
            xmlData += XmlStringParser.set(filesave ? FileName(PrinterLdcPath) : PrinterLdcPath, "DRIVERCONFIG_PATH");
            xmlData += XmlStringParser.set(PrinterLdcProfileName, "WILLOW_DESC");
            if (!filesave)
            {
                xmlData += XmlStringParser.set(DriverConfigMsi, "CONFIG_EXE_PATH");
            }
            xmlData += XmlStringParser.set(DriverProductName, "DRIVER_PRODUCT_NAME");
            return xmlData;
        }

        private static string Read(XmlElement root, string tag)
        {
            XmlNode node = root.SelectSingleNode(tag);
            return node == null ? "" : node.InnerXml;
        }

        private static string FileName(string path)
        {
            return path.Substring(path.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
        }
    }
}
