/*
 * Builds the language-specific path of the licence text under the working directory and reads that
 * file using the current code page's encoding. The path and content are rebuilt on every request,
 * and the last good content is kept for when a read fails.
 */
using System;
using System.IO;
using System.Text;
using PackagingUtility.App.Common;

namespace PackagingUtility.App.Models
{
    public class LicenseModel
    {        
        #region class memebers       

        /// <summary>
        /// Holds the last content read; it is returned unchanged when a later read fails, and
        /// starts out empty.
        /// </summary>
        string eulaContent_ = "";
        string eulaPath_ = "";
        #endregion

        #region Constructor
        
        /// <summary>
        /// Private, so Current is the only creator.
        /// </summary>
        LicenseModel()
        {
        }
        #endregion

        #region file handlers

        /// <summary>
        /// Function to create the path for PCU EULA
        /// </summary>
        /// <returns>EULA path</returns>
        private string GetEULAPath()
        {
            using (new ApiLogger())
            {
                try
                {
                    string strStartupPath = System.IO.Directory.GetCurrentDirectory();
                    eulaPath_ = strStartupPath + "\\Notices\\EULA\\";
                    // Example: with working directory C:\Tool and language name L, the path is
                    // C:\Tool\Notices\EULA\EULA_L.txt.
                    eulaPath_ = eulaPath_ + "EULA_" + LocalizationModel.Current.LanguageName + ".txt";
                }
                catch (Exception e)
                {
                    Logger.Current.Info("Error in GetEULAPath = " + e.Message);
                }
                return eulaPath_;
            }

        }

        /// <summary>
        /// Singleton Object Retriever
        /// </summary>
        public static LicenseModel Current
        {
            get
            {
                lock (lockobj_)
                {
                    if (instance_ == null)
                    {
                        instance_ = new LicenseModel();
                    }
                    return instance_;
                }
            }
        }

        /// <summary>
        /// Function to read the EULAcontent
        /// </summary>
        /// <returns>Eula</returns>
        public string GetEULAContent()
        {
            using (new ApiLogger())
            {
                try
                {
                    string filePath = GetEULAPath();
                    // The encoding follows the current code page; a missing file or an unsupported
                    // code page throws and is caught below.
                    eulaContent_ = File.ReadAllText(filePath, Encoding.GetEncoding(LocalizationModel.Current.CurrentCodePage));
                }
                catch (Exception e)
                {
                    Logger.Current.Info("Error in reading eula file. Error = " + e.Message);
                }
                // After a failed read this is the text from the last successful read, or empty if
                // no read has succeeded yet.
                return eulaContent_;
            }

        }

        #endregion

        private static LicenseModel instance_ = null;

        /// <summary>
        /// static lock handler
        /// </summary>
        private static readonly object lockobj_ = new object();
    }
}
