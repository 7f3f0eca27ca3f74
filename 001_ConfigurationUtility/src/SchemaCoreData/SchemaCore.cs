namespace ConfigurationUtility.SchemaCoreData
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ConfigurationUtility.Framework;
    public static class SchemaCore
    {
        static ISchemaCore _system = CreateSchemaCore();

        public static Tuple<string, string> GetCurrentConfiguration(string featureName)
        {
            return _system.GetCurrentConfiguration(featureName);
        }

        public static Dictionary<string, Tuple<string, string>> GetCurrentConfigurations()
        {

            return _system.GetCurrentConfigurations();

          }

        // method to update featureName and their options
        public static void UpdateConfiguration(string featureName, Tuple<string, string> options)
        {
            _system.UpdateConfiguration(featureName, options);

        }

        public static Dictionary<string, Tuple<string, string>> GetXpathAndCurrentOptionsDictionary()
        {
            return _system.GetXpathAndCurrentOptionsDictionary();
        }

        // Resets dictionary to initial
        public static void Reset()
        {
            _system.Reset();
        }

        public static void UpdateConfigurations(Dictionary<string, Tuple<string, string>> dicFeatureOption)
        {
            _system.UpdateConfigurations(dicFeatureOption);
        }

        public static bool DeleteItemFromDictionary(string key)
        {
               return _system.DeleteItemFromDictionary(key);
        }

        /// <summary>
        /// Subscribes to event when feature options has changed (Methods register with this event trigger)
        /// </summary>
        public static event EventHandler<FeatureEventArgs<bool>> ConfigurationChanged
        {
            add
            {
                _system.ConfigurationChanged += value;
            }
            remove
            {
                _system.ConfigurationChanged -= value;
            }
        }

        /// <summary>
        /// Checks whether dictionary is empty or not
        /// </summary>       
        public static bool IsDictionaryEmpty()
        {
            return  _system.IsDictionaryEmpty();
        }

        /// <summary>
        /// Function to determine dict intial is equal to curr
        /// </summary>
        /// <returns></returns>
        public static bool IsInitialDictionarySameAsCurrent()
        {
            return _system.IsInitialDictionarySameAsCurrent();
        }

        public static void MakeInitialAndCurrentDictionaryEqual()
        {
            _system.MakeInitialAndCurrentDictionaryEqual();
        }

        /// <summary>
        /// Function to get feature version
        /// </summary>
        /// <param name="featureName"></param>
        /// <returns></returns>
        public static string GetFeatureVersion(string featureName)
        {
            return _system.GetFeatureVersion(featureName);
        }

        /// <summary>
        /// Function to get feature display name from resx file
        /// </summary>
        /// <param name="featureName"></param>
        /// <returns></returns>
        public static string GetFeatureDisplayName(string featureName)
        {
            return _system.GetFeatureDisplayName(featureName);
        }

        static ISchemaCore CreateSchemaCore()
        {
            return AppSpecificFactory.Make<ISchemaCore>();
        }
    }
}
