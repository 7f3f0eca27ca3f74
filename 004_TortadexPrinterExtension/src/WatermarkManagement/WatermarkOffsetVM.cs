/*
 * Holds a watermark's horizontal and vertical offsets as whole microns and shows them to the view
 * in the unit chosen by IsInches, either inches or millimetres. The Formatted properties convert
 * through WatermarkViewUtils on every read and write, so switching units never changes the stored
 * micron values. A switch only re-announces the derived step, limits, labels and formatted values.
 * A write goes from a Formatted setter to a micron setter, which raises the change for both the
 * raw and the formatted property.
 */
using System;
using System.ComponentModel;
using Tortadex.Common.Resources;
using Tortadex.Common.WatermarkManagement;
using Tortadex.Common.WatermarkManagement.Properties;

namespace Tortadex.PrinterExtension.WatermarkManagement
{
    public class WatermarkOffsetVM : INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults to inches, so a new instance reports the inch step, limits and labels until
        /// IsInches is set to false.
        /// </summary>
        private bool _isInches = true;
        private int _ho;
        private int _vo;

        public WatermarkOffsetVM()
        {
        }

        /// <summary>
        /// Starts with an empty handler so the setters can raise the event without a null check,
        /// even before any view subscribes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public bool IsInches
        {
            get => _isInches;
            set
            {
                // None of the unit-dependent properties has a backing field, so each one is
                // announced here to make bound views re-read it in the new unit. The micron
                // offsets themselves are left untouched.
                if (_isInches != value)
                {
                    _isInches = value;
                    PropertyChanged(this, new PropertyChangedEventArgs("OffsetStep"));
                    PropertyChanged(this, new PropertyChangedEventArgs("VerticalOffsetMin"));
                    PropertyChanged(this, new PropertyChangedEventArgs("VerticalOffsetMax"));
                    PropertyChanged(this, new PropertyChangedEventArgs("HorizontalOffsetMin"));
                    PropertyChanged(this, new PropertyChangedEventArgs("HorizontalOffsetMax"));
                    PropertyChanged(this, new PropertyChangedEventArgs("VerticalOffsetName"));
                    PropertyChanged(this, new PropertyChangedEventArgs("HorizontalOffsetName"));
                    PropertyChanged(this, new PropertyChangedEventArgs("FormattedHorizontalOffset"));
                    PropertyChanged(this, new PropertyChangedEventArgs("FormattedVerticalOffset"));
                }
            }
        }

        /// <summary>
        /// The setter converts back to an int count of microns and goes through VerticalOffset,
        /// which also raises the change for this property. The view therefore re-reads the value as
        /// stored rather than as typed.
        /// </summary>
        public double FormattedVerticalOffset
        {
            get =>
                IsInches
                    ? WatermarkViewUtils.ConvertMicronsToInches(VerticalOffset)
                    : WatermarkViewUtils.ConvertMicronsToMillimeters(VerticalOffset);

            set
            {
                if (IsInches)
                {
                    var inputMicrons = WatermarkViewUtils.ConvertInchesToMicrons(value);
                    VerticalOffset = inputMicrons;
                }
                else
                {
                    var inputMicrons = WatermarkViewUtils.ConvertMillimetersToMicrons(value);
                    VerticalOffset = inputMicrons;
                }
            }
        }

        public double FormattedHorizontalOffset
        {
            get =>
                IsInches
                    ? WatermarkViewUtils.ConvertMicronsToInches(HorizontalOffset)
                    : WatermarkViewUtils.ConvertMicronsToMillimeters(HorizontalOffset);

            set
            {
                if (IsInches)
                {
                    var inputMicrons = WatermarkViewUtils.ConvertInchesToMicrons(value);
                    HorizontalOffset = inputMicrons;
                }
                else
                {
                    var inputMicrons = WatermarkViewUtils.ConvertMillimetersToMicrons(value);
                    HorizontalOffset = inputMicrons;
                }
            }
        }

        /// <summary>
        /// Increment in the shown unit: 0.1 when inches, 1 when millimetres.
        /// </summary>
        public double OffsetStep =>
            IsInches
                ? 0.1
                : 1;

        /// <summary>
        /// All four limits share one symmetric range of plus or minus 228600 microns. Each read
        /// converts it into the current unit, so the bounds follow a unit switch without stored
        /// copies.
        /// </summary>
        public double VerticalOffsetMin =>
            IsInches
                ? WatermarkViewUtils.ConvertMicronsToInches(WatermarkVerticalOffset.Minimum)
                : WatermarkViewUtils.ConvertMicronsToMillimeters(WatermarkVerticalOffset.Minimum);

        public double VerticalOffsetMax =>
            IsInches
                ? WatermarkViewUtils.ConvertMicronsToInches(WatermarkVerticalOffset.Maximum)
                : WatermarkViewUtils.ConvertMicronsToMillimeters(WatermarkVerticalOffset.Maximum);

        public double HorizontalOffsetMin =>
            IsInches
                ? WatermarkViewUtils.ConvertMicronsToInches(WatermarkHorizontalOffset.Minimum)
                : WatermarkViewUtils.ConvertMicronsToMillimeters(WatermarkHorizontalOffset.Minimum);

        public double HorizontalOffsetMax =>
            IsInches
                ? WatermarkViewUtils.ConvertMicronsToInches(WatermarkHorizontalOffset.Maximum)
                : WatermarkViewUtils.ConvertMicronsToMillimeters(WatermarkHorizontalOffset.Maximum);

        /// <summary>
        /// Localised label fetched from the resource system on each read; the resource key depends
        /// on the unit.
        /// </summary>
        public string VerticalOffsetName =>
            IsInches
                ? ResourceSystem.GetString("WatermarkEditorVerticalOffsetInchesText")
                : ResourceSystem.GetString("WatermarkEditorVerticalOffsetMillimetersText");

        public string HorizontalOffsetName =>
            IsInches
                ? ResourceSystem.GetString("WatermarkEditorHorizontalOffsetInchesText")
                : ResourceSystem.GetString("WatermarkEditorHorizontalOffsetMillimetersText");

        /// <summary>
        /// Raw offset in microns. An unchanged value raises nothing. A new value announces the
        /// formatted property first, then the raw one.
        /// </summary>
        public int HorizontalOffset
        {
            get => _ho;
            set
            {
                if (!value.Equals(_ho))
                {
                    _ho = value;
                    PropertyChanged(this, new PropertyChangedEventArgs("FormattedHorizontalOffset"));
                    PropertyChanged(this, new PropertyChangedEventArgs("HorizontalOffset"));
                }
            }
        }

        /// <summary>
        /// Same rule as HorizontalOffset, for the vertical axis.
        /// </summary>
        public int VerticalOffset
        {
            get => _vo;
            set
            {
                if (!value.Equals(_vo))
                {
                    _vo = value;
                    PropertyChanged(this, new PropertyChangedEventArgs("FormattedVerticalOffset"));
                    PropertyChanged(this, new PropertyChangedEventArgs("VerticalOffset"));
                }
            }
        }
    }
}
