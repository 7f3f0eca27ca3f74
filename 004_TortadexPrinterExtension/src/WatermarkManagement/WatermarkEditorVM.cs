/*
 * Holds an editable copy of one watermark as validated dependency properties that a WPF view can
 * bind to, and writes it back through WatermarkManager when it is saved under a name. The
 * constructor copies every field from a source watermark and fills the lists of font name, size
 * and colour choices. Save then hands this same object to the manager, which works because the
 * class itself implements IReadOnlyWatermark. Each dependency property change is raised again as
 * PropertyChanged, so bindings that only understand INotifyPropertyChanged also see edits.
 */
using System.ComponentModel;
using System.Drawing.Text;
using System.Linq;
using System.Windows;
using Tortadex.Common.Features;
using Tortadex.Common.WatermarkManagement;
using Tortadex.Common.WatermarkManagement.Properties;

namespace Tortadex.PrinterExtension.WatermarkManagement
{
    /// <summary>
    /// Derives from DependencyObject, so instances may only be read and written on the thread that
    /// created them.
    /// </summary>
    public class WatermarkEditorVM : DependencyObject, IReadOnlyWatermark, INotifyPropertyChanged
    {
        /// <summary>
        /// Every value is copied through its property setter. A source value that fails that
        /// property's validation callback makes SetValue throw an ArgumentException, and the
        /// constructor fails. Only values are taken from srcWmk; no reference to it is kept.
        /// </summary>
        public WatermarkEditorVM(IReadOnlyWatermark srcWmk)
        {
            // Id and Source are registered without validation callbacks, so they are copied
            // exactly as given, including a null Id.
            Id = srcWmk.Id;
            Source = srcWmk.Source;

            TicketDisplayName = srcWmk.TicketDisplayName;
            FontColor = srcWmk.FontColor;
            FontSize = srcWmk.FontSize;
            Text = srcWmk.Text;
            Transparency = srcWmk.Transparency;
            FontName = srcWmk.FontName;
            IsBold = srcWmk.IsBold;
            IsItalic = srcWmk.IsItalic;
            IsStrikeout = srcWmk.IsStrikeout;
            IsUnderline = srcWmk.IsUnderline;
            IsOutline = srcWmk.IsOutline;
            HorizontalAlignment = srcWmk.HorizontalAlignment;
            HorizontalOffset = srcWmk.HorizontalOffset;
            VerticalAlignment = srcWmk.VerticalAlignment;
            VerticalOffset = srcWmk.VerticalOffset;
            Orientation = srcWmk.Orientation;
            Angle = srcWmk.Angle;
            Layering = srcWmk.Layering;
            IsDynamic = srcWmk.IsDynamic;
            IsUnknown = srcWmk.IsUnknown;

            // Font names come from the font families installed on this machine. The size and
            // colour choices come from the Options members of WatermarkFontSize and
            // WatermarkFontColor instead.
            using (var fontCollection = new InstalledFontCollection())
            {
                FontNameOptions = fontCollection.Families.Select(family => family.Name);
            }
            FontSizeOptions = WatermarkFontSize.Options;
            FontColorOptions = WatermarkFontColor.Options;
        }

        /// <summary>
        /// Returns false without changing anything when the name is null or empty. Otherwise the
        /// name becomes TicketDisplayName before saving, so it stays on this object even when
        /// SaveWatermark returns false. A name that the TicketDisplayName validation callback
        /// rejects throws instead of returning false.
        /// </summary>
        public bool Save(string name)
        {
            if (string.IsNullOrEmpty(name)) return false;
            TicketDisplayName = name;
            // Passes this view model itself as the watermark to save, so the manager receives the
            // edited values as they stand at the moment of the call.
            return WatermarkManager.SaveWatermark(this);
        }

        public string Id
        {
            get { return (string)GetValue(IdProperty); }
            set { SetValue(IdProperty, value); }
        }

