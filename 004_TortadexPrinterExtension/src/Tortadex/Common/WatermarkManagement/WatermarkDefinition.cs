/*
 * Holds every setting of one watermark as a mutable object that raises PropertyChanged for each
 * property whose value actually changes. All setters go through Set, which compares before
 * storing, so assigning an equal value is silent. The copying constructor sets Id and Source, then
 * hands over to CopySettingsFrom, which WatermarkManager also calls to overwrite a stored
 * watermark in place while keeping its identity.
 */
using System.ComponentModel;
using Tortadex.Common.Features;

namespace Tortadex.Common.WatermarkManagement
{
    /// <summary>
    /// A watermark as WatermarkManager keeps it. Every change of a property is announced through
    /// PropertyChanged, so a preview bound to a stored watermark follows its edits.
    /// </summary>
    public class WatermarkDefinition : IReadOnlyWatermark
    {
        private string _id;
        private WatermarkType _source;
        private string _ticketDisplayName;
        private string _text;
        private string _fontName;
        private int _fontSize;
        /// <summary>
        /// The font colour, the alignments, the orientation and the layering hold BaseData options.
        /// The setters accept null, and when WatermarkManager writes a file, it stores each one's
        /// default id for a null.
        /// </summary>
        private BaseData _fontColor;
        private int _transparency;
        private bool _isBold;
        private bool _isItalic;
        private bool _isStrikeout;
        private bool _isUnderline;
        private bool _isOutline;
        private BaseData _horizontalAlignment;
        private int _horizontalOffset;
        private BaseData _verticalAlignment;
        private int _verticalOffset;
        private BaseData _orientation;
        private int _angle;
        private BaseData _layering;
        private bool _isDynamic;
        private bool _isUnknown;

        /// <summary>
        /// Leaves every field at its type default: null strings and options, zero numbers and false
        /// flags. CreateDefault in WatermarkManager fills the settings through the setters.
        /// </summary>
        public WatermarkDefinition()
        {
        }

        /// <summary>
        /// A copy of every setting of another watermark.
        /// </summary>
        public WatermarkDefinition(IReadOnlyWatermark source)
        {
            // Id and Source are set here rather than in CopySettingsFrom, because SaveWatermark
            // uses that method on a stored watermark whose own id and owner must stay.
            Id = source.Id;
            Source = source.Source;
            CopySettingsFrom(source);
        }

        /// <summary>
        /// Raised synchronously from Set, after the field already holds the new value, with the
        /// property's name as its argument.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Takes over every setting of another watermark except its Id and owner.
        /// </summary>
        public void CopySettingsFrom(IReadOnlyWatermark source)
        {
            // Each assignment runs through a setter, so a bound view hears one notification per
            // differing setting. IsUnknown is copied as well; SaveWatermark resets it and the
            // trimmed name afterwards.
            TicketDisplayName = source.TicketDisplayName;
            Text = source.Text;
            FontName = source.FontName;
            FontSize = source.FontSize;
            FontColor = source.FontColor;
            Transparency = source.Transparency;
            IsBold = source.IsBold;
            IsItalic = source.IsItalic;
            IsStrikeout = source.IsStrikeout;
            IsUnderline = source.IsUnderline;
            IsOutline = source.IsOutline;
            HorizontalAlignment = source.HorizontalAlignment;
            HorizontalOffset = source.HorizontalOffset;
            VerticalAlignment = source.VerticalAlignment;
            VerticalOffset = source.VerticalOffset;
            Orientation = source.Orientation;
            Angle = source.Angle;
            Layering = source.Layering;
            IsDynamic = source.IsDynamic;
            IsUnknown = source.IsUnknown;
        }

        /// <summary>
        /// The names passed to Set are string literals, so renaming a property needs its literal
        /// changed too, or listeners keep hearing the old name.
        /// </summary>
        public string Id { get { return _id; } set { Set(ref _id, value, "Id"); } }
        public WatermarkType Source { get { return _source; } set { Set(ref _source, value, "Source"); } }
        public string TicketDisplayName { get { return _ticketDisplayName; } set { Set(ref _ticketDisplayName, value, "TicketDisplayName"); } }
        public string Text { get { return _text; } set { Set(ref _text, value, "Text"); } }
        public string FontName { get { return _fontName; } set { Set(ref _fontName, value, "FontName"); } }
        public int FontSize { get { return _fontSize; } set { Set(ref _fontSize, value, "FontSize"); } }
        public BaseData FontColor { get { return _fontColor; } set { Set(ref _fontColor, value, "FontColor"); } }
        public int Transparency { get { return _transparency; } set { Set(ref _transparency, value, "Transparency"); } }
        public bool IsBold { get { return _isBold; } set { Set(ref _isBold, value, "IsBold"); } }
        public bool IsItalic { get { return _isItalic; } set { Set(ref _isItalic, value, "IsItalic"); } }
        public bool IsStrikeout { get { return _isStrikeout; } set { Set(ref _isStrikeout, value, "IsStrikeout"); } }
        public bool IsUnderline { get { return _isUnderline; } set { Set(ref _isUnderline, value, "IsUnderline"); } }
        public bool IsOutline { get { return _isOutline; } set { Set(ref _isOutline, value, "IsOutline"); } }
        public BaseData HorizontalAlignment { get { return _horizontalAlignment; } set { Set(ref _horizontalAlignment, value, "HorizontalAlignment"); } }
        public int HorizontalOffset { get { return _horizontalOffset; } set { Set(ref _horizontalOffset, value, "HorizontalOffset"); } }
        public BaseData VerticalAlignment { get { return _verticalAlignment; } set { Set(ref _verticalAlignment, value, "VerticalAlignment"); } }
        public int VerticalOffset { get { return _verticalOffset; } set { Set(ref _verticalOffset, value, "VerticalOffset"); } }
        public BaseData Orientation { get { return _orientation; } set { Set(ref _orientation, value, "Orientation"); } }
        public int Angle { get { return _angle; } set { Set(ref _angle, value, "Angle"); } }
        public BaseData Layering { get { return _layering; } set { Set(ref _layering, value, "Layering"); } }
        public bool IsDynamic { get { return _isDynamic; } set { Set(ref _isDynamic, value, "IsDynamic"); } }
        public bool IsUnknown { get { return _isUnknown; } set { Set(ref _isUnknown, value, "IsUnknown"); } }

        /// <summary>
        /// The spoken description of the watermark (list items are read out by it).
        /// </summary>
        public override string ToString()
        {
            return WatermarkViewUtils.GetAccessibilityText(this);
        }

        /// <summary>
        /// object.Equals treats two nulls as equal and compares boxed values for ints and bools.
        /// BaseData is compared by its own Equals, or by reference if it defines none.
        /// </summary>
        private void Set<T>(ref T field, T value, string propertyName)
        {
            if (!Equals(field, value))
            {
                field = value;
                // Copying the delegate to a local means a handler removed between the null check
                // and the call cannot cause a null reference.
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
    }
}
