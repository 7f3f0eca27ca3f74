namespace Tortadex.Common.Features.PaperSize
{
    /// <summary>
    /// An option of the paper size feature with its size in microns, as the capabilities give it
    /// (psk:MediaSizeWidth / psk:MediaSizeHeight; 0 when not given).
    /// </summary>
    public class PaperSizeData : BaseData
    {
        public PaperSizeData(string id, string displayName)
            : base(id, displayName)
        {
        }

        public int WidthMicrons { get; set; }

        public int HeightMicrons { get; set; }
    }
}
