using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization.Json;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows;

using ConfigurationUtility.LoggingSystem;
using ConfigurationUtility.Utils;

namespace ConfigurationUtility.Resource
{
    /// <summary>
    /// Returns localized strings for the UI.
    /// </summary>
    public sealed class ResourceSystemImpl : IResourceSystemImpl, IDisposable
    {
        ResourceManager _stringManager;
        ResourceManager _stringManagerTortadex;

        private IntPtr _RCLibrary = IntPtr.Zero;

        private const string ChmHelpFileName = "drvcfg.chm";
        private const string ChmHelpFolderName = "driverprofiler";
        private const string ChmHelpTopicTitle = @"print-driver-configuration-utility-overview.html";
        /// <summary>
        /// Returns a localized string.		
        /// </summary>
        public string GetString(string key)
        {
            Log.Enter();
            
            try
            {
                UInt32 id = Convert.ToUInt32(key, CultureInfo.InvariantCulture);
                Log.Exit();
                return GetStringFromCore(id);
            }
            catch (FormatException)
            {
                //Key is a resource key.  Resources.dll contains Key Strings (As Represented below).  All
                // Drv ConfigUtility strings should be using the "STR_" prefix so we can look up strings
                // specific to this application first so they are not duplicates of Core strings.
                Log.Msg(LogLevel.Verbose, "String does not exist in Core");
                if (key.StartsWith("STR_"))
                {
                    Log.Msg(LogLevel.Verbose, "Trying to get String from Local Resource");
                    Log.Exit();
                    return GetStringFromResources(key);
                }
                else
                {
                    Log.Msg(LogLevel.Verbose, "Trying to get String from Tortadex");
                    Log.Exit();
                    return GetStringFromTortadex(key);
                }
                
            }
        }

        // Finalizer for ResourceSystemImpl.
        ~ResourceSystemImpl()
        {
            NativeMethods.FreeLibrary(_RCLibrary);
            _RCLibrary = IntPtr.Zero;
        }

        // Disposer for ResourceSystemImpl.
        public void Dispose()
        {
            NativeMethods.FreeLibrary(_RCLibrary);
            _RCLibrary = IntPtr.Zero;
        }

        //Default Constructor
        public ResourceSystemImpl()
        {
            Log.Enter();

            _stringManager = new ResourceManager("ConfigurationUtility.Resource.Properties.Strings", Assembly.Load(new AssemblyName("ConfigurationUtilityResources")));
            Log.Msg(LogLevel.Verbose, "_stringManager={0}", new object[] { _stringManager });

            _stringManagerTortadex = new ResourceManager("Tortadex.Resources.Properties.Strings", Assembly.LoadFrom(GetExecutingDirName() + @"\Resources.dll"));
            Log.Msg(LogLevel.Verbose, "_stringManagerTortadex={0}", new object[] { _stringManagerTortadex });

            _RCLibrary = NativeMethods.LoadLibraryEx(GetExecutingDirName() + "\\LangDll.dll", IntPtr.Zero, (uint)NativeMethods.LoadLibraryFlags.LOAD_LIBRARY_AS_DATAFILE);
            Log.Msg(LogLevel.Verbose, "_RCLibrary={0}", new object[] { _RCLibrary });

            Log.Exit();
        }


        /// <summary>
        /// Returns a localized string from the assembly resources for Tortadex.
        /// </summary>
        /// <param name="key">String key passed in by caller.</param>
        /// <returns>The localized string.</returns>
        private string GetStringFromTortadex(String key)
        {
            Log.Enter();
            Log.Msg(LogLevel.Verbose, "key={0}", new object[] { key });

            String result = key;
            try
            {
                result = _stringManagerTortadex.GetString(key);
                Log.Msg(LogLevel.Verbose, "result={0}", new object[] { result });
                if (result == null)
                {
                    result = String.Empty;
                }
            }
            catch (Exception e)
            {
                Log.Exception(LogLevel.Error, e, "Cannot Get String From Tortadex");
            }

            Log.Exit();
            return result;
        }

