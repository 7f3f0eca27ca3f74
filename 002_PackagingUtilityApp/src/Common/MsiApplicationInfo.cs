/*
 * Describes one MSI package through a property map filled from XML returned by the native proxy,
 * exposing fixed property names as typed values for listing and selection. PopulateDependentApps
 * loads the packages named in DEPENDENTAPPS from the installation folder as child entries. It
 * gives them localized descriptions and folds them into this package's description, so it has to
 * run before Description is shown. Selecting a package pushes the same state to its children and
 * raises both IsAppSelectedChanged and PropertyChanged. MsiEqualityComparer treats packages with
 * the same UpgradeCode as equal.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using PackagingUtility.App.Models;
using System.ComponentModel;
using System.Xml.XPath;
using PackagingUtility.App.Converters;
using System.Linq;
using System.IO;
using PackagingUtility.FrameworkProxy;
using System.Globalization;

namespace PackagingUtility.App.Common
{
    /// <summary>
    /// Equality compares UpgradeCode ordinally and case-sensitively; an entry without one equals
    /// only itself. Two packages read from different files but sharing an upgrade code compare
    /// equal.
    /// </summary>
    public class MsiEqualityComparer : IEqualityComparer<MsiApplicationInfo>
    {
        public bool Equals(MsiApplicationInfo msi1, MsiApplicationInfo msi2)
        {
            if (msi1.UpgradeCode != null ? msi1.UpgradeCode.Equals(msi2.UpgradeCode) : ReferenceEquals(msi1, msi2))
            {
                return true;
            }
            return false;
        }

        public int GetHashCode(MsiApplicationInfo obj)
        {
            // Null codes hash to 0, and equal codes give equal hashes, keeping hashing consistent
            // with Equals.
            return obj.UpgradeCode == null ? 0 : obj.UpgradeCode.GetHashCode();
        }
    }

    public class MsiApplicationInfo : INotifyPropertyChanged
    {
        public event EventHandler IsAppSelectedChanged;
        /// <summary>
        /// Keyed by element name. Holds the MSI properties plus keys written by this class, such as
        /// MSIDESCRIPTION after dependents are processed.
        /// </summary>
        private Dictionary<string, string> propertyMap_ = new Dictionary<string, string>();
        private bool isAppSelectable_=true;
        private bool isSelected_;
        private bool isHidden_;


        public MsiApplicationInfo()
        {
            this.IsAppSelectable = true;
        }

        /// <summary>
        /// This constructor leaves IsAppSelectable at its field default of true and marks the
        /// package as not optional.
        /// </summary>
        public MsiApplicationInfo(string properties)
        {
            ParsePropertyXml(properties);
            IsOptional = false;
        }

        private void ParsePropertyXml(string properties)
        {
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.LoadXml(properties);
                // FirstChild is used rather than DocumentElement, so the root must be the
                // document's first node; a leading XML declaration or comment leaves the map
                // empty.
                XmlElement rootElem = xDoc.FirstChild as XmlElement;
                if (rootElem != null)
                {
                    // Walks the root's children in order and stops at the first node that is not
                    // an element, such as a comment.
                    XmlElement node = rootElem.FirstChild as XmlElement;
                    while (node != null)
                    {
                        try
                        {
                            // Duplicate names make Add throw, which is ignored, so the first value
                            // is kept.
                            propertyMap_.Add(node.Name, node.InnerText);
                        }
                        catch (Exception exp)
                        {
                        }
                        node = node.NextSibling as XmlElement;
                    }
                }
            }
            catch (Exception exp)
            {
                // Malformed XML is logged and leaves the map empty, so every string property reads
                // null.
                Logger.Current.Error(exp.Message);
            }
        }

        public void PopulateDependentApps()
        {
            // Only packages with a non-empty DEPENDENTAPPS value get a dependent list; otherwise
            // DependentAppList keeps its current value, which is null for a fresh instance.
            if (this.DependentProducts != null && this.DependentProducts.Length > 0)
            {
                // A new list on each call, so repeated calls rebuild the dependents rather than
                // add to them.
                this.DependentAppList = new List<MsiApplicationInfo>();
                string folder = Directory.GetCurrentDirectory() + "\\InstallationPackage";
                // E.g. "a.msi;;b.msi" yields "a.msi" and "b.msi"; empty entries are dropped.
                string[] dependentProductList = this.DependentProducts.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var productFileName in dependentProductList)
                {
                    IEnumerable<string> msiFileNames = new List<string>();
                    string currentFolder = string.Empty;

                    try
                    {
                       currentFolder = folder + "\\Dependents";
                       // The folder is searched again, subfolders included, for each listed name.
                       // A missing Dependents folder is logged and adds no dependent for that
                       // name.
                       msiFileNames = Directory.EnumerateFiles(currentFolder, "*.msi", SearchOption.AllDirectories);
                    }
                    catch (DirectoryNotFoundException exp)
                    {
                       Logger.Current.Error(exp.Message);
                    }
                    
                    foreach (var msiFile in msiFileNames)
                    {
                        // Matching is by path suffix and case-sensitive, so "b.msi" also matches a
                        // file named "xb.msi". Every matching file becomes its own dependent.
                        if (msiFile.EndsWith(productFileName))
                        {
                            try
                            {
                                string xmlInput = XmlStringParser.set(LocalizationModel.Current.CurrentLanguageCode, "Language");
                                xmlInput += XmlStringParser.set(msiFile, "File");

                                // The proxy returns the package's properties as XML for the
                                // current UI language; the constructor below parses it.
                                string xmlOutput = IJWProxy.Instance().Invoke("MsiModule.GetAllMsiProperty", xmlInput);

                                var dependentMsiApp = new MsiApplicationInfo(xmlOutput);
                                dependentMsiApp.FileName = msiFile;
                                // Dependents cannot be selected on their own; their selection
                                // follows this package through IsAppSelected.
                                dependentMsiApp.IsAppSelectable = false;
                                try
                                {
                                    string descKey = productFileName + "_DESCRIPTION";
                                    // The text comes from this package's own properties under the
                                    // file name plus "_DESCRIPTION", e.g. "b.msi_DESCRIPTION". If
                                    // that key is absent the indexer throws, the exception is
                                    // swallowed, and the dependent keeps its own MSIDESCRIPTION.
                                    string localizedDescription = this.propertyMap_[descKey];

                                    localizedDescription = ReplaceTags(dependentMsiApp, localizedDescription);

                                    // The other instance's private map can be written here because
                                    // it is the same class.
                                    dependentMsiApp.propertyMap_["MSIDESCRIPTION"] = localizedDescription;
                                }
                                catch (Exception exp)
                                {
                                }
                                this.DependentAppList.Add(dependentMsiApp);
                            }
                            catch (Exception exp)
                            {
                                // A proxy or parse failure is logged and skips only that file.
                                Logger.Current.Error(exp.Message);
                            }

                        }

                    }
                }

                // Runs after all names are processed, so the description covers every dependent
                // found.
                this.PopulateDescription();
            }
        }

        private void PopulateDescription()
        {
            string description = this.Description;
            DistinctConverter dCov = new DistinctConverter();
            // The dependent list is passed through DistinctConverter, and its result is used as a
            // sequence of packages.
            var distinctList = dCov.Convert(this.DependentAppList, typeof(IEnumerable<MsiApplicationInfo>), null, null) as IEnumerable<MsiApplicationInfo>;
            if (distinctList.Count() > 0)
            {
                // The localized header is added, on its own line, only when at least one package
                // remains.
                description += "\r\n";
                description += LocalizationModel.Current.GetLabel("MSG_DEPENDENTAPPS_DESCRIPTION");
                description += "\r\n";
            }

            foreach (var dependent in distinctList)
            {
                // Placeholders are replaced across the whole accumulated text, so {0} takes the
                // name of the first dependent and later passes find none left.
                description = ReplaceTags(dependent, description);
                
                if (!dependent.IsAppSelectable)
                {
                    string productName = dependent.ProductName ?? string.Empty;
                    // Each non-selectable dependent is appended as its name indented by five
                    // spaces, e.g. "Scan" gives "     Scan : ", followed by its description.
                    description += productName.PadLeft(productName.Length + 5,' ') + " : ";
                    description += dependent.Description;
                }

            }

            // Overwrites MSIDESCRIPTION, so Description returns the combined text from now on.
            this.propertyMap_["MSIDESCRIPTION"] = description;

        }

        private string ReplaceTags(MsiApplicationInfo dependent, string description)
        {
            string localizedDescription = description;
            // {0} becomes the dependent's name and {1} this package's name; a null name makes
            // Replace remove the placeholder.
            localizedDescription = localizedDescription.Replace("{0}", dependent.ProductName);
            localizedDescription = localizedDescription.Replace("{1}", ProductName);

            return localizedDescription;
        }

        public string FileName { get; set; }

        public string UpgradeCode
        {
            get
            {
                string upgradeCode;
                // Each lookup property like this one returns null when its key was not in the
                // parsed XML.
                propertyMap_.TryGetValue("UpgradeCode", out upgradeCode);
                return upgradeCode;
            }
        }

        public string ProductName
        {
            get
            {
                string productName;
                propertyMap_.TryGetValue("ProductName", out productName);
                return productName;
            }
        }

        public string Description
        {
            get
            {
                string description;
                propertyMap_.TryGetValue("MSIDESCRIPTION", out description);
                return description;
            }
        }

        public string Version
        {
            get
            {
                string version;
                propertyMap_.TryGetValue("ProductVersion", out version);
                return version;
            }
        }

        public string DeviceType
        {
            get
            {
                string devType;
                propertyMap_.TryGetValue("DEVICETYPE", out devType);
                return devType;
            }
        }

        public string AppType 
        {
            get
            {
                string appType;
                propertyMap_.TryGetValue("APPTYPE", out appType);
                return appType;
            }
        }

        public string DriverName
        {
            get
            {
                string driverName;
                propertyMap_.TryGetValue("DRIVERNAME", out driverName);
                return driverName;
            }
        }

        public string DriverId
        {
            get
            {
                string driverId;
                propertyMap_.TryGetValue("DRIVERID", out driverId);
                return driverId;
            }
        }

        public string DriverStreamDisplayName
        {
            get
            {
                string streamName;
                propertyMap_.TryGetValue("STREAMDISPLAYNAME", out streamName);
                return streamName;
            }
        }

        public string SupportedOS
        {
            get
            {
                string supportedOS;
                propertyMap_.TryGetValue("SUPPORTEDOS", out supportedOS);
                return supportedOS;
            }
        }

        public string DependentProducts
        {
            get
            {
                string dependentApps;
                propertyMap_.TryGetValue("DEPENDENTAPPS", out dependentApps);
                return dependentApps;
            }
        }

        public string SecureCustomProperties
        {
            get
            {
                string securedProps;
                propertyMap_.TryGetValue("SecureCustomProperties", out securedProps);
                return securedProps;
            }
        }

        public string DriverConfigProfileName
        {
            get
            {
                string profileName;
                propertyMap_.TryGetValue("PROFILENAME", out profileName);
                return profileName;

            }
        }

        public bool IsPrinterDriver
        {
            get 
            {
                bool printerDriver=false;
                try
                {
                    // A printer driver has no APPTYPE and a non-empty DRIVERID that is neither
                    // SCAN nor FAX. A missing DRIVERID throws inside the try and yields false.
                    printerDriver = (AppType == null) && (DriverId.Length > 0) && (!IsScanDriver) && (!IsFaxDriver);
                }
                catch(Exception exp)
                {
                }
                return printerDriver;
            }
        }

        public bool IsScanDriver
        {
            get
            {
                bool printerDriver=false;
                try
                {
                    // Case-insensitive, so "scan" also counts; a null DriverId throws, is caught,
                    // and gives false.
                    printerDriver = DriverId.Equals("SCAN",StringComparison.InvariantCultureIgnoreCase);
                }
                catch (Exception exp)
                {
                }
                return printerDriver;
            }
        }

        public bool IsFaxDriver
        {
            get 
            {
                bool printerDriver=false;
                try
                {
                    printerDriver = DriverId.Equals("FAX", StringComparison.InvariantCultureIgnoreCase);
                }
                catch (Exception exp)
                {
                }
                return printerDriver;
            }
        }

        public bool IsOptional { get; set; }

        public bool IsAppSelectable
        {
            get
            {
                return this.isAppSelectable_;
            }
            set
            {
                this.isAppSelectable_ = value;
            }
        }

        public bool IsAppSelected
        {
            get
            {
                return isSelected_;
            }
            set
            {
                // Work happens only on a real change, which also keeps the cascade from raising
                // events for children already in the new state.
                if (this.isSelected_ != value)
                {
                    isSelected_ = value;
                    if (this.DependentAppList != null)
                    {
                        // Children change before this package's events fire, so handlers see the
                        // dependents already updated; each child in turn passes the state to its
                        // own dependents.
                        foreach (var dependent in DependentAppList)
                        {
                            dependent.IsAppSelected = isSelected_;
                        }
                    }
                    if (this.IsAppSelectedChanged != null)
                    {
                        IsAppSelectedChanged(this,null);
                    }
                    this.OnPropertyChanged("IsAppSelected");
                }
            }
        }

        public bool IsWillowSupported
        {
            get
            {
                string isSupported;
                propertyMap_.TryGetValue("ISWILLOWSUPPORTED", out isSupported);
                bool isWillowSupported=false;
                // Boolean.TryParse accepts "true" or "false" in any case; a missing or other value
                // gives false.
                if (!Boolean.TryParse(isSupported, out isWillowSupported))
                {
                    isWillowSupported=false;
                }
                return isWillowSupported;
            }
        }

        public bool IsDiscoveryRequired
        {
            get
            {
                string isDiscoveryRequired;
                if (!propertyMap_.TryGetValue("DISCOVERY", out isDiscoveryRequired))
                {
                    isDiscoveryRequired = "";
                }
                // Only "Yes" in any case counts; values like "Y" or "1" give false.
                if (!isDiscoveryRequired.Equals("Yes",StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
                return true;
            }
        }

        public bool IsDotNetRequired
        {
            get
            {
                string securedProps=string.Empty;
                string isDotNetRequired = string.Empty;
                if (propertyMap_.TryGetValue("SecureCustomProperties", out securedProps))
                {
                    string[] secProps = securedProps.Split(';');
                    foreach (string prop in secProps)
                    {
                        // Needs an exact, case-sensitive match on one entry of the semicolon list,
                        // e.g. "A;NETFRAMEWORK40CLIENT" gives true.
                        if (prop.Equals("NETFRAMEWORK40CLIENT"))
                        {
                            isDotNetRequired = "Yes";
                            break;
                        }
                    }
                }

                if (!isDotNetRequired.Equals("Yes", StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
                return true;

            }
        }

        public bool IsSilent
        {
            get
            {
                string isSilent;
                if (!propertyMap_.TryGetValue("SILENTINSTALL", out isSilent))
                {
                    isSilent = "";
                }
                if (!isSilent.Equals("Yes", StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
                return true;
            }
        }

        public decimal Size
        {
            get
            {
                decimal size;
                string sizeInMB;
                propertyMap_.TryGetValue("INSTALLSIZE", out sizeInMB);
                size = new decimal(0);
                // Parsed with the invariant culture, so "12.5" is 12.5 and "1,024.5" is 1024.5; a
                // missing or unparsable value gives 0.
                decimal.TryParse(sizeInMB, NumberStyles.Number, CultureInfo.InvariantCulture, out size);
                return size;
             }

        }
        public string DisplaySize
        {
            get
            {
                string size="";

                // E.g. 12.5 becomes "12.5 MB", always with a dot as separator.
                size = Size.ToString(CultureInfo.InvariantCulture);
                size += " ";
                size += "MB";
                return size;
            }
        }

        public bool IsHidden
        {
            get
            {
                return this.isHidden_;
            }
            set
            {
                this.isHidden_ = value;
            }
        }

        public List<MsiApplicationInfo> DependentAppList { get; set; }

        public string ToXmlData()
        {
            // Each value is XML-escaped before XmlStringParser.set wraps it under its element
            // name.
            string outputData = XmlStringParser.set(System.Security.SecurityElement.Escape(this.ProductName), "APPLICATION_NAME");
            outputData += XmlStringParser.set(System.Security.SecurityElement.Escape(this.DisplaySize), "APPLICATION_SIZE");
            outputData += XmlStringParser.set(System.Security.SecurityElement.Escape(this.Version), "APPLICATION_VERSION");
            outputData += XmlStringParser.set(System.Security.SecurityElement.Escape(this.Description), "APPLICATION_DESCRIPTION");
            return outputData;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
