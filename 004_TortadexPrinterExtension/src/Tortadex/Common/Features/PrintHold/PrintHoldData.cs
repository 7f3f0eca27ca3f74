namespace Tortadex.Common.Features.PrintHold
{
    /// <summary>
    /// An option of the print-and-hold feature. IsHold is false for the option that prints at once.
    /// </summary>
    public class PrintHoldData : BaseData
    {
        public PrintHoldData(string id, string displayName)
            : base(id, displayName)
        {
        }

        public bool IsHold
        {
            get { return Id == null || !Id.EndsWith("Off"); }
        }
    }
}
