/*
 * Reads the logger configuration text from PdcuLogger.cfg in the local application data folder. It
 * returns an empty string when the file cannot be opened or read, and the lock stops two calls on
 * one instance from reading at once.
 */
using System;
using System.IO;
using ConfigurationUtility.LoggingSystem;

namespace ConfigurationUtility
{
    public class DiagFileIoPdcu : IDiagFileIo
    {
        private object _lock = new object();

        public string ReadConfig()
        {
            StreamReader streamReader = null;
            string fileText = "";
            try
            {
                lock (_lock)
                {
                    streamReader = new StreamReader(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PdcuLogger.cfg"));
                    fileText = streamReader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                //Do nothing, logger might not 
            }

            if (streamReader != null) streamReader.Close();

            return fileText;
        }
    }
}
