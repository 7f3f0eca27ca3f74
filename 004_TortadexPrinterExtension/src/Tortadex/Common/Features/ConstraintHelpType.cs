namespace Tortadex.Common.Features
{
    /// <summary>
    /// Kind of a constraint help entry. The callers spell restricted and warning in three ways
    /// each; the spellings are one value.
    /// </summary>
    public enum ConstraintHelpType
    {
        Info = 0,
        Warning = 1,
        Warn = Warning,
        WARNING = Warning,
        Restricted = 2,
        Restrict = Restricted,
        RESTRICTION = Restricted,
        Eco = 3
    }
}
