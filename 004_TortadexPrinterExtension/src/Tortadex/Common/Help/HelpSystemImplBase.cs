using System;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Resources;

namespace Tortadex.Common.Help
{
    /// <summary>
    /// Help topics: descriptions come from the string resources under "HelpTopic" + id; the program
    /// supplies the viewer (LaunchHelpTopic).
    /// </summary>
    public abstract class HelpSystemImplBase : IHelpSystemImpl
    {
        public const string TopicKeyPrefix = "HelpTopic";

        public virtual HelpTopic GetHelpTopic(long id)
        {
            string description = ResourceSystem.GetString(TopicKeyPrefix + id);

            if (String.IsNullOrEmpty(description))
            {
                Log.Msg(LogLevel.Warning, "No description for help topic {0}.", id);
                description = String.Format(ResourceSystem.GetString("HelpTopicNotFound"), id);
            }

            return new HelpTopic(id, description);
        }

        public abstract bool LaunchHelpTopic(long id = -1);
    }
}
