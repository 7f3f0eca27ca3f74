/*
 * Keeps the utility's feature settings as a current dictionary from feature name to an (option,
 * control) pair, next to an initial dictionary that serves as the baseline. UpdateConfigurations
 * loads both the baseline and the current settings. UpdateConfiguration and
 * DeleteItemFromDictionary then edit the current one, and Reset, IsInitialDictionarySameAsCurrent
 * and MakeInitialAndCurrentDictionaryEqual move or compare the two. Feature version, display name
 * and XPath are looked up by feature name in the option XML document. ConfigurationChanged carries
 * true when the current dictionary is replaced as a whole and false after a single edit.
 */
namespace ConfigurationUtility.SchemaCoreData
{
    using ConfigurationUtility.Framework;
    using ConfigurationUtility.LoggingSystem;
    using ConfigurationUtility.Resource;
    using ConfigurationUtility.Utils;
    using ConfigurationUtility.XmlData;
    using System.Collections.Generic;
    using System;
    using System.Text;
    using System.Linq;
    using System.Xml;

    public class SchemaCoreImpl : ISchemaCore
    {
        /// <summary>
        /// Edited in place by UpdateConfiguration, so those edits do not pass through the
        /// CurrentConfigurations setter and do not raise its event.
        /// </summary>
        private Dictionary<string, Tuple<string, string>> _dicCurrentfeatureOption;
        /// <summary>
        /// Only UpdateConfigurations and MakeInitialAndCurrentDictionaryEqual write this, each
        /// storing a separate copy so that later edits to the current dictionary leave it
        /// unchanged.
        /// </summary>
        private Dictionary<string, Tuple<string, string>> _dicInitialfeatureOption;
        /// <summary>
        /// Holds the last options given for ns0000:HoldKey, so they can be put back when
        /// Confidential print-and-hold is chosen again. Starts as ("", "").
        /// </summary>
        private Tuple<string, string> lastPrintAndHoldOption;
        /// <summary>
        /// Holds the last options given for ns0000:JobPrintAndHoldUserName, restored when
        /// logged-in-user naming is switched to psk:No.
        /// </summary>
        private Tuple<string, string> lastUserNameOption;

        /// <summary>
        /// Getter/setter for current dictionary, also invokes event
        /// </summary>
        private Dictionary<string, Tuple<string, string>> CurrentConfigurations
        {
            get
            {
                return _dicCurrentfeatureOption;
            }
            set
            {
                // Replacing the whole dictionary, as Reset and UpdateConfigurations do, is the
                // only path that raises the event with true.
                _dicCurrentfeatureOption = value;

                // Invoke Event indicating configuration currentDict changed
                ConfigurationChanged(this, new FeatureEventArgs<bool>(true));
            }
        }

        /// <summary>
        /// The empty delegate lets the event be raised with no subscribers without a null check.
        /// </summary>
        public event EventHandler<FeatureEventArgs<bool>> ConfigurationChanged = delegate { };

        public SchemaCoreImpl()
        {
            Log.Enter();
            _dicCurrentfeatureOption = new Dictionary<string, Tuple<string, string>>();
            _dicInitialfeatureOption = new Dictionary<string, Tuple<string, string>>();

            lastPrintAndHoldOption = new Tuple<string, string>("", "");
            lastUserNameOption = new Tuple<string, string>("", "");
            Log.Exit();
        }

        public Tuple<string, string> GetCurrentConfiguration(string featureName)
        {
            // A missing key makes the indexer throw. The catch turns that into a null return, so
            // callers must handle null for unknown features.
            Log.Enter("Feature Name: '{0}'", new object[] { featureName });
            try
            {
                Log.Exit();
                return CurrentConfigurations[featureName];
            }
            catch (Exception)
            {
                Log.Msg(LogLevel.Info, "Error in getting featurename {} current configuration", new object[] { featureName });
                Log.Exit();
                return null;
            }
        }

