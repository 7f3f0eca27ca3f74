namespace PackagingUtility.App.Common
{
    /// <summary>
    /// What the work flow keeps about one page of the wizard.
    /// </summary>
    public class VmProperties
    {
        /// <summary>
        /// True when navigation passes over the page.
        /// </summary>
        public bool IsSkipped { get; set; }
    }
}