        /// <summary>
        /// Returns a localized string from the print driver core.
        /// </summary>
        /// <param name="id">String id passed in by caller.</param>
        /// <returns>The localized string.</returns>
        private string GetStringFromCore(UInt32 id)
        {
            Log.Enter();
            Log.Msg(LogLevel.Verbose, "id={0}", new object[] { id });

            String result = string.Empty;
            if (_RCLibrary != IntPtr.Zero)
            {
                try
                {
                    StringBuilder sb = new StringBuilder(256);
                    NativeMethods.LoadString(this._RCLibrary, id, sb, sb.Capacity);
                    result = sb.ToString();
                    Log.Msg(LogLevel.Verbose, "result={0}", new object[] { result });
                }
                catch (Exception e)
                {
                    Log.Exception(LogLevel.Error, e, "Cannot Get String From Core");
                }
            }

            Log.Exit();
            return result;
        }

        /// <summary>
        /// Returns a localized string from the assembly resources.
        /// </summary>
        /// <param name="key">String key passed in by caller.</param>
        /// <returns>The localized string.</returns>
        private string GetStringFromResources(String key)
        {
            Log.Enter();
            Log.Msg(LogLevel.Verbose, "key={0}", new object[] { key });

            String result = key;
            try
            {
                result = _stringManager.GetString(key);
                Log.Msg(LogLevel.Verbose, "result={0}", new object[] { result });
                if (result == null)
                {
                    result = String.Empty;
                }
            }
            catch (Exception e)
            {
                Log.Exception(LogLevel.Error, e, "Cannot Get String From Local Resource");
            }

            Log.Exit();
            return result;

        }