        public string GetFeatureVersion(string featureName)
        {
            Log.Enter("Feature Name: '{0}'", new object[] { featureName });

            try
            {
                // Returned when the feature node or its version attribute is missing. Null is
                // returned only when an exception occurs.
                string featureVersion = "1.0";
                //Get the xml data from option xml file.
                XmlDocument doc = OptionXMLData.GetXml();

                string attrName = string.Format("/Collections/Collection/Features/Feature[@name=\"{0}\"]", featureName);

                XmlNode xmlNode = doc.SelectSingleNode(attrName);

                // The attribute name is read exactly as written here. Features whose node lacks it
                // get the "1.0" default.
                if (xmlNode != null && xmlNode.Attributes["Verion"] != null)
                {
                    featureVersion = xmlNode.Attributes["Verion"].Value;
                }


                Log.Exit();

                return featureVersion;

            }
            catch (Exception)
            {
                Log.Msg(LogLevel.Info, "Error in getting featurename {} version", new object[] { featureName });
                Log.Exit();
                return null;
            }
        }

        public string GetFeatureDisplayName(string featureName)
        {
            Log.Enter("Feature Name: '{0}'", new object[] { featureName });

            try
            {
                // Stays empty when the feature has no node or no displayid attribute. Otherwise
                // the displayid value is used as a resource key and resolved through
                // ResourceSystem.
                string featureDisplayName = string.Empty;
                //Get the xml data from option xml file.
                XmlDocument doc = OptionXMLData.GetXml();

                string attrName = string.Format("/Collections/Collection/Features/Feature[@name=\"{0}\"]", featureName);

                XmlNode xmlNode = doc.SelectSingleNode(attrName);

                if (xmlNode != null && xmlNode.Attributes["displayid"] != null)
                {
                    featureDisplayName = ResourceSystem.GetString(xmlNode.Attributes["displayid"].Value);
                }


                Log.Exit();

                return featureDisplayName;

            }
            catch (Exception)
            {
                Log.Msg(LogLevel.Info, "Error in getting featurename {} display name", new object[] { featureName });
                Log.Exit();
                return null;
            }
        }

        /// <summary>
        /// Fetches current featureOption dictionary 
        /// </summary>
        public Dictionary<string, Tuple<string, string>> GetCurrentConfigurations()
        {
            // Returns a new dictionary, so callers can add or remove entries without touching
            // internal state.
            return CurrentConfigurations.ToDictionary(p => p.Key, p => p.Value);
         }

