namespace Tortadex.Common.WatermarkManagement
{
    /// <summary>
    /// Owner of a watermark. User watermarks are the user's own and can be changed; the others
    /// are defined elsewhere (shipped with the program, set by an administrator, a job ticket or
    /// a client) and are read only. Unknown is a watermark named in a ticket that is not stored.
    /// </summary>
    public enum WatermarkType
    {
        Admin,
        Client,
        JDF,
        System,
        Unknown,
        User
    }
}
