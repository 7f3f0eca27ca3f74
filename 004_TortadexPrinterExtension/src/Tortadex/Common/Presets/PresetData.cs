namespace Tortadex.Common.Presets
{
    /// <summary>
    /// One named preset: a set of print settings (a print ticket) with its name and source.
    /// </summary>
    public class PresetData
    {
        public PresetData(string name, PresetType source)
        {
            Name = name;
            Source = source;
        }

        /// <summary>
        /// Name shown to the user.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Where the preset comes from.
        /// </summary>
        public PresetType Source { get; internal set; }

        /// <summary>
        /// The file the preset was read from.
        /// </summary>
        public string FilePath { get; internal set; }

        /// <summary>
        /// True for the shipped preset that holds the factory defaults.
        /// </summary>
        public bool IsFactoryDefault { get; internal set; }

        /// <summary>
        /// The print ticket (XML) that holds the preset's settings.
        /// </summary>
        internal string Settings { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
