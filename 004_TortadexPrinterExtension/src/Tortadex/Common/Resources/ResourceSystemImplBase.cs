using System;
using System.Globalization;
using System.IO;

using Tortadex.Common.Diagnostics;
using Tortadex.Resources.Properties;

namespace Tortadex.Common.Resources
{
    /// <summary>
    /// Returns localized strings for the UI (from Resources.dll) and finds culture-specific files.
    /// The program supplies the file test, the culture and its folder.
    /// </summary>
    public abstract class ResourceSystemImplBase : IResourceSystemImpl
    {
        protected abstract bool FileExists(string path);

        protected abstract CultureInfo GetCurrentCulture();

        protected abstract string GetExecutingDirName();

        /// <summary>
        /// Returns a localized string, or empty when the key has none.
        /// </summary>
        public virtual string GetString(string key)
        {
            String result = key;
            try
            {
                result = Strings.ResourceManager.GetString(key, GetCurrentCulture());
                if (result == null)
                {
                    Log.Msg(LogLevel.Verbose, "No string for key={0}", key);
                    result = String.Empty;
                }
            }
            catch (Exception e)
            {
                Log.Exception(LogLevel.Error, e, "Cannot get string {0}", key);
            }

            return result;
        }

        /// <summary>
        /// Returns the path of a file in the folder of the current UI culture or one of its parents
        /// (eg en-US, en, then the invariant culture: the program's folder itself), or empty if not found.
        /// </summary>
        public virtual string GetFilePath(string relativeFile, UriKind kind)
        {
            Log.Enter("file={0}, kind={1}", relativeFile, kind);

            string executingDirectory = GetExecutingDirName();
            CultureInfo culture = GetCurrentCulture();

            while (true)
            {
                string path = Path.Combine(executingDirectory, culture.Name, relativeFile);
                if (FileExists(path))
                {
                    string found = (kind == UriKind.Relative) ? Path.Combine(culture.Name, relativeFile) : path;
                    Log.Exit("Success! File found: {0}.", found);
                    return found;
                }

                if (Object.ReferenceEquals(culture, CultureInfo.InvariantCulture) || culture.Name.Length == 0)
                {
                    break;
                }

                culture = culture.Parent;
            }

            Log.Exit("Failure! File Not Found");
            return String.Empty;
        }

        /// <summary>
        /// Returns the current UI culture or its nearest parent for which Resources.dll holds strings, else "en".
        /// </summary>
        public virtual string GetAppLocalization()
        {
            CultureInfo culture = GetCurrentCulture();

            while (!Object.ReferenceEquals(culture, CultureInfo.InvariantCulture) && culture.Name.Length != 0)
            {
                if (Strings.ResourceManager.GetResourceSet(culture, true, false) != null)
                {
                    return culture.Name;
                }

                culture = culture.Parent;
            }

            return "en";
        }
    }
}
