namespace Tortadex.Common.Resources
{
    using System;

    /// <summary>
    /// ResourceSystem central access
    /// </summary>
    public static class ResourceSystem
    {
        /// <summary>
        /// The implementation registered with AppSpecificFactory, made on first use.
        /// </summary>
        static IResourceSystemImpl _system;

        static IResourceSystemImpl Impl
        {
            get
            {
                if (_system == null)
                {
                    _system = AppSpecificFactory.Make<IResourceSystemImpl>();
                }
                return _system;
            }
        }

        /// <summary>
        /// Gets value for resource
        /// </summary>
        /// <param name="key">Resource key</param>
        /// <returns>The value for corresponding resource key</returns>
        public static string GetString(string key)
        {
            return Impl.GetString(key);
        }

        /// <summary>
        /// Gets the path of a culture-specific file next to the program.
        /// </summary>
        public static string GetFilePath(string relativeFile, UriKind kind)
        {
            return Impl.GetFilePath(relativeFile, kind);
        }

        /// <summary>
        /// Gets the name of the culture the program is localized for.
        /// </summary>
        public static string GetAppLocalization()
        {
            return Impl.GetAppLocalization();
        }
    }
}