        /// <summary>
        /// Launches the help content for the application.
        /// </summary>
        /// <remarks>
        /// Implementation searches executing directories for localized help files
        /// based on the current UI Culture or one of its parents (eg en-US->en).  
        /// 
        /// If the project is being localized, each language's help file needs to 
        /// be added into the corresponding folder for resoving the correct culture
        /// specific help file.
        /// </remarks>
        /// <returns>bool value if the help was able to be launched</returns>
        public bool LaunchHelp()
        {
            try
            {
                Log.Enter();

                String helpFile = GetHelpFilePath(UriKind.Absolute);
                Log.Msg(LogLevel.Verbose, "HelpFilePath={0}", new object[] { helpFile });

                // If help isn't found then return without attempting to launch it.
                if (!System.IO.File.Exists(helpFile))
                {
                    Log.Msg(LogLevel.Error, "Help CHM not found.  Unable to launch help.");
                    MessageBox.Show(String.Format(ResourceSystem.GetString("HelpTopicNotFound"), ""), ResourceSystem.GetString("HelpLabel"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    Log.Exit();
                    return false;
                }

                System.Windows.Forms.Help.ShowHelp(null, helpFile, System.Windows.Forms.HelpNavigator.Topic, ChmHelpTopicTitle);


                Log.Exit();
                return true;
            }
            catch (Exception e)
            {
                Log.Exception(LogLevel.Error, e, "Help System failed to launch external help.");
                Log.Exit();
                return false;
            }
        }

        /// <summary>
        /// Helper method for getting the help file path.
        /// </summary>
        /// <param name="kind">Uri kind (absolute or relative is performed)</param>
        /// <returns>help file path string</returns>
        private string GetHelpFilePath(UriKind kind = UriKind.Absolute)
        {
            Log.Enter();
            Log.Msg(LogLevel.Verbose, "kind={0}", new object[] { kind });

            String localizedHelpFilePath = String.Empty;

            try
            {

                localizedHelpFilePath = GetLocalizedHelpFilePath(ChmHelpFileName, kind);
                Log.Msg(LogLevel.Verbose, "LocalizedHelpFilePath = '{0}'.", new object[] { localizedHelpFilePath });

            }
            catch (FileNotFoundException e)
            {
                Log.Exception(LogLevel.Error, e, "Error in trying to get Help File");
            }


            Log.Exit();
            return localizedHelpFilePath;
        }

        /// <summary>
        /// Returns the localized help file path or empty if not found.
        /// </summary>
        /// <param name="filename">The CHM file to search for in the executing directory.</param>
        /// <returns>Localized Path of the chm HELP file.</returns>
        private string GetLocalizedHelpFilePath(string filename, UriKind kind)
        {
            // Steps for Searching:
            // 1) <Executing Directory>\<UICulture Name>
            // 2) <Executing Directory>\<UICulture Name (Parent)>
            // ...  Repeat 1&2 in loop until the invariant culture was tried or the file is found.

            Log.Enter();
            Log.Msg(LogLevel.Verbose, "kind={0}", new object[] { kind });

            string fileToFind = null;
            bool isRoot = false;

            // Get the executing directory.
            string executingDirectory = GetExecutingDirName();
            Log.Msg(LogLevel.Verbose, "executingDirectoryName = '{0}'.", new object[] { executingDirectory });

            // Get our current culture.
            CultureInfo currentCulture = GetCurrentCulture();
            Log.Msg(LogLevel.Verbose, "Current Culture = '{0}'.", new object[] { currentCulture.Name });

            while (!isRoot)
            {
                // Search for a file in that directory.
                fileToFind = GetCultureSpecificFile(executingDirectory, currentCulture, filename, kind);
                if (fileToFind != string.Empty)
                {
                    Log.Exit("Success! File found: {0}.", new object[] { fileToFind });
                    return fileToFind;
                }

                if (currentCulture == CultureInfo.InvariantCulture)
                {
                    Log.Msg(LogLevel.Verbose, "Invariant failed.");
                    isRoot = true;
                }

                currentCulture = currentCulture.Parent;
            }

            Log.Exit("Failure! File Not Found");
            return string.Empty;
        }

        /// <summary>
        /// Returns a the executing directory, the culture and the file name of a file if it exists, otherwise string.Empty.
        /// </summary>
        /// <param name="execDir">Path to the executing directory.</param>
        /// <param name="culture">Culture information to be added into file path.</param>
        /// <param name="file">File to be added to the path.</param>
        /// <param name="kind">Uri kind (absolute or relative is performed)</param>
        /// <returns>A file if it exists, otherwise String.Empty.</returns>
        private string GetCultureSpecificFile(string execDir, System.Globalization.CultureInfo culture, string file, UriKind kind)
        {
            Log.Enter();
            Log.Msg(LogLevel.Verbose, "Current Culture = '{0}'.", new object[] { culture.Name });

            // Get the file path.
            string path = CreatePath(execDir, culture, file, UriKind.Absolute);
            Log.Msg(LogLevel.Verbose, "Trying file '{0}'.", new object[] { path });

            if (System.IO.File.Exists(path))
            {
                if (kind == UriKind.Relative)
                {
                    Log.Exit();
                    return CreatePath(execDir, culture, file, UriKind.Relative);
                }

                Log.Exit();
                return path;
            }

            Log.Exit();
            return String.Empty;
        }

        /// <summary>
        /// Retrieves the directory that contains the executing assembly.
        /// </summary>
        /// <returns>Returns the directory path that contains the executing assembly</returns>
        private string GetExecutingDirName()
        {
            Log.Enter();

            System.IO.FileInfo fileInfo = new System.IO.FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
            Log.Msg(LogLevel.Verbose, "Assembly Directory Name '{0}'.", new object[] { fileInfo.DirectoryName });

            Log.Exit();
            return fileInfo.DirectoryName;
        }

        /// <summary>
        /// Returns the current culture.
        /// </summary>
        /// <returns>The current Culture Information</returns>
        private CultureInfo GetCurrentCulture()
        {
            return Thread.CurrentThread.CurrentUICulture;
        }

        /// <summary>
        /// Returns the localized file path based on the passed in arguments.
        /// </summary>
        /// <param name="execDir">Path to the executing directory.</param>
        /// <param name="culture">Culture information to be added into file path.</param>
        /// <param name="file">File to be added to the path.</param>
        /// <param name="kind">Defines whether the file path is relative or absolute.</param>
        /// <returns>The relative path for a relative kind, otherwise the absolute path.</returns>
        private string CreatePath(string execDir, CultureInfo culture, string file, UriKind kind)
        {
            Log.Enter();

            // This is not an absolute Uri.  Return the culture + filename.
            if (kind == UriKind.Relative)
            {
                Log.Exit();
                return String.Format(@"{0}\{1}", culture.Name, file);
            }

            // Otherwise, return the path info combined with the file.
            Log.Exit();
            return String.Format(@"{0}\{1}\{2}", execDir, culture.Name, file);
        }
    }
}
