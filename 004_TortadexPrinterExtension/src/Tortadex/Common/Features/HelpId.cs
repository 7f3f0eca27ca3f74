namespace Tortadex.Common.Features
{
    /// <summary>
    /// One constraint help topic with its kind and how often it was reported.
    /// </summary>
    public class HelpId
    {
        public HelpId(ConstraintHelpType helpType, long id)
        {
            HelpType = helpType;
            Id = id;
            Count = 1;
        }

        public long Id { get; private set; }

        public ConstraintHelpType HelpType { get; private set; }

        public int Count { get; internal set; }
    }
}
