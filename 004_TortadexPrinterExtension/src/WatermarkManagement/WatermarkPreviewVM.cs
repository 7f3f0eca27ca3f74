/*
 * Turns a watermark's stored settings into values a WPF page preview can bind to: rotation angle,
 * alignment strings, pixel offsets, z-index, a fill brush, an outline pen and a text geometry.
 * Every value is computed on demand from the current watermark, the preview page size and the
 * document reading order feature, and nothing is cached. When any of these sources changes, the
 * class only raises PropertyChanged for the dependent names, so bound views read the getters
 * again. Page size is held as unit-qualified strings and parsed through LengthConverter on every
 * read.
 */
namespace Tortadex.PrinterExtension.WatermarkManagement
{
    using Tortadex.Common.Features;
    using Tortadex.Common.WatermarkManagement;
    using Tortadex.Common.WatermarkManagement.Properties;
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;

    public class WatermarkPreviewVM : INotifyPropertyChanged
    {
        /// <summary>
        /// Created once and reused by the brush getters to parse the ARGB hex strings that
        /// GetAlphaColorString builds.
        /// </summary>
        private BrushConverter _brushConverter;
        private LengthConverter _lengthConverter;
        private IReadOnlyWatermark _wmk;
        /// <summary>
        /// Page size strings such as "816px"; PreviewHeight and PreviewWidth parse them to
        /// device-independent pixels each time they are read.
        /// </summary>
        private string _qualifiedHeight;
        private string _qualifiedWidth;
        /// <summary>
        /// Starts with an empty handler so the many raise sites can invoke it without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate {
        };

        public WatermarkPreviewVM()
        {
            // Assigned to the field directly, bypassing the Watermark setter, so no
            // PropertyChanged handler is attached to this default until Watermark is set.
            _wmk = WatermarkManager.GetDefaultWatermarkSelection();
            // 816 by 1056 pixels is 8.5 by 11 inches at WPF's 96 pixels per inch, a portrait page,
            // so IsLandscape starts out false.
            _qualifiedWidth = "816px";
            _qualifiedHeight = "1056px";
            _brushConverter = new BrushConverter();
            _lengthConverter = new LengthConverter();
            // A reading-order change swaps what Near and Far mean, so the handler announces the
            // properties that depend on reading order again.
            FeatureStackFactory.GetConstrainable(FeatureStackId.DocReadingOrder).ValueChangedAsString += new EventHandler<FeatureEventArgs<string>>(DocReadingOrder_ValueChangedAsString);
            this.IsSampleTextVisible = true;
        }

