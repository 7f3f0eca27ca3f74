namespace Tortadex.Common.Presets
{
    /// <summary>
    /// What to do with an imported preset. NoOp imports it under its own name (no name
    /// collision was found); the others are the choices offered when the name is taken.
    /// </summary>
    public enum ImportAction
    {
        NoOp,
        Replace,
        KeepBoth,
        DoNotImport
    }
}
