namespace PackagingUtility.App.Models
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using PackagingUtility.App.Common;

    /// <summary>
    /// Central data model that holds read-only configuration data
    /// from config files in the system. This contains the following
    /// elements
    /// -Model names to manufacturer mapping
    /// -Scab configuration data gets stored here
    /// </summary>
    public class ConfigDataModel
    {
        #region Public Interfaces
        /// <summary>
        /// Global instance
        /// </summary>
        static ConfigDataModel instance_ = null;

        /// <summary>
        /// We sync based on this 
        /// </summary>
        static readonly object lockobj_ = new object();

        /// <summary>
        /// Singleton access
        /// </summary>
        public static ConfigDataModel Current
        {
            get
            {
                lock (lockobj_)
                {
                    if (instance_ == null)
                    {
                        instance_ = new ConfigDataModel();
                    }
                    return instance_;
                }
            }
        }

        /// <summary>
        /// Initialize the class. This will parse the files and perform 
        /// all initialize operations for the class
        /// </summary>
        public bool Initialize()
        {
            bool result = false;
            try
            {
                ReadScabConfigXML();
                PopulateManufacturerList();
                result = true;
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Get corresponding value to id from the scab configuration
        /// This method looks up the Scab Configuration file named ConfigData.xml
        /// and returns value from that
        /// </summary>
        /// <param name="id">id of the element to fetch values from</param>
        /// <returns>string associated with that id or id if id doesnt exist</returns>
        public string GetValue(string id)
        {
            string outresult = "";
            if (scabConfigMap_.TryGetValue(id, out outresult) == false)
            {
                outresult = id;
            }
            return outresult;
        }

        /// <summary>
        /// GetSeriesNames - Retrieve the series names based on the selected manufacturer
        /// </summary>
        /// <param name="manufacturer">currently selected manufacturer</param>
        /// <returns>the set of model series names for the manufacturer or an empty string if there are no matches</returns>
        public string GetSeriesNames(string manufacturer)
        {
            string result = string.Empty;
            string modelKey = "MODEL_NAME";
            string modelValueString = this.GetValue(modelKey);
            string[] modelList = modelValueString.Split(';');
            int i;
            string oem;
            string modelName;
            foreach (string currentModel in modelList)
            {
                i = currentModel.IndexOf(":");
                try
                {
                    oem = currentModel.Substring(0, i);
                    modelName = currentModel.Substring(i + 1);
                    if (oem.Equals(manufacturer))
                    {
                        result += modelName;
                        result += ";";
                    }
                }
                catch (System.ArgumentOutOfRangeException)
                {
                }
            }
            return result;
        }
        #endregion
        #region Private members

        //
        // Private constructor to create the singleton
        //
        private ConfigDataModel()
        {
            scabConfigMap_ = new Dictionary<string, string>();
        }

        //
        //  Private methods
        //
        /// <summary>
        /// ConfigDataModel.ReadScabConfigXML
        /// Helper method that reads the ConfigData.xml and caches in this object
        /// </summary>
        private void ReadScabConfigXML()
        {
            XmlDocument readData = new XmlDocument();
            readData.Load(@".\res\Config\ConfigData.xml");
            //
            // ConfigData.xml contains a node called ScabConfiguration. 
            //
            System.Xml.XmlNode tempNode = readData.SelectSingleNode("ConfigData/ScabConfiguration");
            if (tempNode != null)
            {
                //
                // Add each child of node to the dictionary. The key is the name of
                // the node and value is its InnerText
                //
                foreach (System.Xml.XmlElement elem in tempNode.SelectNodes("*"))
                {
                    string value;
                    if (scabConfigMap_.TryGetValue(elem.Name, out value))
                    {
                        value = value + ";" + elem.InnerText;
                    }
                    else
                    {
                        value = elem.InnerText;
                    }
                    scabConfigMap_[elem.Name] = value;
                }
            }
        }

        /// <summary>
        ///  Method helps to populate manufacturerList_ from the XML data.
        /// </summary>
        private void PopulateManufacturerList()
        {
            manufacturerList_.Clear();
            string maufacturersString = this.GetValue("MANUFACTURERS");

            string[] manufacturers = maufacturersString.Split('|');
            foreach (string manufacturers_oemBytes in manufacturers)
            {
                string ManufacturerName = String.Empty;
                string OemByte = String.Empty;
                string Fax = String.Empty;
                string printerName = String.Empty;
                int index = manufacturers_oemBytes.IndexOf(":");
                try
                {
                    ManufacturerName = manufacturers_oemBytes.Substring(0, index);
                    OemByte = manufacturers_oemBytes.Substring(index + 1);
                    printerName= this.GetOEMPrinterObjectName(ManufacturerName);
                    Fax = this.GetOEMFaxObjectName(ManufacturerName);
                }
                catch (System.ArgumentOutOfRangeException)
                {
                }

                ManufacturerInfo manufacturerObj = new ManufacturerInfo();
                manufacturerObj.ManufacturerName = ManufacturerName;
                manufacturerObj.OemByte = OemByte;
                manufacturerObj.FaxObjectName = Fax;
                manufacturerObj.PrintObjectName = printerName;
                manufacturerList_.Add(manufacturerObj);
            }
            
            if (manufacturerList_.Count == 1)
            {
                // automatically select the manufacturer with only one option
                PackageSettingsModel.Current.SetValue("SELECTED_MANUFACTURERS", manufacturerList_[0].ManufacturerName);
                ConfigDataModel.Current.SetSelectedManufacturer(manufacturerList_[0]);
            }
        }

        /// <summary>
        /// This method returns the Fax driver name of the OEM
        /// </summary>
        /// <param name="oemName">OEM name</param>
        /// <returns>Fax driver name of the OEM</returns>
        public string GetOEMFaxObjectName(string oemName)
        {
            string faxObject = "";
            string modelKey = "MODEL_NAME_FAX";
            string modelValueString = this.GetValue(modelKey);
            string[] modelList = modelValueString.Split(';');
            int i;
            foreach (string currentModel in modelList)
            {
                i = currentModel.IndexOf(":");
                try
                {
                    string oem = currentModel.Substring(0, i);
                    string faxName = currentModel.Substring(i + 1);
                    if (oem.Equals(oemName))
                    {
                        faxObject = faxName;
                        break;
                    }
                }
                catch (System.ArgumentOutOfRangeException)
                {
                }
            }
            return faxObject;
        }

        /// <summary>
        /// This method returns Printer driver name of the OEM
        /// </summary>
        /// <param name="oemName">OEM name</param>
        /// <returns>Printer driver name of the OEM Manufacturer</returns>
        private string GetOEMPrinterObjectName(string oemName)
        {
            string printerName = "";
            string modelKey = "MODEL_NAME";
            string modelValueString = this.GetValue(modelKey);
            string[] modelList = modelValueString.Split(';');
            int i;
            foreach (string currentModel in modelList)
            {
                i = currentModel.IndexOf(":");
                try
                {
                    string oem = currentModel.Substring(0, i);
                    string modelName = currentModel.Substring(i + 1);
                    if (oem.Equals(oemName))
                    {
                        printerName = modelName;
                    }
                }
                catch (System.ArgumentOutOfRangeException)
                {
                }
            }
            return printerName;
        }
        #endregion

        //
        // Private data members
        //

        /// <summary>
        /// We use a dictionary and lookup for keys in it
        /// </summary>
        Dictionary<string, string> scabConfigMap_;

        /// <summary>
        /// List of all manufacturers 
        /// </summary>
        List<ManufacturerInfo> manufacturerList_ = new List<ManufacturerInfo>();


        /// <summary>
        /// To get the list of manufacturer object.
        /// </summary>
        /// <returns>List of manufacturer objects.</returns>
        public List<ManufacturerInfo> GetManufacturerList()
        {
            using (ApiLogger method = new ApiLogger())
            { return manufacturerList_; }
        }

        /// <summary>
        ///  This method returns the Selected manufacturers
        /// </summary>
        /// <returns>Manufacturer Info</returns>
        public static ManufacturerInfo GetSelectedManufacturer()
        {
            List<ManufacturerInfo> manufacturers = ConfigDataModel.Current.GetManufacturerList();
            ManufacturerInfo selectedManufacturer = null;
            foreach (ManufacturerInfo selectedItem in manufacturers)
            {
                if (selectedItem.IsOEMSelected == true)
                {
                    selectedManufacturer = selectedItem;
                }
            }

            return selectedManufacturer;
        }

        /// <summary>
        /// This method sets the selected manufacturer by the user
        /// </summary>
        /// <param name="manufacturerName">Manufacturer name</param>
        public void SetSelectedManufacturer(ManufacturerInfo manufacturerName)
        {
            foreach (ManufacturerInfo item in manufacturerList_)
            {
                item.IsOEMSelected = false;
            }
            manufacturerName.IsOEMSelected = true;
            PackageSettingsModel.Current.SetValue("SELECTED_MANUFACTURERS", manufacturerName.ManufacturerName);
            PackageSettingsModel.Current.SetValue("MANUFACTURERS", String.Format("{0}:{1}", manufacturerName.ManufacturerName, manufacturerName.OemByte));
            DeviceModel.Current.SetOemByte(manufacturerName.OemByte);
        }
    }
}
