namespace Tortadex.Common.Help
{
    /// <summary>
    /// A help topic: its id and its localized description.
    /// </summary>
    public class HelpTopic
    {
        public HelpTopic(long id, string description)
        {
            Id = id;
            Description = description;
        }

        public long Id { get; private set; }

        public string Description { get; private set; }
    }
}