        /// <summary>
        /// Update featureName and their new options in currentDictionary
        /// </summary>
        /// <param name="featureName"></param>
        /// <param name="options"></param>
        public void UpdateConfiguration(string featureName, Tuple<string, string> options)
        {
            Log.Enter("Feature Name: '{0}', option: '{1}' Control: '{2}'", new object[] { featureName, options == null ? null : options.Item1, options == null ? null : options.Item2 });

            // These options are remembered before the validity check below, so a null options
            // value for these features is also stored.
            if (featureName.Equals("ns0000:HoldKey"))
            {
                lastPrintAndHoldOption = options;
            }
            else if (featureName.Equals("ns0000:JobPrintAndHoldUserName")) {
                lastUserNameOption = options;
            }


            if (featureName == "" || options == null)
            {
                Log.Msg(LogLevel.Info, "Invalid featureName or option");
                Log.Exit();
                return;
            }

            try
            {
                // For features that allow an empty option, only an empty control value removes the
                // entry. For all other features, an empty option or an empty control removes it. A
                // null Item2 throws here and is logged by the catch, and no event is raised.
                if (Utility.IsEmptyFeatureOptionAllowed(featureName))
                {
                    if (options.Item2.ToString() == "")
                    {
                        Log.Msg(LogLevel.Info, "Removing feature {0} from dictionary", new object[] { featureName });
                        CurrentConfigurations.Remove(featureName);
                    }
                    else
                    {
                        Log.Msg(LogLevel.Info, "Adding feature {0} in dictionary", new object[] { featureName });
                        CurrentConfigurations[featureName] = options;
                        if (featureName.Equals("ns0000:JobPrintAndHold") && options.Item1.Equals("ns0000:Confidential"))
                        {
                            // Choosing Confidential restores the remembered hold-key options. For
                            // example, setting HoldKey to ("k","1234") and later JobPrintAndHold
                            // to ("ns0000:Confidential","x") re-adds HoldKey as ("k","1234").
                            CurrentConfigurations["ns0000:HoldKey"] = lastPrintAndHoldOption;
                        }
                        else if (featureName.Equals("ns0000:JobPrintAndHoldUseLoggedInUserName") && options.Item1.Equals("psk:No"))
                        {
                            CurrentConfigurations["ns0000:JobPrintAndHoldUserName"] = lastUserNameOption;
                        }

                    }
                }
                else
                {
                    if (options.Item1.ToString() == "" || options.Item2.ToString() == "")
                    {
                        Log.Msg(LogLevel.Info, "Removing feature {0} from dictionary", new object[] { featureName });
                        CurrentConfigurations.Remove(featureName);
                    }
                    else
                    {
                        Log.Msg(LogLevel.Info, "Adding feature {0} in dictionary", new object[] { featureName });
                        CurrentConfigurations[featureName] = options;
                        if (featureName.Equals("ns0000:JobPrintAndHold") && options.Item1.Equals("ns0000:Confidential"))
                        {
                            // Same restoring rules as in the empty-allowed branch above, so both
                            // kinds of features behave alike once added.
                            CurrentConfigurations["ns0000:HoldKey"] = lastPrintAndHoldOption;
                        }
                        else if (featureName.Equals("ns0000:JobPrintAndHoldUseLoggedInUserName") && options.Item1.Equals("psk:No"))
                        {
                            CurrentConfigurations["ns0000:JobPrintAndHoldUserName"] = lastUserNameOption;
                        }
                    }
                }

                // Raised after any successful add or remove, before the cleanup below runs.
                ConfigurationChanged(this, new FeatureEventArgs<bool>(false));
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Error, ex, "Error in updating configuration");
            }

            // A hold key or user name left as the only entry is dropped. For example, removing
            // everything except ns0000:HoldKey leaves Count == 1, so the dictionary ends up empty.
            // The early return above skips this step.
            if (CurrentConfigurations != null && CurrentConfigurations.ContainsKey("ns0000:HoldKey") && CurrentConfigurations.Count == 1)
            {
                CurrentConfigurations.Remove("ns0000:HoldKey");
            }
            else if (CurrentConfigurations != null && CurrentConfigurations.ContainsKey("ns0000:JobPrintAndHoldUserName") && CurrentConfigurations.Count == 1) {
                CurrentConfigurations.Remove("ns0000:JobPrintAndHoldUserName");
            }

            Log.Exit();
        }

        /// <summary>
        /// Gets the Xpath of the feature
        /// </summary>
        public Dictionary<string, Tuple<string, string>> GetXpathAndCurrentOptionsDictionary()
        {
            Log.Enter();
            // Keys of the result are XPaths, not feature names. Features whose XPath lookup yields
            // an empty string are left out. Two features with the same XPath make Add throw.
            Dictionary<string, Tuple<string, string>> travXpath = new Dictionary<string, Tuple<string, string>>();
            foreach (var item in CurrentConfigurations)
            {
                string xpath = GetXpathFromOptionXML(item.Key.ToString());
                if (xpath != "")
                {
                    travXpath.Add(xpath, CurrentConfigurations[item.Key]);
                }
            }
            Log.Exit();
            return travXpath;
        }

