namespace Tortadex.Common.Diagnostics
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// The diagnostics settings, read once through the application's IDiagFileIo (PrtExtLogger.cfg):
    /// a DataContract dictionary of name/bool pairs, e.g.
    /// &lt;DiagnosticSettings xmlns="http://schemas.datacontract.org/2004/07/Tortadex.Common.Diagnostics"&gt;
    /// &lt;Settings&gt;&lt;Setting&gt;&lt;Key&gt;Logging&lt;/Key&gt;&lt;Value&gt;true&lt;/Value&gt;&lt;/Setting&gt;...&lt;/Settings&gt;&lt;/DiagnosticSettings&gt;.
    /// Keys: WaitForDebugger, Logging, ThreadId, IndentPerThread and any LogLevel name.
    /// </summary>
    public static class DiagSettings
    {
        // Lazy loading object of the settings.
        private static SessionBoundLazy<IDiagSettings> _settings = new SessionBoundLazy<IDiagSettings>(LoadSettings);

        /// <summary>
        /// Gets a value indicating whether on not WaitForDebugger is on.
        /// </summary>
        public static bool IsWaitForDebuggerOn
        {
            get { return _settings.Instance.IsWaitForDebuggerOn; }
        }

        /// <summary>
        /// Gets a value indicating whether logging is on for this instance.
        /// </summary>
        public static bool IsLoggingOn
        {
            get { return _settings.Instance.IsLoggingOn; }
        }

        /// <summary>
        /// Gets a value indicating whether to include the thread Id in the log.
        /// </summary>
        public static bool IsThreadIdOn
        {
            get { return _settings.Instance.IsThreadIdOn; }
        }

        /// <summary>
        /// Gets a value indicating whether method indentation should be thread specific.
        /// </summary>
        public static bool IsIndentPerThreadOn
        {
            get { return _settings.Instance.IsIndentPerThreadOn; }
        }

        /// <summary>
        /// Gets the dictionary of on/off for each log level.
        /// </summary>
        public static ReadOnlyDictionary<LogLevel, bool> Levels
        {
            get { return _settings.Instance.Levels; }
        }

        /// <summary>
        /// The main name of a level (the enum holds several spellings of some levels).
        /// </summary>
        public static string LevelName(LogLevel level)
        {
            return DiagSettingsImpl.LevelNames[level];
        }

        private static IDiagSettings LoadSettings()
        {
            return new DiagSettingsImpl();
        }

        public interface IDiagSettings
        {
            bool IsWaitForDebuggerOn { get; }

            bool IsLoggingOn { get; }

            bool IsThreadIdOn { get; }

            bool IsIndentPerThreadOn { get; }

            ReadOnlyDictionary<LogLevel, bool> Levels { get; }
        }

        private class DiagSettingsImpl : IDiagSettings
        {
            /// <summary>
            /// Collection of diagnostics name/value pairs.
            /// </summary>
            [CollectionDataContract(Name = "Settings", ItemName = "Setting")]
            private class DiagSettingsSerialized : Dictionary<string, bool>
            {
            }

            /// <summary>
            /// Diagnostics settings.
            /// </summary>
            [DataContract(Name = "DiagnosticSettings")]
            private class DiagnosticSettings
            {
                [DataMember(Name = "Settings")]
                private DiagSettingsSerialized _diagSettingsStore = new DiagSettingsSerialized();

                public DiagSettingsSerialized DiagSettingsStore
                {
                    get { return _diagSettingsStore; }
                }
            }

            public bool IsWaitForDebuggerOn { get; private set; }

            public bool IsLoggingOn { get; private set; }

            public bool IsThreadIdOn { get; private set; }

            public bool IsIndentPerThreadOn { get; private set; }

            public ReadOnlyDictionary<LogLevel, bool> Levels { get; private set; }

            private const string _waitForDebuggerTag = "WaitForDebugger";
            private const string _loggingTag = "Logging";
            private const string _threadIdTag = "ThreadId";
            private const string _indentPerThreadTag = "IndentPerThread";
            private const string _true = "true";
            private const string _false = "false";

            // The main name of each level.
            internal static readonly Dictionary<LogLevel, string> LevelNames = new Dictionary<LogLevel, string>()
            {
                { LogLevel.Critical, "Critical" },
                { LogLevel.External, "External" },
                { LogLevel.Info, "Info" },
                { LogLevel.Error, "Error" },
                { LogLevel.Warning, "Warning" },
                { LogLevel.EntryExit, "EntryExit" },
                { LogLevel.Debug, "Debug" },
                { LogLevel.Verbose, "Verbose" },
                { LogLevel.Performance, "Performance" }
            };

            // The default on/off setting for each log level.
            private static Dictionary<LogLevel, bool> _defaultLevels = new Dictionary<LogLevel, bool>()
            {
                { LogLevel.Critical, true },
                { LogLevel.External, true },
                { LogLevel.Info, true },
                { LogLevel.Error, true },
                { LogLevel.Warning, true },
                { LogLevel.EntryExit, true },
                { LogLevel.Debug, false },
                { LogLevel.Verbose, false },
                { LogLevel.Performance, false }
            };

            public DiagSettingsImpl()
            {
                IsWaitForDebuggerOn = false;
                IsLoggingOn = false;
                IsThreadIdOn = true;
                IsIndentPerThreadOn = true;
                Levels = new ReadOnlyDictionary<LogLevel, bool>(_defaultLevels);

                try
                {
                    string diagSettings = AppSpecificFactory.Make<IDiagFileIo>().ReadConfig();

                    if (string.IsNullOrEmpty(diagSettings))
                    {
                        return;
                    }

                    // Make sure the data contract serializer parses the boolean values in any case.
                    diagSettings = Regex.Replace(diagSettings, _true, _true, RegexOptions.IgnoreCase);
                    diagSettings = Regex.Replace(diagSettings, _false, _false, RegexOptions.IgnoreCase);

                    using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(diagSettings)))
                    {
                        DataContractSerializer serializer = new DataContractSerializer(typeof(DiagnosticSettings));
                        DiagSettingsSerialized dictionary = ((DiagnosticSettings)serializer.ReadObject(stream)).DiagSettingsStore;

                        if (dictionary == null)
                        {
                            return;
                        }

                        bool value;
                        if (dictionary.TryGetValue(_waitForDebuggerTag, out value))
                        {
                            IsWaitForDebuggerOn = value;
                        }

                        if (dictionary.TryGetValue(_loggingTag, out value))
                        {
                            IsLoggingOn = value;
                        }

                        if (dictionary.TryGetValue(_threadIdTag, out value))
                        {
                            IsThreadIdOn = value;
                        }

                        if (dictionary.TryGetValue(_indentPerThreadTag, out value))
                        {
                            IsIndentPerThreadOn = value;
                        }

                        // A level may be named by any of its spellings.
                        var levels = new Dictionary<LogLevel, bool>(_defaultLevels);
                        foreach (KeyValuePair<string, bool> setting in dictionary)
                        {
                            LogLevel level;
                            if (Enum.TryParse(setting.Key, false, out level) && levels.ContainsKey(level))
                            {
                                levels[level] = setting.Value;
                            }
                        }

                        Levels = new ReadOnlyDictionary<LogLevel, bool>(levels);
                    }
                }
                catch (Exception)
                {
                    // No readable settings: the defaults stay (logging off).
                }
            }
        }
    }
}
