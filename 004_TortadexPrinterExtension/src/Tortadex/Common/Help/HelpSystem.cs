namespace Tortadex.Common.Help
{
    /// <summary>
    /// HelpSystem central access
    /// </summary>
    public static class HelpSystem
    {
        /// <summary>
        /// The implementation registered with AppSpecificFactory, made on first use.
        /// </summary>
        static IHelpSystemImpl _system;

        static IHelpSystemImpl Impl
        {
            get
            {
                if (_system == null)
                {
                    _system = AppSpecificFactory.Make<IHelpSystemImpl>();
                }
                return _system;
            }
        }

        /// <summary>
        /// Returns the topic (description) of a help id.
        /// </summary>
        public static HelpTopic GetHelpTopic(long id)
        {
            return Impl.GetHelpTopic(id);
        }

        /// <summary>
        /// Launches a topic in the help viewer; -1 is the help contents.
        /// </summary>
        public static bool LaunchHelpTopic(long id = -1)
        {
            return Impl.LaunchHelpTopic(id);
        }
    }
}
