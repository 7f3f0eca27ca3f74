/*
 * Holds the feature configuration as two dictionaries, an initial one and a current one. Both are
 * keyed by feature name, and each value is an option and control pair. Edits arrive as single
 * updates, bulk updates or deletes, and ConfigurationChanged announces changes. Reset returns
 * current to the initial state, MakeInitialAndCurrentDictionaryEqual copies current over initial,
 * and IsInitialDictionarySameAsCurrent compares the two, which lets a caller tell whether anything
 * has changed since the last time they were made equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConfigurationUtility.Framework;

namespace ConfigurationUtility.SchemaCoreData
{
    /// <summary>
    /// As GetCurrentConfiguration documents, each Tuple holds the option in Item1 and the control
    /// in Item2; swapping them would store an option as a control. Example: with initial {A:(x,y),
    /// B:(p,q)} and target {A:(x,z), B:(p,q)}, UpdateConfigurations sees the same count and the
    /// same keys, so only A changes, to (x,z). A target of {A:(x,y), B:(p,q), C:(r,s)} has more
    /// entries, so C is added. GetXpathAndCurrentOptionsDictionary returns values of the same
    /// shape, but keyed by XPath expression instead of feature name.
    /// </summary>
    public interface ISchemaCore
    {
        /// <summary>
        /// To retrive Current printer model setting information
        /// </summary>        
        /// <param name="featureName">feature name</param>
        /// <returns>Tuple. Item1 = current option; Item2 = current control</returns>
        Tuple<string,string> GetCurrentConfiguration(string featureName);

        /// <summary>
        /// To retrive current configuration for each printer feature per file.
        /// </summary>        
        /// <returns>a Dictionary contains configuration for all the existing printer feature</returns>
        Dictionary<string, Tuple<string, string>> GetCurrentConfigurations();

        /// <summary>
        /// update the current option/control of a feature
        /// </summary>        
        /// <param name="featureName">feature name</param>
        /// <param name="option">option and control to select</param>
        void UpdateConfiguration(string featureName, Tuple<string,string> option);

        /// <summary>
        /// retrive xPath Expression and Current Configuration dictionary
        /// </summary>        
        /// <returns>Returns dictionaryOptionNametoXpath. xpath as Key, current configuration as Value</returns>
        Dictionary<string, Tuple<string, string>> GetXpathAndCurrentOptionsDictionary();

        /// <summary>
        /// Reset Current configuration files to the initial information.
        /// </summary>
        void Reset();

        /// <summary>
        /// updating current configuration used to specific settings instead of the one stored in intial configuration file.
        /// rules defined as below:
        /// target dictionary has more entries than intial dictionary. add entries which are in target but not in initial.
        /// target dictionary has the same number of entries but contains feature have different key.  update what we have and append if new.
        /// target dictionary has the same number of entries and each feature has same keys. update options if different.
        /// </summary>        
        /// <param name="dicFeatureOption">dictionary contains the current configuration settings to update.</param>
        void UpdateConfigurations(Dictionary<string, Tuple<string, string>> dicFeatureOption);

        /// <summary>
        /// to see if could curretn configuration dictionary is empty
        /// </summary>
        /// <returns>Returns true if empty, otherwise false.</returns>
        bool IsDictionaryEmpty();

        /// <summary>
        /// to check if current configuration and initial configuration are consistent
        /// </summary>
        /// <returns>Returns true if consistent, otherwise false.</returns>
        bool IsInitialDictionarySameAsCurrent();

        /// <summary>
        /// making initial and current configuration consistent. will use current configration to replace initial configuration
        /// </summary>
        void MakeInitialAndCurrentDictionaryEqual();

        /// <summary>
        /// Delete one item from the dictionary
        /// </summary>
        /// <param name="key">key of dictionary</param>        
        /// <returns>Returns true if succeed</returns>        
        bool DeleteItemFromDictionary(string key);

        /// <summary>
        /// only notification. arguments won't be consumed
        /// </summary> 
        event EventHandler<FeatureEventArgs<bool>> ConfigurationChanged;

        /// <summary>
        /// To retrive installed feature's version.
        /// </summary>   
        /// <param name="featureName">featureName from a list of PROPERTYKEYS</param>    
        /// <returns>xmlversion-5.4.3-558, driverversion-2.7.3</returns>        
        string GetFeatureVersion(string featureName);

        /// <summary>
        /// To retrive feature display name
        /// </summary>   
        /// <param name="featureName">featureName from a list of PROPERTYKEYS</param>    
        /// <returns>Scale To Fit</returns>        
        string GetFeatureDisplayName(string featureName);
    }
}
