/*
 * Loads a table of help IDs from the application's configuration file once, when the shared
 * instance is first created. It also builds language-specific paths to the compiled help file and
 * the HTML user guide. Paths and the configuration file are resolved against the process's current
 * working directory, not the executable's folder, and the language is read from the current
 * localization on every call.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using PackagingUtility.App.Common;

namespace PackagingUtility.App.Models
{
    public class HelpModel
    {
        /// <summary>
        /// Maps each child element name under HelpIdConfiguration to its text; it is filled only in
        /// the constructor.
        /// </summary>
        Dictionary<string, string> helpIdMap_;
        /// <summary>
        /// Keeps the last built path, which GetHelpPath returns again if building a new one fails.
        /// </summary>
        string helpPath_ = "";
        string userGuidePath_ = "";       

        #region Constructor
        
        /// <summary>
        /// Reading happens here, so a missing or broken file leaves an empty map for the life of
        /// the process.
        /// </summary>
        HelpModel()
        {
            helpIdMap_ = new Dictionary<string, string>();
            ReadHelpConfigXML();
        }
        #endregion
        private void ReadHelpConfigXML()
        {
            using (new ApiLogger())
            {
                try
                {
                    XmlDocument appConfiguraionDocumet = new XmlDocument();
                    // With no resolver, external DTDs and entities are not fetched.
                    appConfiguraionDocumet.XmlResolver = null;
                    appConfiguraionDocumet.Load(".\\res\\Config\\ConfigData.xml");

                    XmlNode helpIdConfiguration = appConfiguraionDocumet.SelectSingleNode("ConfigData/HelpIdConfiguration");
                    if (helpIdConfiguration != null)
                    {
                        foreach (XmlElement configElement in helpIdConfiguration.SelectNodes("*"))
                        {
                            // A repeated element name keeps its first value.
                            if (!helpIdMap_.ContainsKey(configElement.Name))
                            {
                                helpIdMap_.Add(configElement.Name, configElement.InnerText);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Current.Error("Exception Message : {0}" , ex.Message);
                }
            }
        }
        #region "Singleton Object"

        /// <summary>
        /// Singleton Object Retriever
        /// </summary>
        public static HelpModel Current
        {
            get
            {
                lock (lockobj_)
                {
                    if (instance_ == null)
                    {
                        // Construction reads the configuration file, so the first access to
                        // Current does file I/O while holding the lock.
                        instance_ = new HelpModel();
                    }
                    return instance_;
                }
            }
        }

        #endregion

        /// <summary>
        /// Get help content path
        /// </summary>
        public string GetHelpPath()
        {
            using (new ApiLogger())
            {
                try
                {
                    string languageName = "";
                    languageName = LocalizationModel.Current.LanguageName;
                    string strStartupPath = System.IO.Directory.GetCurrentDirectory();
                    helpPath_ = strStartupPath + "\\Pubs\\";
                    // Example: with working directory C:\Tool and language name L, the path is
                    // C:\Tool\Pubs\L\PCU_Install.chm; the file's existence is not checked.
                    helpPath_ = helpPath_ + languageName + "\\PCU_Install.chm";
                }
                catch (Exception e)
                {
                    Logger.Current.Info("Error in GetHELPPath = " + e.Message);
                }
                return helpPath_;

            }

        }
        public string GetMapIdValue(string id)
        {
            using (new ApiLogger())
            {
                string value = "";
                // An unknown id gives an empty string and an error log entry.
                if (!helpIdMap_.TryGetValue(id, out value))
                {
                    value = "";
                    Logger.Current.Error("Map id {0} does not exist" , id);
                }
                return value;
            }
        }

        /// <summary>
        /// Function to create the path for Package UG
        /// </summary>
        /// <returns>
        /// user guide path
        /// </returns>
        public string GetUGPath()
        {
            using (new ApiLogger())
            {
                try
                {
                    string languageName = "";
                    languageName = LocalizationModel.Current.LanguageName;
                    string strStartupPath = System.IO.Directory.GetCurrentDirectory();
                    userGuidePath_ = strStartupPath + "\\Pubs\\";
                    // Same layout as the help path but ending in index.html, for example
                    // C:\Tool\Pubs\L\index.html.
                    userGuidePath_ = userGuidePath_ + languageName + "\\index.html";
                }
                catch (Exception e)
                {
                    Logger.Current.Info("Error in GetUGPath = " + e.Message);
                }
                // On failure this is the previous path, or empty on the first call.
                return userGuidePath_;
            }

        }
        
        private static HelpModel instance_ = null;

        /// <summary>
        /// static lock handler
        /// </summary>
        private static readonly object lockobj_ = new object();

    }
}
