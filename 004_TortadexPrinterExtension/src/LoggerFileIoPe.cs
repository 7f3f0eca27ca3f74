using Tortadex.Common.Diagnostics;
using System;

namespace Tortadex.PrinterExtension
{
    using System.IO;

    /// <summary>
    /// PE GUI needs to implement this interface below. The implementation is different. That's it.
    /// </summary>
    public class LoggerFileIoPe : ILoggerFileIo
    {
        TextWriter _logFile;
        object _lock = new object();
        string _fileName;

        /// <summary>
        /// Open a file for write with AutoFlush. The file, if exists, append the data to the end.
        /// </summary>
        /// <returns></returns>
        public bool Open(string fn, bool autoFlush)
        {
            try
            {
                lock (_lock)
                {
                    if (_logFile != null)
                    {
                        return (fn == _fileName) ? true : false;
                    }

                    string path = Path.Combine(GetLogFilePath(), fn);
                    StreamWriter sw = File.AppendText(path);
                    _logFile = TextWriter.Synchronized(sw);
                    IsAutoFlushOn = autoFlush;
                    _fileName = fn;
                    return true;
                }
            }
            catch (Exception) // any exception return false
            {
            }

            return false;
        }

        /// <summary>
        /// fail if no open file or connection exists
        /// </summary>
        public bool Write(string data)
        {
            try
            {
                lock (_lock)
                {
                    if (_logFile == null)
                    {
                        return false;
                    }
                }
                _logFile.Write(data);
                if (IsAutoFlushOn)
                {
                    _logFile.Flush();
                }
                return true;
            }
            catch (Exception) // any exception return false
            {
            }
            return false;
        }

        /// <summary>
        /// if no connection or data exists, just return
        /// </summary>
        public void Close()
        {
            try
            {
                lock (_lock)
                {
                    _fileName = "";    // whether open or not, clear this

                    if (_logFile == null)
                    {
                        return;
                    }
                    _logFile.Close();
                    _logFile = null;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Read the contents of the diag config file.
        /// </summary>
        /// <returns>contents of the diag config file</returns>
        public string ReadDiagConfig()
        {
            StreamReader sr = null;
            string readContents = "";

            try
            {
                sr = new StreamReader(Path.Combine(FilePath, "PrtExtLogger.cfg"));
                readContents = sr.ReadToEnd();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }

            return readContents;
        }

        /// <summary>
        /// Return LocalApplicationData as a file path
        /// </summary>
        /// <returns></returns>
        string FilePath
        {
            get
            {
                return System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            }
        }


        /// <summary>
        /// Returns the current path if there could not be a new dir created.
        /// </summary>
        /// <returns></returns>
        string GetLogFilePath()
        {
            string sourcPath = FilePath;

            try
            {
                var path = Path.Combine(FilePath, "PrtExtLogs");
                var di = Directory.CreateDirectory(path);
                if (di.Exists)
                {
                    sourcPath = path;
                }
            }
            catch (Exception)
            {
            }

            return sourcPath;
        }

        /// <summary>
        /// Auto flush property
        /// </summary>
        bool IsAutoFlushOn { get; set; }
    }
}
