namespace ConfigurationUtility.LoggingSystem
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Text.RegularExpressions;

    public static class DiagSettings
    {
        /// <summary>
        /// Gets a value indicating whether on not WaitForDebugger is on.
        /// </summary>
        public static bool IsWaitForDebuggerOn
        {
            get
            {
                return _settings.Instance.IsWaitForDebuggerOn;
            }
        }

        /// <summary>
        /// Gets a value indicating whether logging is on for this instance.
        /// </summary>
        public static bool IsLoggingOn
        {
            get
            {
                return _settings.Instance.IsLoggingOn;
            }
        }

        /// <summary>
        /// Gets a value indicating whether not to include the process thread Id in the log.
        /// </summary>
        public static bool IsThreadIdOn
        {
            get
            {
                return _settings.Instance.IsThreadIdOn;
            }
        }

        /// <summary>
        /// Gets a value indicating whether method indentation should be thread specific.
        /// </summary>
        public static bool IsIndentPerThreadOn
        {
            get
            {
                return _settings.Instance.IsIndentPerThreadOn;
            }
        }

        /// <summary>
        /// Gets a value indicating whether logging is on or off for LogDump calls.
        /// </summary>
        public static bool IsLogDumpFilesOn
        {
            get
            {
                return _settings.Instance.IsLogDumpFilesOn;
            }
        }

        /// <summary>
        /// Gets the dictionary of on/off for each log level.
        /// </summary>
        public static ReadOnlyDictionary<LogLevel, bool> Levels
        {
            get
            {
                return _settings.Instance.Levels;
            }
        }

        /// <summary>
        /// Load the diagnostics settings from the diag config file.
        /// </summary>
        /// <returns>Instance class with all settings by tag.</returns>
        private static IDiagSettings LoadSettings()
        {
            return new DiagSettingsImpl();
        }

        // Lazy loading object of the logger instance.
        private static SessionBoundLazy<IDiagSettings> _settings = new SessionBoundLazy<IDiagSettings>(LoadSettings);

        public interface IDiagSettings
        {
            /// <summary>
            /// Gets a value indicating whether on not WaitForDebugger is on.
            /// </summary>
            bool IsWaitForDebuggerOn { get; }

            /// <summary>
            /// Gets a value indicating whether logging is on for this instance.
            /// </summary>
            bool IsLoggingOn { get; }

            /// <summary>
            /// Gets a value indicating whether not to include the process thread Id in the log.
            /// </summary>
            bool IsThreadIdOn { get; }

            /// <summary>
            /// Gets a value indicating whether method indentation is per thread specific or common accross threads.
            /// </summary>
            bool IsIndentPerThreadOn { get; }

            /// <summary>
            /// Gets a value indicating whether logging is on or off for LogDump calls.
            /// </summary>
            bool IsLogDumpFilesOn { get; }

            /// <summary>
            /// Gets the dictionary of each log level and its status.
            /// </summary>
            ReadOnlyDictionary<LogLevel, bool> Levels { get; }
        }

        private class DiagSettingsImpl : IDiagSettings
        {
            #region local class to auto-deserialize from XML to class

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

                /// <summary>
                /// Gets the diagnostics settings collection.
                /// </summary>
                /// <value>The DiagSettingStore.</value>
                public DiagSettingsSerialized DiagSettingsStore
                {
                    get
                    {
                        return _diagSettingsStore;
                    }
                }
            }
            #endregion

            /// <summary>
            /// Gets a value indicating whether to on not WaitForDebugger is on.
            /// </summary>
            public bool IsWaitForDebuggerOn { get; private set; }

            /// <summary>
            /// Gets a value indicating whether logging is on for this instance.
            /// </summary>
            public bool IsLoggingOn { get; private set; }

            /// <summary>
            /// Gets a value indicating whether to include the process' thread Id in the log.
            /// </summary>
            public bool IsThreadIdOn { get; private set; }

            /// <summary>
            /// Gets a value indicating whether method indentation should be thread specific.
            /// </summary>
            public bool IsIndentPerThreadOn { get; private set; }

            /// <summary>
            /// Gets a value indicating whether logging is on or off for LogDump calls.
            /// </summary>
            public bool IsLogDumpFilesOn { get; private set; }

            /// <summary>
            /// Gets the dictionary of on/off for each log level.
            /// </summary>
            public ReadOnlyDictionary<LogLevel, bool> Levels { get; private set; }

            private const string _waitForDebuggerTag = "WaitForDebugger";
            private const string _loggingTag = "Logging";
            private const string _threadIdTag = "ThreadId";
            private const string _indentPerThreadTag = "IndentPerThread";
            private const string _logDumpFilesTag = "LogDumpFiles";
            private const string _true = "true";
            private const string _false = "false";

            // The default on/off setting for each log level.
            private static Dictionary<LogLevel, bool> _defaultLevels = new Dictionary<LogLevel, bool>()
            {
                { LogLevel.Critical, true },
                { LogLevel.External, true },
                { LogLevel.Info, true },
                { LogLevel.Error, true },
                { LogLevel.EntryExit, true },
                { LogLevel.Verbose, false },
                { LogLevel.Performance, false }
            };

            /// <summary>
            /// Initializes a new instance of the <see cref="DiagSettingsImpl"/> class.
            /// </summary>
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

                    if (diagSettings.Length == 0)
                    {
                        return;
                    }

                    // These two replaces are to make sure the data contract serializer will 
                    // properly parse this boolean value.
                    diagSettings = Regex.Replace(diagSettings, _true, _true, RegexOptions.IgnoreCase);
                    diagSettings = Regex.Replace(diagSettings, _false, _false, RegexOptions.IgnoreCase);

                    using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(diagSettings)))
                    {
                        DataContractSerializer serializer = new DataContractSerializer(typeof(DiagnosticSettings));

                        DiagnosticSettings settingsStore = (DiagnosticSettings)serializer.ReadObject(stream);

                        DiagSettingsSerialized dictionary = settingsStore.DiagSettingsStore;

                        if (dictionary != null)
                        {
                            if (dictionary.ContainsKey(_waitForDebuggerTag))
                            {
                                IsWaitForDebuggerOn = dictionary[_waitForDebuggerTag];
                            }

                            if (dictionary.ContainsKey(_loggingTag))
                            {
                                IsLoggingOn = dictionary[_loggingTag];
                            }

                            if (dictionary.ContainsKey(_threadIdTag))
                            {
                                IsThreadIdOn = dictionary[_threadIdTag];
                            }

                            if (dictionary.ContainsKey(_indentPerThreadTag))
                            {
                                IsIndentPerThreadOn = dictionary[_indentPerThreadTag];
                            }

                            if (dictionary.ContainsKey(_logDumpFilesTag))
                            {
                                IsLogDumpFilesOn = dictionary[_logDumpFilesTag];
                            }

                            // Collect the log levels.
                            var levels = new Dictionary<LogLevel, bool>();

                            foreach (LogLevel currLevel in Enum.GetValues(typeof(LogLevel)))
                            {
                                levels.Add(currLevel, _defaultLevels[currLevel]);

                                if (dictionary.ContainsKey(currLevel.ToString()))
                                {
                                    bool b = dictionary[currLevel.ToString()];

                                    levels[currLevel] = b;
                                }
                            }

                            Levels = new ReadOnlyDictionary<LogLevel, bool>(levels);
                        }
                    }
                }
                catch (Exception ex)
                {
                    string str = ex.Message;
                }
            }
        }
    }
}
