/*
 * Adapts a toggle feature's options into one advanced layout item. The feature model sets Items
 * and Selection, and IsSelected is derived from whether the selection is a ToggleData that is on.
 * Setting IsSelected looks up the option with the wanted state and raises SelectionChanged with
 * it. If a handler sets Selection during that event, _isSettingSelected keeps the deselection from
 * being announced.
 */
namespace Tortadex.Common.Features.AdvancedLayout
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// Shows an on/off feature (booklet, poster) as an item of the advanced layout. To the feature
    /// model it is a selection view of ToggleData items; to AdvancedLayoutView it is an item that
    /// is selected while the feature's "on" option is the selection.
    /// Setting IsSelected passes the matching option on as SelectionChanged, like a check box. The
    /// IsSelected notification is raised when the item becomes selected, and when it stops being
    /// selected by the model's doing (a preset, another setting); not when it was set to false,
    /// because AdvancedLayoutView answers a deselection by selecting the normal layout.
    /// </summary>
    public abstract class AdvancedLayoutItemAdapter<T> : IAdvancedLayoutItem, ISelectionFeatureView<T> where T : BaseData
    {
        private static readonly long[] NoHelpIds = new long[0];

        private ReadOnlyCollection<T> _items;
        private T _selection;
        private T _qpbSelection;
        /// <summary>
        /// True only while SelectionChanged is being raised from the IsSelected setter.
        /// </summary>
        private bool _isSettingSelected;

        protected AdvancedLayoutItemAdapter()
        {
            DefaultValue = string.Empty;
            IsFeatureConfigUtilEnabled = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<FeatureEventArgs<T>> SelectionChanged;

        #region ISelectionFeatureView
        public ReadOnlyCollection<T> Items
        {
            get { return _items; }
            // Unhooks the old items before hooking the new ones, so a replaced list no longer
            // raises notifications here.
            set
            {
                if (_items != null)
                {
                    foreach (T item in _items)
                    {
                        item.PropertyChanged -= Item_PropertyChanged;
                    }
                }
                _items = value;
                if (_items != null)
                {
                    foreach (T item in _items)
                    {
                        item.PropertyChanged += Item_PropertyChanged;
                    }
                }
                NotifyPropertyChanged("Items");
                NotifyPropertyChanged("RestrictedHelpIds");
            }
        }

        public T Selection
        {
            get { return _selection; }
            set
            {
                // A null value is ignored, and so is an item equal to the current one by Id and
                // DisplayName, so no notification fires.
                if (value != null && !value.Equals(_selection))
                {
                    bool wasSelected = IsSelected;
                    _selection = value;
                    NotifyPropertyChanged("Selection");
                    // Example: the model switches from the on option to the off option, giving
                    // wasSelected true, IsSelected false and a false flag, so IsSelected is
                    // announced. The same switch made inside the IsSelected setter has the flag
                    // set and is not announced.
                    if (wasSelected != IsSelected && (IsSelected || !_isSettingSelected))
                    {
                        NotifyPropertyChanged("IsSelected");
                    }
                    NotifyPropertyChanged("WarningHelpIds");
                }
            }
        }

        public string FeatureDisplayName { get; set; }

        public string DefaultValue { get; set; }

        public T QPBSelection
        {
            get { return _qpbSelection; }
            set
            {
                if (value != null)
                {
                    _qpbSelection = value;
                }
            }
        }

        public bool IsFeatureConfigUtilEnabled { get; set; }
        #endregion

        #region IAdvancedLayoutItem
        public bool IsSelected
        {
            get
            {
                // Any selection that is not a ToggleData, including no selection, counts as not
                // selected.
                ToggleData toggle = _selection as ToggleData;
                return toggle != null && toggle.ToggleState;
            }
            set
            {
                // Nothing happens before Items is set or when the requested state already holds.
                if (value == IsSelected || _items == null)
                {
                    return;
                }

                T item = FindToggleItem(value);
                if (item != null && SelectionChanged != null)
                {
                    _isSettingSelected = true;
                    try
                    {
                        SelectionChanged(this, new FeatureEventArgs<T>(item));
                    }
                    finally
                    {
                        // The finally block clears the flag even if a handler throws.
                        _isSettingSelected = false;
                    }
                }
            }
        }

        public IEnumerable<long> WarningHelpIds
        {
            get
            {
                T on = FindToggleItem(true);
                // Warnings are reported only while the on option is chosen, whereas
                // RestrictedHelpIds below reports the on option's restrictions in either state.
                return (IsSelected && on != null) ? on.WarningHelpIds : NoHelpIds;
            }
        }

        public IEnumerable<long> RestrictedHelpIds
        {
            get
            {
                T on = FindToggleItem(true);
                return on != null ? on.RestrictedHelpIds : NoHelpIds;
            }
        }
        #endregion

        private T FindToggleItem(bool state)
        {
            if (_items == null)
            {
                return null;
            }
            // The cast goes through BaseData because C# does not convert a type parameter straight
            // to a class derived from its constraint; the first item with the wanted state wins.
            return _items.FirstOrDefault(i => (i as ToggleData) != null && ((ToggleData)(BaseData)i).ToggleState == state);
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only help-id changes of an item are passed on; WarningHelpIds is announced even for
            // an item that is not chosen, and its getter then decides what to report.
            if (e.PropertyName == "WarningHelpIds")
            {
                NotifyPropertyChanged("WarningHelpIds");
            }
            else if (e.PropertyName == "RestrictedHelpIds")
            {
                NotifyPropertyChanged("RestrictedHelpIds");
            }
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            // Copying the handler first means an unsubscribe between the test and the call cannot
            // leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
