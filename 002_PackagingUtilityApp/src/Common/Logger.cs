using System;
using System.IO;
using System.Text;
using Microsoft.Win32;
using PackagingUtility.App.Models;

namespace PackagingUtility.App.Common
{
    /// <summary>
    /// File logger of the program. Its settings are read once by Initalize from the registry key
    /// Constants.LOG_REG_PATH (with the OEM of ConfigData.xml): LogLevel (0 Info, 1 Warn, 2 Error,
    /// 3 Fatal; default Error) and LogFile (default %TEMP%\PackagingUtility.log). Nothing is written
    /// before Initalize. Info also writes the call trace of ApiLogger, indented by call depth.
    /// </summary>
    public class Logger
    {
        private static Logger instance_ = null;
        private static readonly object lockObj_ = new object();

        private LogLevel level_ = LogLevel.Error;
        private string logFile_ = null;
        private int depth_ = 0;

        private Logger()
        {
        }

        public static Logger Current
        {
            get
            {
                lock (lockObj_)
                {
                    if (instance_ == null)
                    {
                        instance_ = new Logger();
                    }
                    return instance_;
                }
            }
        }

        public bool Initalize()
        {
            string file = Path.Combine(Path.GetTempPath(), "PackagingUtility.log");
            try
            {
                string key = String.Format(Constants.LOG_REG_PATH, ConfigDataModel.Current.GetValue("OEM"));
                object level = Registry.GetValue(key, "LogLevel", null);
                if (level is int && Enum.IsDefined(typeof(LogLevel), (int)level))
                {
                    level_ = (LogLevel)(int)level;
                }
                string path = Registry.GetValue(key, "LogFile", null) as string;
                if (!String.IsNullOrEmpty(path))
                {
                    file = path;
                }
            }
            catch (Exception)
            {
                // no registry here, or no key: the defaults stay
            }
            lock (lockObj_)
            {
                logFile_ = file;
            }
            return true;
        }

        public void Info(string format, params object[] args)
        {
            Write(LogLevel.Info, format, args);
        }

        public void Error(string format, params object[] args)
        {
            Write(LogLevel.Error, format, args);
        }

        public void Fatal(string format, params object[] args)
        {
            Write(LogLevel.Fatal, format, args);
        }

        public void LogApi(string api)
        {
            Write(LogLevel.Info, api, null);
        }

        public void IncreaseDepth()
        {
            lock (lockObj_)
            {
                depth_++;
            }
        }

        public void DecreaseDepth()
        {
            lock (lockObj_)
            {
                if (depth_ > 0)
                {
                    depth_--;
                }
            }
        }

        private void Write(LogLevel level, string format, object[] args)
        {
            lock (lockObj_)
            {
                if (logFile_ == null || level < level_)
                {
                    return;
                }

                string message = format ?? "";
                if (args != null && args.Length > 0)
                {
                    try
                    {
                        message = String.Format(format, args);
                    }
                    catch (FormatException)
                    {
                        message = format + " " + String.Join(", ", args);
                    }
                }

                StringBuilder line = new StringBuilder();
                line.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                line.Append(" [").Append(level).Append("] ");
                line.Append(' ', depth_ * 2);
                line.Append(message);
                try
                {
                    File.AppendAllText(logFile_, line.ToString() + Environment.NewLine);
                }
                catch (Exception)
                {
                    // a log that cannot be written must not stop the program
                }
            }
        }
    }
}