        // Resets dictionary to initial (default options selected)
        public void Reset()
        {
            Log.Enter();
            Dictionary<string, Tuple<string, string>> newDictionary = new Dictionary<string, Tuple<string, string>>();

            // Copies the baseline so that edits after a reset do not change the initial
            // dictionary.
            newDictionary = _dicInitialfeatureOption.ToDictionary(p => p.Key, p => p.Value);

            // Goes through the property setter, so subscribers get ConfigurationChanged with true.
            CurrentConfigurations = newDictionary;
            Log.Msg(LogLevel.Info, "current dictionary item count: {0}", new object[] { CurrentConfigurations.Count });

            Log.Exit();
        }

        public void UpdateConfigurations(Dictionary<string, Tuple<string, string>> dicFeatureOption)
        {
            Log.Enter();
            // The baseline is always replaced, even when the current dictionary is left as it is.
            _dicInitialfeatureOption = dicFeatureOption.ToDictionary(p => p.Key, p => p.Value);
            // The current dictionary is replaced, and the event raised, only when Compare reports
            // a difference from the incoming values.
            if (!CurrentConfigurations.Compare(dicFeatureOption))
            {
                CurrentConfigurations = dicFeatureOption.ToDictionary(p => p.Key, p => p.Value);
                Log.Msg(LogLevel.Info, "current dictionary item count: {0}", new object[] { CurrentConfigurations.Count });
            }
            Log.Exit();

        }

        /// <summary>
        /// Function to check whether dectionary is empty or not
        /// </summary>
        /// <returns></returns>
        public bool IsDictionaryEmpty()
        {
            return CurrentConfigurations.Count == 0;
        }

        /// <summary>
        /// Function to remove item from current dictionary just when
        /// temp graphic state is used for RPD 
        /// </summary>
        /// <param name="key"></param>
        public bool DeleteItemFromDictionary(string key)
        {
            // Works on the field directly, so no ConfigurationChanged event is raised. Returns
            // false when the key is absent.
            return _dicCurrentfeatureOption.ContainsKey(key) ? _dicCurrentfeatureOption.Remove(key):false;
        }

        public bool IsInitialDictionarySameAsCurrent()
        {
            Log.Enter("Comparing initial and current dictionary");
            return _dicCurrentfeatureOption.Compare(_dicInitialfeatureOption);
        }

        public void MakeInitialAndCurrentDictionaryEqual()
        {
            Log.Enter("Making initial and current dictionary Equal");
            // Makes the current settings the new baseline, so a later Reset returns to them. No
            // event is raised.
            _dicInitialfeatureOption = CurrentConfigurations.ToDictionary(p => p.Key, p => p.Value);
            Log.Exit();
        }

        #region Private Methods

        /// <summary>
        /// Gets the Xpath attribute 
        /// </summary>
        /// <param name="featureName"></param>
        /// <returns>Xpath of the feature</returns>
        private string GetXpathFromOptionXML(string featureName)
        {
            Log.Enter("featureName: '{0}'", new object[] { featureName });
            // An empty name returns at once, without querying the XML.
            if (featureName == string.Empty)
            {
                return string.Empty;
            }

            string featureXpath = string.Empty;
            try
            {
                //Get the xml data from option xml file.
                XmlDocument doc = OptionXMLData.GetXml();

                string attrName = string.Format("/Collections/Collection/Features/Feature[@name=\"{0}\"]/OptionXPath", featureName);
                // When the feature or its OptionXPath node is missing, SelectSingleNode returns
                // null and the property access throws. The catch logs this, and the method returns
                // an empty string, which GetXpathAndCurrentOptionsDictionary treats as no XPath.
                featureXpath = doc.SelectSingleNode(attrName).InnerText.TrimXPath();
                Log.Msg(LogLevel.Info, "xpath: '{0}'", new object[] { featureXpath });
            }
            catch (Exception exception)
            {
                Log.Exception(LogLevel.Error, exception, "Error in retrieving Xpath from xml");            
            }

            Log.Exit();
            return featureXpath.Trim();
        }

        #endregion
    }
}
