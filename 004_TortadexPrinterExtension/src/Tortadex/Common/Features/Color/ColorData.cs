namespace Tortadex.Common.Features.Color
{
    /// <summary>
    /// An option of the colour feature (psk:PageOutputColor); IsColor is false for the
    /// monochrome and grayscale options.
    /// </summary>
    public class ColorData : BaseData
    {
        public ColorData(string id, string displayName)
            : base(id, displayName)
        {
        }

        public bool IsColor
        {
            get { return Id == null || !(Id.EndsWith("Monochrome") || Id.EndsWith("Grayscale")); }
        }
    }
}
