namespace Tortadex.Common.Help
{
    public interface IHelpSystemImpl
    {
        /// <summary>
        /// Returns the topic of a help id (its localized description).
        /// </summary>
        HelpTopic GetHelpTopic(long id);

        /// <summary>
        /// Launches a topic in the help viewer; -1 is the help contents. Returns whether it was launched.
        /// </summary>
        bool LaunchHelpTopic(long id = -1);
    }
}
