namespace Tortadex.PrinterExtension
{
    using Tortadex.Common.Diagnostics;
    using System;
    using System.IO;

    /// <summary>
    /// driver needs to implement this interface
    /// </summary>
    public class DiagFileIoPe : IDiagFileIo
    {
        object _lock = new object();

        /// <summary>
        /// Read the contents of the diag config file.
        /// </summary>
        /// <returns>contents of the diag config file</returns>
        public string ReadConfig()
        {
            StreamReader sr = null;
            string readContents = "";

            try
            {
                lock (_lock)
                {
                    string folder = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    sr = new StreamReader(Path.Combine(folder, "PrtExtLogger.cfg"));
                    readContents = sr.ReadToEnd();
                }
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
    }
}
