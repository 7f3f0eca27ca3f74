/*
 * Exercises the logging setup with a fresh temporary folder set as XDG_DATA_HOME, which .NET on
 * Unix uses as the local application data folder, and with the PE file-io factories registered.
 * Each test writes or leaves out PrtExtLogger.cfg, starts a new session so the settings are read
 * again, logs, and then inspects the files under PrtExtLogs. Dispose restores the variable and
 * starts another session so that later tests don't keep these settings.
 */
using System;
using System.IO;
using System.Linq;
using Tortadex.Common;
using Tortadex.Common.Diagnostics;
using Tortadex.PrinterExtension;
using Xunit;

namespace PrinterExtension.Tests
{
    /// <summary>
    /// Logging as Startup registers it: LoggerFileIoPe writes PrtExtLogs/*.log and DiagFileIoPe reads
    /// PrtExtLogger.cfg, both under the local application data folder (XDG_DATA_HOME here).
    /// </summary>
    public class LoggingTests : IDisposable
    {
        /// <summary>
        /// A unique folder for each test instance keeps other tests' log files out of LogFiles.
        /// </summary>
        private readonly string _appData = Path.Combine(Path.GetTempPath(), "pe-log-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Kept so that Dispose can put the variable back.
        /// </summary>
        private readonly string _oldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public LoggingTests()
        {
            Directory.CreateDirectory(_appData);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _appData);
            AppSpecificFactory.SetFactory<ILoggerFileIo>(() => new LoggerFileIoPe());
            AppSpecificFactory.SetFactory<IDiagFileIo>(() => new DiagFileIoPe());
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _oldDataHome);
            SessionManager.StartNewSession();
        }

        private void WriteConfig(params string[] settings)
        {
            // Each setting is Key=Value split at '='. Keys keep the caller's spelling, because the
            // test checks mixed-case keys.
            string items = string.Concat(settings.Select(s => s.Split('=')).Select(kv => "<Setting><Key>" + kv[0] + "</Key><Value>" + kv[1] + "</Value></Setting>"));
            File.WriteAllText(Path.Combine(_appData, "PrtExtLogger.cfg"),
                "<DiagnosticSettings xmlns=\"http://schemas.datacontract.org/2004/07/Tortadex.Common.Diagnostics\"><Settings>" + items + "</Settings></DiagnosticSettings>");
            // The new session makes the settings file take effect.
            SessionManager.StartNewSession();
        }

        private string[] LogFiles()
        {
            string dir = Path.Combine(_appData, "PrtExtLogs");
            // A missing folder gives an empty array, which is how the no-settings test sees that
            // nothing was written.
            return Directory.Exists(dir) ? Directory.GetFiles(dir, "PrtExt.*.log") : new string[0];
        }

        private string ReadLog()
        {
            // FileShare.ReadWrite lets the file open while the logger may still hold it for
            // writing. Single requires exactly one log file.
            using (var stream = new FileStream(LogFiles().Single(), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void SettingsFileSwitchesLoggingAndLevelsUnderAnySpelling()
        {
            // Keys and values come in varying case, such as DEBUG and True.
            WriteConfig("Logging=True", "WaitForDebugger=true", "DEBUG=true", "Warn=false");

            // Enter prefixes "+ " and the calling method's name, as the first log assertion
            // expects.
            Log.Enter("id {0}", 7L);
            Log.Msg(LogLevel.debug, "debug {0} {1}", 42, "on");
            Log.Msg(LogLevel.Warning, "warned");
            Log.Msg(LogLevel.Trace, "traced");
            // The exception is appended after the formatted message as "Exception=" followed by
            // the exception text.
            Log.Exception(LogLevel.ERROR, new InvalidOperationException("boom"), "while {0}", "saving");
            Log.Exit();

            Assert.True(DiagSettings.IsWaitForDebuggerOn);
            string log = ReadLog();
            Assert.Contains("+ SettingsFileSwitchesLoggingAndLevelsUnderAnySpelling: id 7", log);
            Assert.Contains("debug 42 on", log);
            Assert.Contains("while saving Exception=System.InvalidOperationException: boom", log);
            Assert.DoesNotContain("warned", log);   // "Warn" switched Warning off
            Assert.DoesNotContain("traced", log);   // Verbose is off by default
        }

        [Fact]
        public void WithoutSettingsNothingIsLogged()
        {
            // The fresh folder has no PrtExtLogger.cfg, so the new session finds logging off and
            // no log folder is created.
            SessionManager.StartNewSession();

            Log.Msg(LogLevel.Error, "lost");

            Assert.False(DiagSettings.IsLoggingOn);
            Assert.Empty(LogFiles());
        }
    }
}
