/*
 * Slider variant of a selection feature view. The slider position is a number, and an item is
 * chosen by matching the whole-number part of that position against each item's DisplayName.
 * Setting SliderValue clamps it to MaxValue and stores it. It then calls UpdateSelection, which
 * picks the matching item and raises SelectionChanged only when the selected Id changes, and
 * finally raises PropertyChanged. The left and right display names label the two ends of the
 * slider and, like MinValue and MaxValue, notify only on an actual change.
 */
using System;
using System.Linq;
using System.Windows;
using Tortadex.Common.Features;
using Tortadex.Common.Diagnostics;

namespace Tortadex.PrinterExtension.Common
{
    public partial class SliderFeatureView<T> : SelectionFeatureView<T> where T : BaseData
    {
        double _minValue;
        double _maxValue;
        string _sliderLeftDisplayName;
        string _sliderRightDisplayName;
        double _sliderValue;

        public SliderFeatureView()
        {
            Log.Enter();
            _sliderValue = 0;
            _minValue = 0;
            _maxValue = 0;
            _sliderLeftDisplayName = String.Empty;
            _sliderRightDisplayName = String.Empty;

            // SliderFeatureView_PropertyChanged is subscribed to this view's own PropertyChanged
            // event, so it runs for every change raised here, including SliderValue.
            PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(SliderFeatureView_PropertyChanged);
            Log.Exit();
        }

        public double SliderValue
        {
            get
            {
                Log.Msg(LogLevel.TRACE, "Get SliderValue - {0}", _sliderValue);
                return _sliderValue;
            }
            set
            {
                // Only the upper bound is applied: with MaxValue 5, setting 7 stores 5. Since
                // MaxValue starts at 0 and has a private setter, any positive value is stored as 0
                // until MaxValue is raised.
                if (value > MaxValue)
                    value = MaxValue;

                if (_sliderValue != value)
                {
                    _sliderValue = value;
                    // The selection is updated before PropertyChanged, so SelectionChanged
                    // listeners run first.
                    UpdateSelection(this, _sliderValue);
                    Log.Msg(LogLevel.TRACE, "SliderValue Property set to {0} ", _sliderValue);
                    NotifyPropertyChanged("SliderValue");
                }
            }
        }

        public string SliderLeftDisplayName
        {
            get { return _sliderLeftDisplayName; }
            set
            {
                if (_sliderLeftDisplayName != value)
                {
                    _sliderLeftDisplayName = value;
                    NotifyPropertyChanged("SliderLeftDisplayName");
                }
            }
        }

        public string SliderRightDisplayName
        {
            get { return _sliderRightDisplayName; }
            set
            {
                if (_sliderRightDisplayName != value)
                {
                    _sliderRightDisplayName = value;
                    NotifyPropertyChanged("SliderRightDisplayName");
                }
            }
        }

        public double MaxValue
        {
            get { return _maxValue; }
            private set
            {
                if (_maxValue != value)
                {
                    _maxValue = value;
                    NotifyPropertyChanged("MaxValue");
                }
            }
        }

        public double MinValue
        {
            get { return _minValue; }
            private set
            {
                if (_minValue != value)
                {
                    _minValue = value;
                    NotifyPropertyChanged("MinValue");
                }
            }
        }

        protected T MapSliderValueToItem(double sliderValue)
        {
            T result = default(T);
            // The cast truncates toward zero, so 2.7 gives "2" and -1.5 gives "-1"; this string is
            // compared with DisplayName, not Id.
            string id = ((Int16)sliderValue).ToString();

            try
            {
                // First throws when no item matches, and the catch turns that into a logged error
                // and a null result.
                result = Items.First(x => x.DisplayName.Equals(id));
            }
            catch (Exception e)
            {
                Log.Exception(LogLevel.ERROR, e, "Error while trying to Map SliderValue = {0} to Item", sliderValue);
            }

            return result;
        }

        public void UpdateSelection(object sender, double e)
        {
            Log.Enter();

            if (Items != null)
            {
                T item = MapSliderValueToItem(e);
                if (item != null)
                {
                    // An item with the same Id as the current selection is skipped. So moving from
                    // 2.2 to 2.8 maps both to "2" and raises SelectionChanged only once.
                    if (Selection == null || !item.Id.Equals(Selection.Id))
                    {
                        Selection = item;
                        Log.Msg(LogLevel.TRACE, " Setting Slider Selection to {0}", item.Id);
                        RaiseSelectionChangedEvent(this, new FeatureEventArgs<T>(item));
                    }
                }
            }
            else
            {
                Log.Msg(LogLevel.ERROR, "Null Items Collection");
            }

            Log.Exit();
        }
    }

}
