/*
 * Loads localized UI strings from per-language XML files and exposes them through one shared
 * instance. The current language code picks the file name through LanguageName, which maps some UI
 * cultures to regional names. If that file is missing, GetXmlFilePath falls back first to the
 * system culture and then to the application default, and updates the current language to match.
 * Initialize must run once the WPF application resources exist, because it looks up the
 * XmlDataProvider and the converter there; after that, ReInitialize and the CurrentLanguage setter
 * only swap the provider's source. GetLabel and GetDescription read attributes from the loaded
 * document and return the id itself when they find no text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Windows;
using System.Windows.Data;

using PackagingUtility.App.Common;
using PackagingUtility.App.Converters;

namespace PackagingUtility.App.Models
{
    public class LocalizationModel
    {
        #region Data

        /// <summary>
        /// Taken from application resources in Initialize. ReInitialize checks whether it is null
        /// to choose between a source swap and a full initialization, and GetElement reads its
        /// Document.
        /// </summary>
        private XmlDataProvider localizationProvider_;
        /// <summary>
        /// Optional: when null, GetLabel and GetDescription return the attribute text unchanged.
        /// </summary>
        private LocalizationConverter converter_;
        /// <summary>
        /// Language code that selects the resource file; GetXmlFilePath may overwrite it when the
        /// file for it is missing.
        /// </summary>
        private String currentLang_ = "";
        private String appDefaultLang_ = "en"; //l10n default is en
        /// <summary>
        /// Keys use the same names LanguageName returns (for example "zh_tw" and "pt_br"), so
        /// CurrentCodePage and CurrentLanguageCode look up the same name that picks the resource
        /// file.
        /// </summary>
        private Dictionary<String, int> LangLcidMap_ = new Dictionary<string, int>()
		{
			{ "ar", 1025 },
			{ "zh_tw", 1028 },
			{ "cs", 1029 },
			{ "da", 1030 },
			{ "de", 1031 },
			{ "el", 1032 },
			{ "en", 1033 },
			{ "es", 1034 },
			{ "fi", 1035 },
			{ "fr", 1036 },
			{ "hu", 1038 },
			{ "it", 1040 },
			{ "ja", 1041 },
			{ "ko", 1042 },
			{ "nb", 1044 },
			{ "nl", 1043 },
			{ "pl", 1045 },
			{ "pt_br", 1046 },
			{ "ro", 1048 },
			{ "ru", 1049 },
			{ "sv", 1053 },
			{ "tr", 1055 },
			{ "zh_cn", 2052 },
			{ "sr_Latn", 2074 },
			{ "sk", 1051 },
			{ "sl", 1060 },
			{ "hr", 1050 },
		};

        #endregion
        /// <summary>
        /// Disable default constructor
        /// </summary>
        private LocalizationModel()
        {
            // Starts from the UI culture's two-letter name. For a zh-TW UI this is "zh", which
            // LanguageName later turns into "zh_tw".
            currentLang_ = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }

        /// <summary>
        /// Gets the localization xml file path
        /// </summary>
        /// <returns></returns>
        private String GetXmlFilePath()
        {
            using (var api = new ApiLogger())
            {
                // Built from the working directory, so starting the app from another directory
                // changes which files are found. Example: LanguageName "de" gives
                // <cwd>\res\strings\de_strings.xml.
                String resourcePath = Directory.GetCurrentDirectory() + String.Format(@"\res\strings\{0}_strings.xml", LanguageName);

                if (!File.Exists(resourcePath))
                {
                    Logger.Current.Info("Current display language resource does not exist, setting to system default");
                    // Uses CurrentCulture rather than CurrentUICulture, and its two-letter name
                    // skips the regional mapping in LanguageName.
                    String systemLanguage = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
                    resourcePath = Directory.GetCurrentDirectory() + String.Format(@"\res\strings\{0}_strings.xml", systemLanguage);

                    if (!File.Exists(resourcePath))
                    {
                        Logger.Current.Info("Current system language resource does not exist, setting to application default language");
                        resourcePath = Directory.GetCurrentDirectory() + String.Format(@"\res\strings\{0}_strings.xml", appDefaultLang_);
                        // Keeping currentLang_ in step with the file actually chosen makes IsRtl,
                        // CurrentCodePage and later lookups follow the loaded language.
                        currentLang_ = appDefaultLang_;
                    }
                    else
                    {
                        currentLang_ = systemLanguage;
                    }
                }

                Logger.Current.Info("Current resource path : {0}", resourcePath);

                return resourcePath;
            }
        }

        #region members
        private static LocalizationModel instance_ = null;
        private static readonly Object lockobj_ = new Object();

        /// <summary>
        /// Gets or sets current singleton instance
        /// </summary>
        public static LocalizationModel Current
        {
            get
            {
                // The lock makes the null check and the creation atomic, so concurrent first calls
                // share one instance.
                lock (lockobj_)
                {
                    if (instance_ == null)
                    {
                        instance_ = new LocalizationModel();
                    }
                }
                return instance_;
            }
        }

        public String CurrentLanguage
        {
            get
            {
                return currentLang_;
            }
            set
            {
                // Setting the same value does nothing, so no reload happens. Any other value
                // reloads through ReInitialize, which may replace it with a fallback language.
                if (!currentLang_.Equals(value))
                {
                    currentLang_ = value;
                    Logger.Current.Info("Current language is set to {0}", currentLang_);
                    ReInitialize(currentLang_);
                }
            }
        }

        /// <summary>
        /// Returns true if current language is right-to-left
        /// </summary>
        public Boolean IsRtl
        {
            get
            {
                // Only "ar" and "he" count. After a fallback in GetXmlFilePath, this reflects the
                // language of the loaded file.
                if (currentLang_.Equals("ar") || currentLang_.Equals("he"))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the ANSI code page of the current language
        /// </summary>
        public int CurrentCodePage
        {
            get
            {
                int langCode = 0;
                // The lookup goes through LanguageName, so "zh" under a Taiwan UI resolves via
                // "zh_tw" to 1028. Names not in the map use the LCID marked as en.
                if (!LangLcidMap_.TryGetValue(LanguageName, out langCode))
                {
                    langCode = 1033; //"en"
                }

                // The CultureInfo is built from the LCID only to read its ANSI code page.
                CultureInfo ci = new CultureInfo(langCode);
                return ci.TextInfo.ANSICodePage;
            }
        }

        /// <summary>
        /// Gets the LCID of the current language as a string
        /// </summary>
        public String CurrentLanguageCode
        {
            get
            {
                int langCode = 0;
                if (!LangLcidMap_.TryGetValue(LanguageName, out langCode))
                {
                    // Unlike CurrentCodePage, an unmapped name falls back to the UI culture's LCID
                    // rather than to en.
                    langCode = System.Globalization.CultureInfo.CurrentUICulture.TextInfo.LCID;
                }
                return langCode.ToString();
            }
        }

        /// <summary>
        /// Gets the language name used for the resource files. Maps some cultures to 
        /// specific language codes.
        /// </summary>
        public String LanguageName
        {
            get
            {
                String languageName = "";
                // The regional mapping applies only while currentLang_ equals the UI culture's
                // two-letter name. Otherwise lcid is 0 and the default branch returns currentLang_
                // as is. Example: a zh-TW UI with currentLang_ "zh" gives 1028 and "zh_tw"; with
                // currentLang_ "fr" it gives "fr".
                int lcid = currentLang_.Equals(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) ? CultureInfo.CurrentUICulture.LCID : 0;
                switch (lcid)
                {
                    case 2052:  // Chinese, Simplified (P.R.C.)
                    case 4100:  // Singapore
                        languageName = "zh_cn";
                        break;
                    case 1028:  // Chinese, Traditional (Taiwan)
                    case 3076:  // Hong Kong SAR
                    case 5124:  // Macau SAR
                        languageName = "zh_tw";
                        break;
                    case 1046:  // Portuguese (Brazil)
                        languageName = "pt_br";
                        break;
                    case 2074:  // Serbian (Latin) (Serbia and Montenegro (Former))
                    case 9242:  // Serbian (Latin) (Serbia)
                        languageName = "sr_Latn";
                        break;
                    default:
                        languageName = currentLang_;
                        break;                   
                }

                // Logged on every read, and path building and both LCID properties read this
                // property.
                Logger.Current.Info("Current language name is {0}", languageName);

                return languageName;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Initializes localization data
        /// </summary>
        /// <returns>Returns true if succeed</returns>
        public Boolean Initialize()
        {
            using (var api = new ApiLogger())
            {
                Boolean result = false;

                try
                {
                    // A missing "LocalizedData" key lands in the first catch. A resource of
                    // another type becomes null, and the next line throws into the general catch.
                    localizationProvider_ = Application.Current.FindResource("LocalizedData") as XmlDataProvider;
                    localizationProvider_.Source = new Uri(this.GetXmlFilePath(), UriKind.RelativeOrAbsolute);
                    // GetElement reuses this XPath as the prefix of every lookup, so each string
                    // id is a child element of STRING_TABLE/STRINGS.
                    localizationProvider_.XPath = "STRING_TABLE/STRINGS";
                    localizationProvider_.IsInitialLoadEnabled = true;
                    // A synchronous load followed by Refresh fills Document before Initialize
                    // returns, so GetLabel works right away.
                    localizationProvider_.IsAsynchronous = false;
                    localizationProvider_.Refresh();

                    // If this lookup throws, the provider is already configured, but Initialize
                    // still returns false.
                    converter_ = Application.Current.FindResource("locConverter") as LocalizationConverter;
                    result = true;

                    Logger.Current.Info("XmlProvider is initialized with {0}", localizationProvider_.Source);
                }
                catch (ResourceReferenceKeyNotFoundException)
                {
                    Logger.Current.Fatal("XmlProvider resource key {0} not found", "LocalizedData");
                }
                catch (Exception ex)
                {
                    Logger.Current.Error(ex.Message);
                }
                return result;
            }
        }

        /// <summary>
        /// Reinitializes localization information
        /// </summary>
        /// <param name="langCode">Language code</param>
        /// <returns>Returns true if succeed</returns>
        public Boolean ReInitialize(String langCode)
        {
            using (var api = new ApiLogger())
            {
                Boolean result = false;

                // Assigned before GetXmlFilePath so the new code drives LanguageName;
                // GetXmlFilePath may then replace it with a fallback.
                currentLang_ = langCode;
                Logger.Current.Info("New language code {0}", currentLang_);

                // if localization provider is already initialized, write new source path and refresh
                if (localizationProvider_ != null)
                {
                    // Only Source is reassigned; the XPath and load settings from Initialize stay
                    // as they are.
                    localizationProvider_.Source = new Uri(this.GetXmlFilePath(), UriKind.RelativeOrAbsolute);
                    result = true;

                    Logger.Current.Info("Localization provider is already initialized, changed the resource to {0}", localizationProvider_.Source);
                }
                else
                {
                    Logger.Current.Info("Localization provider is not initialized, initializing now");
                    // A call made before Initialize takes the full path, including both resource
                    // lookups.
                    result = this.Initialize();
                }
                return result;
            }
        }

        /// <summary>
        /// Reinitializes localization information using current UI language
        /// </summary>
        /// <returns>Returns true if succeed</returns>
        public Boolean ReInitialize()
        {
            using (new ApiLogger())
            {
                // Passes the UI culture's two-letter name, so currentLang_ matches the UI culture
                // again and LanguageName restores regional names such as "zh_tw".
                return this.ReInitialize(System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            }
        }

        /// <summary>
        /// Gets a label from XML resource file
        /// </summary>
        /// <param name="id">id of the label</param>
        /// <returns>
        /// Returns label string if found, otherwise returns the id passed to the parameter
        /// </returns>
        public String GetLabel(String id)
        {
            String result = "";
            XmlElement e = this.GetElement(id);

            if (e != null)
            {
                // GetAttribute returns an empty string when the attribute is absent, and the later
                // length check treats that as not found.
                result = e.GetAttribute("label");
            }

            if (converter_ != null)
            {
                // The converter also runs on empty text, before the fallback to the id.
                result = converter_.Convert(result, typeof(String), null, System.Globalization.CultureInfo.CurrentUICulture) as string;
            }

            // Empty text from a missing element, a missing attribute or the converter falls back
            // to the id, so an unknown id shows as itself.
            if (result.Length == 0)
            {
                return id;
            }

            return result;
        }

        /// <summary>
        /// Gets a description from XML resource file
        /// </summary>
        /// <param name="id">id of the description</param>
        /// <returns>
        /// Returns description string if found, otherwise returns the id passed to the parameter
        /// </returns>
        public String GetDescription(String id)
        {
            String result = "";
            XmlElement e = this.GetElement(id);

            if (e != null)
            {
                // Same flow as GetLabel, but reads the description attribute.
                result = e.GetAttribute("description");
            }

            if (converter_ != null)
            {
                result = converter_.Convert(result, typeof(String), null, System.Globalization.CultureInfo.CurrentUICulture) as string;
            }

            if (result.Length == 0)
            {
                return id;
            }

            return result;
        }

        /// <summary>
        /// Gets element from localization xml
        /// </summary>
        /// <param name="id">Id of the element</param>
        /// <returns>Returns XmlElement if succeed, otherwise returns null</returns>
        private XmlElement GetElement(String id)
        {
            XmlElement result = null;

            try
            {
                // The id is appended to the XPath as it is, for example
                // "STRING_TABLE/STRINGS/btnOk". An id that is not a valid XPath step throws and is
                // logged below.
                String xpath = localizationProvider_.XPath + "/" + id;
                XmlDocument doc = localizationProvider_.Document;
                // Takes only the first match; a matched node that is not an element becomes null
                // through the cast.
                result = doc.SelectSingleNode(xpath) as XmlElement;
            }
            catch (Exception ex)
            {
                // Failures, including a call before the provider is initialized, are logged at
                // info level and yield null, which the callers turn into the id.
                Logger.Current.Info(ex.Message);
            }

            return result;
        }

        #endregion

    }

}
