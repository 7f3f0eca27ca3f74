/*
 * Writes log text to one append-mode file at a time. The file goes in a PdcuLogs folder under
 * local application data, or in that folder itself when the subfolder cannot be created. Open must
 * succeed before Write returns true, and Close clears the state so Open can take another name.
 * Every method swallows exceptions and reports failure through its return value or by doing
 * nothing.
 */
using ConfigurationUtility.LoggingSystem;
using System;
using System.IO;

namespace ConfigurationUtility
{
    public class LoggerFileIoPdcu : ILoggerFileIo
    {
        private TextWriter _logFile;
        private string _fileName;
        private object _lock = new object();

        public bool Open(string fn, bool autoFlush)
        {
            try
            {
                lock (_lock)
                {
                    // While a file is open, reopening the same name succeeds without doing
                    // anything, and any other name fails until Close is called.
                    if (_logFile != null)
                    {
                        if (fn == _fileName)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }

                    StreamWriter logFile = File.AppendText(Path.Combine(GetLogFilePath(), fn));
                    // The synchronized wrapper lets Write call the writer outside the lock.
                    _logFile = TextWriter.Synchronized(logFile);
                    IsAutoFlushOn = autoFlush;
                    _fileName = fn;
                    return true;
                }
            }
            catch (Exception)
            {
                //ignore
            }
            return false;
        }

        public bool Write(string data)
        {
            try
            {
                lock (_lock)
                {
                    // Only the null check is under the lock. The write and flush go through the
                    // synchronized writer.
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
            catch (Exception)
            {
                //ignore
            }
            return false;
        }

        public void Close()
        {
            try
            {
                lock (_lock)
                {
                    // The name is cleared even when no file is open.
                    _fileName = "";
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
                //ignore
            }
        }

        public string ReadDiagConfig()
        {
            StreamReader streamReader = null;
            string fileText = "";
            try
            {
                // Reads the same file as DiagFileIoPdcu.ReadConfig, but without taking a lock.
                streamReader = new StreamReader(Path.Combine(FilePath, "PdcuLogger.cfg"));
                fileText = streamReader.ReadToEnd();
            }
            catch (Exception)
            {
                //Do nothing, logger might not 
            }

            if (streamReader != null) streamReader.Close();

            return fileText;
        }

        private string FilePath
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData); }
        }

        private string GetLogFilePath()
        {
            string pdcuFilesDir = FilePath;
            try
            {
                string pdcuLogsDir = Path.Combine(FilePath, "PdcuLogs");
                // CreateDirectory returns the existing folder when it is already there, so this
                // check also passes on every later run.
                if (Directory.CreateDirectory(pdcuLogsDir).Exists)
                {
                    pdcuFilesDir = pdcuLogsDir;
                }
            }
            catch (Exception)
            {
                //ignore
            }

            return pdcuFilesDir;
        }

        private bool IsAutoFlushOn { get; set; }
    }
}
