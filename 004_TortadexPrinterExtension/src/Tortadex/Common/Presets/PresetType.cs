namespace Tortadex.Common.Presets
{
    /// <summary>
    /// Where a preset comes from. Factory, igDesign and macro presets ship with the program and
    /// cannot be changed; user presets are stored per user. The user kind is spelled three ways
    /// by the callers; all three name the same value.
    /// </summary>
    public enum PresetType
    {
        PRESET_FACTORY,
        PRESET_IGDESIGN,
        PRESET_MACRO,
        PRESET_USER,
        User = PRESET_USER,
        user = PRESET_USER
    }
}
