namespace Tortadex.Common.Presets
{
    /// <summary>
    /// One preset to import, with the action chosen for it and, for KeepBoth, its new name.
    /// </summary>
    public class ImportInfo
    {
        public ImportInfo(ImportAction action, PresetData preset, string newName)
        {
            Action = action;
            Preset = preset;
            NewPresetName = newName;
        }

        public ImportAction Action { get; set; }

        public PresetData Preset { get; private set; }

        public string NewPresetName { get; set; }
    }
}