        public WatermarkType Source
        {
            get { return (WatermarkType)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public string TicketDisplayName
        {
            get { return (string)GetValue(TicketDisplayNameProperty); }
            set { SetValue(TicketDisplayNameProperty, value); }
        }

        /// <summary>
        /// Colour, alignment, orientation and layering are held as BaseData, and the matching
        /// IsValidObject callbacks decide which values are accepted rather than a narrower type.
        /// </summary>
        public BaseData FontColor
        {
            get { return (BaseData)GetValue(FontColorProperty); }
            set { SetValue(FontColorProperty, value); }
        }

        public int FontSize
        {
            get { return (int)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public int Transparency
        {
            get { return (int)GetValue(TransparencyProperty); }
            set { SetValue(TransparencyProperty, value); }
        }

        public string FontName
        {
            get { return (string)GetValue(FontNameProperty); }
            set { SetValue(FontNameProperty, value); }
        }

        public bool IsBold
        {
            get { return (bool)GetValue(IsBoldProperty); }
            set { SetValue(IsBoldProperty, value); }
        }

        public bool IsItalic
        {
            get { return (bool)GetValue(IsItalicProperty); }
            set { SetValue(IsItalicProperty, value); }
        }

        public bool IsStrikeout
        {
            get { return (bool)GetValue(IsStrikeoutProperty); }
            set { SetValue(IsStrikeoutProperty, value); }
        }

        public bool IsUnderline
        {
            get { return (bool)GetValue(IsUnderlineProperty); }
            set { SetValue(IsUnderlineProperty, value); }
        }

        public bool IsOutline
        {
            get { return (bool)GetValue(IsOutlineProperty); }
            set { SetValue(IsOutlineProperty, value); }
        }

        public BaseData HorizontalAlignment
        {
            get { return (BaseData)GetValue(HorizontalAlignmentProperty); }
            set { SetValue(HorizontalAlignmentProperty, value); }
        }

        public int HorizontalOffset
        {
            get { return (int)GetValue(HorizontalOffsetProperty); }
            set { SetValue(HorizontalOffsetProperty, value); }
        }

        public BaseData VerticalAlignment
        {
            get { return (BaseData)GetValue(VerticalAlignmentProperty); }
            set { SetValue(VerticalAlignmentProperty, value); }
        }

        public int VerticalOffset
        {
            get { return (int)GetValue(VerticalOffsetProperty); }
            set { SetValue(VerticalOffsetProperty, value); }
        }

        public BaseData Orientation
        {
            get { return (BaseData)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public int Angle
        {
            get { return (int)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        public BaseData Layering
        {
            get { return (BaseData)GetValue(LayeringProperty); }
            set { SetValue(LayeringProperty, value); }
        }

        public bool IsDynamic
        {
            get { return (bool)GetValue(IsDynamicProperty); }
            set { SetValue(IsDynamicProperty, value); }
        }

        public bool IsUnknown
        {
            get { return (bool)GetValue(IsUnknownProperty); }
            set { SetValue(IsUnknownProperty, value); }
        }

        /// <summary>
        /// Each registration name matches its CLR property name. OnPropertyChanged relies on this
        /// when it reports e.Property.Name to INotifyPropertyChanged listeners, so renaming one
        /// without the other stops binding updates for that property.
        /// </summary>
        public static readonly DependencyProperty IdProperty =
            DependencyProperty.Register("Id", typeof(string), typeof(WatermarkEditorVM), new PropertyMetadata(null));
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(WatermarkType), typeof(WatermarkEditorVM), new PropertyMetadata(WatermarkType.Unknown));

        /// <summary>
        /// Registration also runs the validation callback on the default value, so a default that
        /// the callback rejects would make the static initializer, and therefore the first use of
        /// the class, throw.
        /// </summary>
        public static readonly DependencyProperty TicketDisplayNameProperty =
            DependencyProperty.Register("TicketDisplayName", typeof(string), typeof(WatermarkEditorVM), new PropertyMetadata(WatermarkTicketDisplayName.Default), WatermarkTicketDisplayName.IsValidObject);
        public static readonly DependencyProperty FontColorProperty =
            DependencyProperty.Register("FontColor", typeof(BaseData), typeof(WatermarkEditorVM), new PropertyMetadata(WatermarkFontColor.Default), WatermarkFontColor.IsValidObject);
        /// <summary>
        /// The constructor overwrites every property from the source watermark, so these defaults
        /// are seen only before the constructor sets them. They still have to pass validation at
        /// registration.
        /// </summary>
        public static readonly DependencyProperty FontSizeProperty =
            DependencyProperty.Register("FontSize", typeof(int), typeof(WatermarkEditorVM), new PropertyMetadata(1), WatermarkFontSize.IsValidObject);
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(WatermarkEditorVM), new PropertyMetadata(WatermarkText.Default), WatermarkText.IsValidObject);
        public static readonly DependencyProperty TransparencyProperty =
            DependencyProperty.Register("Transparency", typeof(int), typeof(WatermarkEditorVM), new PropertyMetadata(70), WatermarkTransparency.IsValidObject);
        public static readonly DependencyProperty FontNameProperty =
            DependencyProperty.Register("FontName", typeof(string), typeof(WatermarkEditorVM), new PropertyMetadata(WatermarkFontName.Default), WatermarkFontName.IsValidObject);
        /// <summary>
        /// All the boolean flags share WatermarkBoolean.IsValidObject as their validation callback.
        /// </summary>
        public static readonly DependencyProperty IsBoldProperty =
            DependencyProperty.Register("IsBold", typeof(bool), typeof(WatermarkEditorVM), new PropertyMetadata(false), WatermarkBoolean.IsValidObject);
        public static readonly DependencyProperty IsItalicProperty =
            DependencyProperty.Register("IsItalic", typeof(bool), typeof(WatermarkEditorVM), new PropertyMetadata(false), WatermarkBoolean.IsValidObject);
        public static readonly DependencyProperty IsStrikeoutProperty =
            DependencyProperty.Register("IsStrikeout", typeof(bool), typeof(WatermarkEditorVM), new PropertyMetadata(false), WatermarkBoolean.IsValidObject);
        public static readonly DependencyProperty IsUnderlineProperty =
            DependencyProperty.Register("IsUnderline", typeof(bool), typeof(WatermarkEditorVM), new PropertyMetadata(false), WatermarkBoolean.IsValidObject);
        public static readonly DependencyProperty IsOutlineProperty =
            DependencyProperty.Register("IsOutline", typeof(bool), typeof(WatermarkEditorVM), new PropertyMetadata(false), WatermarkBoolean.IsValidObject);
        public static readonly DependencyProperty HorizontalAlignmentProperty =
            DependencyProperty.Register("HorizontalAlignment", typeof(BaseData), typeof(WatermarkEditorVM), new PropertyMetadata(WatermarkHorizontalAlignment.Default), WatermarkHorizontalAlignment.IsValidObject);
        public static readonly DependencyProperty HorizontalOffsetProperty =
            DependencyProperty.Register("HorizontalOffset", typeof(int), typeof(WatermarkEditorVM), new PropertyMetadata(0), WatermarkHorizontalOffset.IsValidObject);
        public static readonly DependencyProperty VerticalAlignmentProperty =
            DependencyProperty.Register("VerticalAlignment", typeof(BaseData), typeof(WatermarkEditorVM), new PropertyMetadata(WatermarkVerticalAlignment.Default), WatermarkVerticalAlignment.IsValidObject);
        public static readonly DependencyProperty VerticalOffsetProperty =
            DependencyProperty.Register("VerticalOffset", typeof(int), typeof(WatermarkEditorVM), new PropertyMetadata(0), WatermarkVerticalOffset.IsValidObject);
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(BaseData), typeof(WatermarkEditorVM), new PropertyMetadata(WatermarkOrientation.Default), WatermarkOrientation.IsValidObject);
        public static readonly DependencyProperty AngleProperty =
            DependencyProperty.Register("Angle", typeof(int), typeof(WatermarkEditorVM), new PropertyMetadata(0), WatermarkAngle.IsValidObject);
        public static readonly DependencyProperty LayeringProperty =
            DependencyProperty.Register("Layering", typeof(BaseData), typeof(WatermarkEditorVM), new PropertyMetadata(WatermarkLayering.Default), WatermarkLayering.IsValidObject);
        public static readonly DependencyProperty IsDynamicProperty =
            DependencyProperty.Register("IsDynamic", typeof(bool), typeof(WatermarkEditorVM), new PropertyMetadata(false), WatermarkBoolean.IsValidObject);
        public static readonly DependencyProperty IsUnknownProperty =
            DependencyProperty.Register("IsUnknown", typeof(bool), typeof(WatermarkEditorVM), new PropertyMetadata(false), WatermarkBoolean.IsValidObject);

        /// <summary>
        /// Set once in the constructor. These are plain CLR properties outside the dependency
        /// property system, so OnPropertyChanged never sees them and no change to them is
        /// announced.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> FontNameOptions { get; private set; }
        public System.Collections.Generic.IEnumerable<int> FontSizeOptions { get; private set; }
        public System.Collections.Generic.IEnumerable<BaseData> FontColorOptions { get; private set; }

        /// <summary>
        /// WPF calls this for every change of an effective dependency property value. It is not
        /// called when a setter stores a value equal to the current one, so PropertyChanged fires
        /// only on real changes. The base call runs first so that WPF's own change handling
        /// finishes before outside listeners are told.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            this.PropertyChanged(this, new PropertyChangedEventArgs(e.Property.Name));
        }

        /// <summary>
        /// Starts with an empty handler, so the raise in OnPropertyChanged needs no null check,
        /// even with no subscribers or after all of them have unsubscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
    }
}
