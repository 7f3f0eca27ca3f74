namespace Tortadex.Common.Features.Watermark
{
    using Tortadex.Common.WatermarkManagement;

    /// <summary>
    /// An option of a watermark feature: Id is the watermark's id, Source who owns it.
    /// IsUnknown marks a watermark the ticket names but the watermark store does not hold.
    /// </summary>
    public class WatermarkData : BaseData
    {
        public WatermarkData(string id, string displayName)
            : base(id, displayName)
        {
            Source = WatermarkType.Unknown;
        }

        public WatermarkType Source { get; set; }

        public bool IsUnknown { get; set; }
    }
}
