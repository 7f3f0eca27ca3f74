using System.ComponentModel;
using Tortadex.Common.Features;

namespace Tortadex.Common.WatermarkManagement
{
    /// <summary>
    /// The settings of one watermark. Offsets are in microns, the font size in points, the angle
    /// in degrees and the transparency in percent.
    /// </summary>
    public interface IReadOnlyWatermark : INotifyPropertyChanged
    {
        string Id { get; }
        WatermarkType Source { get; }
        string TicketDisplayName { get; }
        string Text { get; }
        string FontName { get; }
        int FontSize { get; }
        BaseData FontColor { get; }
        int Transparency { get; }
        bool IsBold { get; }
        bool IsItalic { get; }
        bool IsStrikeout { get; }
        bool IsUnderline { get; }
        bool IsOutline { get; }
        BaseData HorizontalAlignment { get; }
        int HorizontalOffset { get; }
        BaseData VerticalAlignment { get; }
        int VerticalOffset { get; }
        BaseData Orientation { get; }
        int Angle { get; }
        BaseData Layering { get; }
        bool IsDynamic { get; }
        bool IsUnknown { get; }
    }
}