        private void DocReadingOrder_ValueChangedAsString(object sender, FeatureEventArgs<string> e)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs("HorizontalAlignment"));
            this.PropertyChanged(this, new PropertyChangedEventArgs("TextGeometry"));
        }

        /// <summary>
        /// Builds the colour string for both brushes. With transparency above zero, the alpha byte
        /// is (100 - Transparency) / 100 * 255 rounded up and is written as two hex digits in front
        /// of the six digits after the first character of FontColor.Id. For example, Transparency
        /// 30 gives 178.5, rounded up to 179, hex b3, so #RRGGBB becomes #b3RRGGBB. Zero or less
        /// returns Id unchanged. Substring(1, 6) requires Id to be at least seven characters long.
        /// </summary>
        private string GetAlphaColorString()
        {
            string str = "";
            if (this._wmk.Transparency > 0)
            {
                string str2 = Convert.ToString((int) Math.Ceiling(((100 - this._wmk.Transparency) / 100.0) * 255.0), 0x10);
                // Values below 16 give a single hex digit, so the alpha is padded to stay two
                // digits wide; Transparency 100 gives 0, which becomes 00 (fully transparent).
                if (str2.Length == 1)
                {
                    str2 = str2.PadLeft(2, '0');
                }
                str = string.Format("#{0}{1}", str2, this._wmk.FontColor.Id.Substring(1, 6));
            }
            else
            {
                str = this._wmk.FontColor.Id;
            }
            return str;
        }

        /// <summary>
        /// True only when the feature value is exactly the left-to-right string; any other value,
        /// including null, makes HorizontalAlignment treat Near as the right edge.
        /// </summary>
        private bool IsLeftToRight
        {
            get
            {
                if (FeatureStackFactory.GetConstrainable(FeatureStackId.DocReadingOrder).GetValue() == "%lps%LeftToRight")
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Moves the change subscription from the old watermark to the new one, then raises all
        /// derived properties once with null arguments so bindings refresh for the new value.
        /// </summary>
        public IReadOnlyWatermark Watermark
        {
            get => 
                this._wmk;
            set
            {
                if (this._wmk != null)
                {
                    this._wmk.PropertyChanged -= new PropertyChangedEventHandler(this.WatermarkPropertiesChanged);
                }
                this._wmk = value;
                if (this._wmk != null)
                {
                    this._wmk.PropertyChanged += new PropertyChangedEventHandler(this.WatermarkPropertiesChanged);
                }
                this.WatermarkPropertiesChanged(null, null);
            }
        }

        /// <summary>
        /// Setting either dimension also raises Angle, since the diagonal angle depends on the
        /// page's height and width.
        /// </summary>
        public double PreviewHeight
        {
            get => 
                ((double) _lengthConverter.ConvertFrom(this._qualifiedHeight));
            set
            {
                this._qualifiedHeight = (string) _lengthConverter.ConvertToString(value);
                this.PropertyChanged(this, new PropertyChangedEventArgs("PreviewHeight"));
                this.PropertyChanged(this, new PropertyChangedEventArgs("Angle"));
            }
        }

        public double PreviewWidth
        {
            get => 
                ((double)_lengthConverter.ConvertFrom(this._qualifiedWidth));
            set
            {
                this._qualifiedWidth = (string) _lengthConverter.ConvertToString(value);
                this.PropertyChanged(this, new PropertyChangedEventArgs("PreviewWidth"));
                this.PropertyChanged(this, new PropertyChangedEventArgs("Angle"));
            }
        }

        public bool IsSampleTextVisible { get; set; }

        /// <summary>
        /// A square page counts as landscape, because the getter is true whenever the height is not
        /// greater than the width.
        /// </summary>
        public bool IsLandscape
        {
            get => 
                !(this.PreviewHeight > this.PreviewWidth);
            set
            {
                // Swaps only when the requested orientation differs. The height is saved before
                // the first assignment overwrites it, and each of the two setters raises
                // PreviewHeight or PreviewWidth plus Angle.
                if ((this.IsLandscape && !value) || (!this.IsLandscape && value))
                {
                    double previewHeight = this.PreviewHeight;
                    this.PreviewHeight = this.PreviewWidth;
                    this.PreviewWidth = previewHeight;
                }
            }
        }

        /// <summary>
        /// Raises every property computed from the watermark. Sender and e are ignored, which lets
        /// the Watermark setter call it with nulls.
        /// </summary>
        private void WatermarkPropertiesChanged(object sender, PropertyChangedEventArgs e)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs("WmkTextZIndex"));
            this.PropertyChanged(this, new PropertyChangedEventArgs("Angle"));
            this.PropertyChanged(this, new PropertyChangedEventArgs("HorizontalAlignment"));
            this.PropertyChanged(this, new PropertyChangedEventArgs("VerticalAlignment"));
            this.PropertyChanged(this, new PropertyChangedEventArgs("HorizontalOffset"));
            this.PropertyChanged(this, new PropertyChangedEventArgs("VerticalOffset"));
            this.PropertyChanged(this, new PropertyChangedEventArgs("GeometryBorderPen"));
            this.PropertyChanged(this, new PropertyChangedEventArgs("GeometryFillBrush"));
            this.PropertyChanged(this, new PropertyChangedEventArgs("TextGeometry"));
        }

        public int WmkTextZIndex
        {
            get
            {
                // Overlay puts the text at z-index 2; any other layering puts it at 0.
                if (this._wmk.Layering == WatermarkLayering.Overlay)
                {
                    return 2;
                }
                return 0;
            }
        }

        public int Angle
        {
            get
            {
                // Manual angles are returned with their sign flipped, so the rotation runs
                // opposite to the stored value. Diagonal takes its angle from the preview height
                // and width, truncated to int. Any other orientation is unrotated.
                if (this._wmk.Orientation == WatermarkOrientation.Manual)
                {
                    return -this._wmk.Angle;
                }
                if (this._wmk.Orientation == WatermarkOrientation.Diagonal)
                {
                    return (int) WatermarkViewUtils.GetDiagonalAngle(this.PreviewHeight, this.PreviewWidth);
                }
                return 0;
            }
        }

        public string HorizontalAlignment
        {
            get
            {
                // Near and Far depend on document reading order: for left-to-right, Near is Left
                // and Far is Right, and the reverse otherwise. Left and Right are absolute, and
                // every other value falls back to Center.
                if (this._wmk.HorizontalAlignment == WatermarkHorizontalAlignment.Near)
                {
                    if (!this.IsLeftToRight)
                    {
                        return "Right";
                    }
                    return "Left";
                }
                if (this._wmk.HorizontalAlignment == WatermarkHorizontalAlignment.Far)
                {
                    if (this.IsLeftToRight)
                    {
                        return "Right";
                    }
                    return "Left";
                }
                if (this._wmk.HorizontalAlignment == WatermarkHorizontalAlignment.Left)
                {
                    return "Left";
                }
                if (this._wmk.HorizontalAlignment == WatermarkHorizontalAlignment.Right)
                {
                    return "Right";
                }
                return "Center";
            }
        }

        public string VerticalAlignment
        {
            get
            {
                // Top and Bottom map directly; any other value gives Center.
                if (this._wmk.VerticalAlignment == WatermarkVerticalAlignment.Top)
                {
                    return "Top";
                }
                if (this._wmk.VerticalAlignment == WatermarkVerticalAlignment.Bottom)
                {
                    return "Bottom";
                }
                return "Center";
            }
        }

        /// <summary>
        /// Offsets are stored in microns and converted to preview pixels.
        /// </summary>
        public double HorizontalOffset =>
            WatermarkViewUtils.ConvertMicronsToPixels(this._wmk.HorizontalOffset);

        /// <summary>
        /// The vertical offset has its sign flipped, unlike the horizontal one.
        /// </summary>
        public double VerticalOffset =>
            -WatermarkViewUtils.ConvertMicronsToPixels(this._wmk.VerticalOffset);

        public Pen GeometryBorderPen
        {
            get
            {
                // Outline watermarks get a 1-pixel stroke in the alpha-adjusted colour; solid ones
                // get a transparent stroke and rely on GeometryFillBrush. A new brush is parsed on
                // every read.
                Brush brush = !this._wmk.IsOutline ? Brushes.Transparent : ((Brush) this._brushConverter.ConvertFromString(this.GetAlphaColorString()));
                return new Pen(brush, 1.0);
            }
        }

        public Brush GeometryFillBrush
        {
            get
            {
                // Mirror of GeometryBorderPen: solid watermarks are filled with the alpha-adjusted
                // colour, and outline ones are left unfilled.
                if (!this._wmk.IsOutline)
                {
                    return (Brush) this._brushConverter.ConvertFromString(this.GetAlphaColorString());
                }
                return Brushes.Transparent;
            }
        }

        public Geometry TextGeometry
        {
            get
            {
                // Dynamic text has its tokens replaced by preview values first. The point size is
                // multiplied by 4/3 (96/72) to get WPF pixels, so 36 pt becomes 48 px. Flow
                // direction follows the UI culture, not the document reading order. The red brush
                // never shows, because only the geometry is returned and the colour comes from the
                // pen and fill properties.
                FormattedText text = new FormattedText(this._wmk.IsDynamic ? WatermarkTokens.GetPreviewText(this._wmk.Text) : this._wmk.Text, System.Globalization.CultureInfo.CurrentUICulture, System.Globalization.CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft ? System.Windows.FlowDirection.RightToLeft : System.Windows.FlowDirection.LeftToRight, new Typeface(this._wmk.FontName), this._wmk.FontSize * 1.3333333333333333, Brushes.Red);
                if (this._wmk.IsBold)
                {
                    text.SetFontWeight(FontWeights.Bold);
                }
                else
                {
                    text.SetFontWeight(FontWeights.Normal);
                }
                if (this._wmk.IsItalic)
                {
                    text.SetFontStyle(FontStyles.Italic);
                }
                else
                {
                    text.SetFontStyle(FontStyles.Normal);
                }
                // Strikethrough and underline can both apply, and decorations are set only when at
                // least one of them is on.
                TextDecorationCollection onDecorations = new TextDecorationCollection();
                if (this._wmk.IsStrikeout)
                {
                    onDecorations.Add(TextDecorations.Strikethrough);
                }
                if (this._wmk.IsUnderline)
                {
                    onDecorations.Add(TextDecorations.Underline);
                }
                if (onDecorations.Count > 0)
                {
                    text.SetTextDecorations(onDecorations);
                }
                // The geometry is built at the origin and carries no position of its own.
                return text.BuildGeometry(new System.Windows.Point(0.0, 0.0));
            }
        }
    }
}
