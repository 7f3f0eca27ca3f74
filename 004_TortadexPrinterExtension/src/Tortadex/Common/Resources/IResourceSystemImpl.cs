/*
 * Looks up localized strings by key and finds culture-specific files next to the program.
 */
using System;

namespace Tortadex.Common.Resources
{
    public interface IResourceSystemImpl
    {
        /// <summary>
        /// Returns the localized string of a key.
        /// </summary>
        string GetString(string key);

        /// <summary>
        /// Returns the path of a culture-specific file next to the program, or empty if none is found.
        /// </summary>
        string GetFilePath(string relativeFile, UriKind kind);

        /// <summary>
        /// Returns the name of the culture the program is localized for.
        /// </summary>
        string GetAppLocalization();
    }
}
