namespace ConfigurationUtility.Resource
{
    using System.Text;
    using ConfigurationUtility.Framework;

    /// <summary>
    /// ResourceSystem central access
    /// </summary>
    public static class ResourceSystem
    {
        /// <summary>
        /// Local class which implement ResourceSystem interface
        /// Singleton instance of ResourceSystemImpl to access resources
        /// </summary>
        static IResourceSystemImpl _system = CreateResourceSystem();
        /// <summary>
        /// Create resource system using AppSpecificFactory
        /// </summary>
        /// <returns></returns>
        static IResourceSystemImpl CreateResourceSystem()
        {
            return AppSpecificFactory.Make<IResourceSystemImpl>();
        }

        /// <summary>
        /// Gets value for resource
        /// </summary>
        /// <param name="key">Resource key</param>
        /// <returns>The value for corresponding resource key</returns>
        public static string GetString(string key)
        {
            return _system.GetString(key);
        }

        /// <summary>
        /// Method to launch help as per help.config xml data.
        /// </summary>
        /// <returns></returns>
        public static bool LaunchHelp()
        {
            return _system.LaunchHelp();
        }
    }
}
