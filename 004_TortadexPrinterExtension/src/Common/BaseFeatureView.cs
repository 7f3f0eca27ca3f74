/*
 * Provides the base classes for one setting's view on the print settings screen. BaseFeatureView
 * names the elements used for focus, popups, visibility and hotkeys, and ConstrainableView adds
 * visibility, restriction and constraint icon state with change notification. SelectionFeatureView
 * holds the setting's items and current choice. Setting HelpIds or changing Selection first
 * recomputes the icon and then rebuilds HelpContent from the same help ids, so both stay in step.
 * User picks in a selector or checkbox are only passed on as SelectionChanged events; they do not
 * set Selection here.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Tortadex.Common;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.Common.Help;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Extensions;
using Tortadex.PrinterExtension.Hotkeys;


namespace Tortadex.PrinterExtension.Common
{
    /// <summary>
    /// Any users control inherites this class if want to
    /// shows "info icon" besides the feature label.
    /// </summary>
    public abstract class BaseFeatureView : UserControl
        , IHotkeyTarget
    {
        /// <summary>
        /// This property returns the focus target.
        /// </summary>
        public virtual FrameworkElement FocusTarget        
        {
            get
            {
                // Falls back to the whole control and writes a log entry on every read, so a view
                // without an override has itself as its focus target.
                Log.Msg(LogLevel.Info, "FocusTarget was not overridden in derived class.");
                return this;
            }
        }

        /// <summary>
        /// This property returns the alternate target.
        /// </summary>
        public virtual FrameworkElement AlternateFocusTarget
        {
            get
            {
                // Null by default, meaning the view offers no second element to focus.
                return null;
            }
        }


        /// <summary>
        /// Returns control who should show popup 
        /// </summary>
        public virtual FrameworkElement PopupTarget
        {
            get
            {
                // Like FocusTarget, the default is the control itself, with a log entry on every
                // read.
                Log.Msg(LogLevel.Info, "PopupTarget was not overridden in derived class.");
                return this;
            }
        }

        /// <summary>
        /// This property returns the visibility target.
        /// </summary>
        public virtual FrameworkElement VisibilityTarget
        {
            get
            {
                // The fade animations in ConstrainableView use GetVisibilityTarget, not this
                // property, so overriding one does not change the other.
                return this;
            }
        }

        /// <summary>
        /// This property returns the hotkey data template.
        /// </summary>
        public virtual DataTemplate HotkeyTemplate
        {
            get
            {
                // Null by default, meaning the view supplies no hotkey template.
                return null;
            }
        }
    }

    /// <summary>
    /// Holds the state behind a setting's constraint icon and help popup, and raises
    /// PropertyChanged by name so that bindings refresh. Derived views report warning help ids
    /// through GetWarningConstraint, and that result decides whether a warning shows the icon.
    /// </summary>
    public abstract class ConstrainableView : BaseFeatureView
        ,INotifyPropertyChanged, IConstrainableView
    {
        #region Constructor
        protected ConstrainableView()
        {
            // Starts visible, unrestricted, with no icon, no popup open, Info as the icon type and
            // a non-null help id set, so UpdateConstraintIcon and UpdateHelpContent can run before
            // HelpIds is ever assigned.
            _isFeatureVisible = true;
            _isFeatureRestricted = false;            
            _isConstraintIconVisible = false;
            _showPopupRight = false;
            _showPopupLeft = false;
            _constraintIconType = ConstraintHelpType.Info;
            _constraintHelpIds = new HelpIdsEventArgs();
        }
        #endregion

        #region Private members
        private bool _isFeatureRestricted;
        private bool _isFeatureVisible;
        private bool _isConstraintIconVisible;
        private ConstraintHelpType _constraintIconType;
        private HelpIdsEventArgs _constraintHelpIds;
        private bool _showPopupRight;
        private bool _showPopupLeft;
        /// <summary>
        /// These fields are static, so every instance of every derived view shares one copy of each
        /// value rather than keeping its own.
        /// </summary>
        protected static int dialingprefixlength, faxnumberlength, totalfaxnumberlength, maxfaxnumberlength, numberoffaxnumbers;
        #endregion

        #region Help Content

        private string _helpContent;
        public string HelpContent
        {
            get
            {
                return _helpContent;
            }
            set
            {
                // Every set raises PropertyChanged even when the text is unchanged; the text comes
                // from UpdateHelpContent whenever HelpIds or Selection changes.
                _helpContent = value;
                NotifyPropertyChanged("HelpContent");
            }
        }
       
        #endregion

        public HelpIdsEventArgs HelpIds
        {
            get
            {
                return _constraintHelpIds;
            }
            set
            {
                // The icon is recomputed before the text, and both read the new ids back through
                // this property, so the value must not be null, since both helpers call methods on
                // it.
                _constraintHelpIds = value;
                UpdateConstraintIcon();
                HelpContent = UpdateHelpContent();
                NotifyPropertyChanged("HelpIds");
            }
        }

        #region IConstrainableView implementation
        public bool IsFeatureVisible
        {
            get
            {
                return _isFeatureVisible;
            }
            set
            {
                // only set the value if it changed
                if (_isFeatureVisible != value && !HandleVisibility(value))
                {
                    // This runs only when HandleVisibility returned false, that is, before the
                    // main window is loaded; the flag then changes and is announced at once, with
                    // no animation.
                    _isFeatureVisible = value;
                    NotifyPropertyChanged("IsFeatureVisible");
                }
            }
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="value"></param>
        /// <returns>faulse if view is not created</returns>
        private bool HandleVisibility(bool value)
        {
            // Returns whether the animated path was taken, in which case that path has already set
            // the field and notified. Any exception, for example when there is no current
            // application or main window, is swallowed, and the result is whatever had been set by
            // then.
            bool viewCreated = false;
            try
            {
                if (Application.Current.MainWindow.IsLoaded) 
                {
                    viewCreated = true;
                    FrameworkElement visibilityTarget = GetVisibilityTarget();
                    if (!value)
                    {
                        // When hiding, the field changes at once, but PropertyChanged waits until
                        // the fade-out completes, so listeners hear of the change only after the
                        // element has faded.
                        _isFeatureVisible = value;
                        var contentOut = Animations.GetContentOut(visibilityTarget);
                        contentOut.Completed += new System.EventHandler(delegate(object param0, System.EventArgs param1)
                            {
                                
                                NotifyPropertyChanged("IsFeatureVisible");
                            });
                        contentOut.Begin();
                    }
                    else
                    {
                        // When showing, opacity is set to zero and the change is announced before
                        // the fade-in begins, so the element starts transparent rather than
                        // briefly appearing at full opacity.
                        visibilityTarget.Opacity = 0;
                        _isFeatureVisible = value;
                        NotifyPropertyChanged("IsFeatureVisible");
                        Animations.GetContentIn(visibilityTarget).Begin();
                    }
                }
            }
            catch
            {

            }
     
            return viewCreated;
        }

        /// <summary>
        /// Virtual method to gett the visibilitytarget to animate.
        /// </summary>
        protected virtual FrameworkElement GetVisibilityTarget()
        {
            // Derived views override this to animate an inner element instead of the whole
            // control.
            return this;
        }

        public bool IsFeatureRestricted
        {
            get 
            {
                return _isFeatureRestricted;
            }
            set
            {
                // only set the value if it changed
                if (_isFeatureRestricted != value)
                {
                    _isFeatureRestricted = value;
                    NotifyPropertyChanged("IsFeatureRestricted");
                }
            }
        }

        public bool IsConstraintIconVisible
        {
            get
            {
                return _isConstraintIconVisible;
            }
            set
            {
                // only set the value if it changed
                if (_isConstraintIconVisible != value)
                {
                    _isConstraintIconVisible = value;
                    NotifyPropertyChanged("IsConstraintIconVisible");
                }
            }
        }

        public bool ShowPopupRight
        {
            get
            {
                return _showPopupRight;
            }
            set
            {
                // only set the value if it changed
                if (_showPopupRight != value)
                {
                    _showPopupRight = value;
                    NotifyPropertyChanged("ShowPopupRight");
                }
            }
        }

        public bool ShowPopupLeft
        {
            get
            {
                return _showPopupLeft;
            }
            set
            {
                // only set the value if it changed
                if (_showPopupLeft != value)
                {
                    _showPopupLeft = value;
                    NotifyPropertyChanged("ShowPopupLeft");
                }
            }
        }

        public ConstraintHelpType ConstraintIconType
        {
            get
            {
                return _constraintIconType;
            }
            set
            {
                // only set the value if it changed
                if (_constraintIconType != value)
                {
                    _constraintIconType = value;
                    NotifyPropertyChanged("ConstraintIconType");
                }
            }
        }

        protected void OnConstraintIconEnterLeave(object sender, ConstraintIconEventArgs args)
        {
            // Null args are ignored.
            if (null == args)
                return;

            bool? showPopup = args.ShowPopup;
            bool showOnRight = args.ShowOnRight;
            // An icon on the right changes ShowPopupLeft, and otherwise ShowPopupRight changes. A
            // null ShowPopup flips the current flag instead of setting it, so ShowPopupLeft false
            // with ShowPopup null becomes true.
            if (showOnRight)
            {
                ShowPopupLeft = showPopup.HasValue ? showPopup.Value : !ShowPopupLeft;
            }
            else
            {
                ShowPopupRight = showPopup.HasValue ? showPopup.Value : !ShowPopupRight;
            }
        }
        #endregion // IConstrainableView implementation

        /// <summary>
        /// This property returns the feature enable status.
        /// </summary>
        public virtual bool IsFeatureEnabled
        {
            get
            {
                return _isFeatureEnabled;
            }
            set
            {
                // The value is not compared with the old one, and no PropertyChanged is raised.
                // Every set enables or disables the view (a setting the Configuration Utility
                // locked) and calls ModifyView, which is empty here and is overridden by views
                // that adjust their controls.
                _isFeatureEnabled = value;
                IsEnabled = value;
                ModifyView();
            }
        }
        
        /// <summary>
        /// This method modifies the view in runtime.
        /// </summary>
        public virtual void ModifyView()
        {
        }
        
        #region Implementation
        /// <summary>
        /// Views are enabled until told otherwise.
        /// </summary>
        private bool _isFeatureEnabled = true;
        #endregion

        #region Private members

        /// <summary>
        /// Returns null here; SelectionFeatureView returns the current selection's warning ids. A
        /// null or empty result keeps a warning from showing the icon and lets info entries show
        /// theirs.
        /// </summary>
        virtual protected System.Collections.Generic.IEnumerable<long> GetWarningConstraint()
        {
            return null;
        }

        protected void UpdateConstraintIcon()
        {
            System.Collections.Generic.IEnumerable<long> warningHelpIds = GetWarningConstraint();
            // The icon starts hidden so that each call recomputes it from the current ids, and any
            // restricted id wins outright and returns early.
            IsConstraintIconVisible = false;
            if (HelpIds.GetRestricteds().Count > 0)
            {
                ConstraintIconType = ConstraintHelpType.Restricted;
                IsConstraintIconVisible = true;
                return;
            }
            // A warning sets the type to Warning but shows the icon only when the derived view
            // reports at least one warning id.
            if (HelpIds.GetWarnings().Count > 0)
            {
                ConstraintIconType = ConstraintHelpType.Warning;
                if (warningHelpIds != null)
                    IsConstraintIconVisible = warningHelpIds.Count() > 0;
            }
            // Info takes over only when no warning ids are reported. Example: no restricteds, one
            // warning, one info and a null GetWarningConstraint result; the type becomes Warning
            // with the icon hidden, then Info with the icon visible.
            if (HelpIds.GetInfos().Count > 0)
            {
                if (warningHelpIds == null || warningHelpIds.Count() <= 0)
                {
                    ConstraintIconType = ConstraintHelpType.Info;
                    IsConstraintIconVisible = true;
                }
            }
        }

        protected string UpdateHelpContent()
        {
            // Lists restricted topics, then warning topics, then info topics, each written as
            // "localized icon label: description. ". For example, one restricted and one info id
            // give two such segments ending in a space, and no ids give an empty string.
            var strBuilder = new StringBuilder();
            foreach (HelpId id in HelpIds.GetRestricteds())
            {
                HelpTopic helpTopic = HelpSystem.GetHelpTopic(id.Id);
                strBuilder.Append(string.Format("{0}: {1}. ", ResourceSystem.GetString("RestrictedIcon"), helpTopic.Description));
            }
            foreach (HelpId id in HelpIds.GetWarnings())
            {
                HelpTopic helpTopic = HelpSystem.GetHelpTopic(id.Id);
                strBuilder.Append(string.Format("{0}: {1}. ", ResourceSystem.GetString("WarningIcon"), helpTopic.Description));
            }
            foreach (HelpId id in HelpIds.GetInfos())
            {
                HelpTopic helpTopic = HelpSystem.GetHelpTopic(id.Id);
                strBuilder.Append(string.Format("{0}: {1}. ", ResourceSystem.GetString("InformationIcon"), helpTopic.Description));
            }

            return strBuilder.ToString();
        }
        #endregion

        #region Notify

        public event PropertyChangedEventHandler PropertyChanged;

        // This method is called by the Set accessor of each property.
        // The CallerMemberName attribute that is applied to the optional propertyName
        // parameter causes the property name of the caller to be substituted as an argument.
        protected void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // Raising is skipped when nothing has subscribed; callers here always pass the
            // property name explicitly.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }

    /// <summary>
    /// A generic view for a setting whose choices are BaseData items. It holds the item list, the
    /// current Selection and a display name, and turns user picks into SelectionChanged events for
    /// whatever owns the setting.
    /// </summary>
    public abstract class SelectionFeatureView<T> : ConstrainableView, ISelectionFeatureView<T>, IConstrainableView where T : Tortadex.Common.Features.BaseData
    {
        #region Virtual methods
        protected override System.Collections.Generic.IEnumerable<long> GetWarningConstraint()
        {
            System.Collections.Generic.IEnumerable<long> helpIds = null;
            // Warning ids come from the current selection, so whether a warning shows the icon
            // depends on which item is chosen; the result is null before any selection.
            if (null != _selection)
            {
                helpIds = _selection.WarningHelpIds;
            }
            return helpIds;
        }
        #endregion

        #region ISelectionFeatureView implementation
        
        private string _defaultValue = string.Empty;
        virtual public  string DefaultValue
        {
            get
            {
                return _defaultValue;
            }
            set
            {
                // Stored without notification, unlike most properties here.
                _defaultValue = value;
            }
        }

        private System.Collections.ObjectModel.ReadOnlyCollection<T> _items;
        public System.Collections.ObjectModel.ReadOnlyCollection<T> Items
        {
            get
            {
                return _items;
            }
            set
            {
                // The collection is replaced as a whole and announced; OnCheckBoxChanged later
                // searches it for the matching toggle item.
                _items = value;
                NotifyPropertyChanged("Items");
            }
        }

        private string _featureDisplaName;
        public string FeatureDisplayName
        {
            get
            {
                return _featureDisplaName;
            }
            set
            {
                _featureDisplaName = value;
                NotifyPropertyChanged("FeatureDisplayName");
            }
        }

        public event EventHandler<Tortadex.Common.Features.FeatureEventArgs<T>> SelectionChanged;

        private T _selection;
        public T Selection
        {
            get
            {
                return _selection;
            }
            set
            {
                // Only set the value if it changed.
                if (value != null && !value.Equals(_selection))
                {
                    // Null is ignored, so Selection cannot be cleared once set, and an item equal
                    // to the current one by its own Equals changes nothing. A real change notifies
                    // and then refreshes the icon and help text, because the warning ids come from
                    // the new selection.
                    _selection = value;
                    Log.Msg(LogLevel.Error, "Selection = {0} Warnings={1}", _selection.DisplayName, _selection.IsWarningConstraint);

                    NotifyPropertyChanged("Selection");

                    // When a selection changes we may need
                    // to update the constraint icon.
                    UpdateConstraintIcon();
                    HelpContent = UpdateHelpContent();
                }
            }
        }

        private T _qPBselection;
        public virtual T QPBSelection
        {
            get
            {
                return _qPBselection;
            }
            set
            {
                // Only set the value if it changed.
                if (value != null && !value.Equals(_qPBselection))
                {
                    // Follows the same rule as Selection, ignoring null and equal values, but
                    // nothing is notified or refreshed.
                    _qPBselection = value;
                }
            }
        }


        private bool _isFeatureConfigUtilEnabled = true;
        public virtual bool IsFeatureConfigUtilEnabled
        {
            get
            {
                return _isFeatureConfigUtilEnabled;
            }
            set
            {
                // Stored only, with no notification or view update.
                _isFeatureConfigUtilEnabled = value;
            }
        }
        #endregion

        protected void RaiseSelectionChangedEvent(object sender, Tortadex.Common.Features.FeatureEventArgs<T> e)
        {
            // Lets derived views raise the event with a sender of their choice; it does nothing
            // when there are no subscribers.
            if (null != SelectionChanged)
            {
                SelectionChanged(sender, e);
            }
        }

        virtual protected void OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            Log.Enter();
            // Reacts only to Selector senders such as combo boxes that hold an item (a selector emptied
            // by new items or by typed text picks nothing); other senders fall through to the exit log.
            var combo = sender as Selector;
            if (null != combo && null != combo.SelectedItem)
            {
                // The cast requires the selector's items to be T. Selection itself is not set
                // here; the event is raised with this view as sender, and the subscriber decides
                // what happens.
                var selItem = (T)combo.SelectedItem;
                Log.Msg(LogLevel.Trace, "Selected value='{0}'", selItem.DisplayName);
                SelectionChanged(this, new Tortadex.Common.Features.FeatureEventArgs<T>(selItem));
            }
            Log.Exit();
        }

        virtual protected void OnCheckBoxChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            Log.Enter();
            var checkbox = sender as CheckBox;
            if (checkbox != null)
            {
                // An indeterminate, or null, check state counts as false.
                bool checkboxToggleState = (checkbox.IsChecked == true);
                // Raises the event for the first item whose ToggleState matches the box, so Items
                // must hold ToggleData entries. For example, checking the box sends the item whose
                // ToggleState is true.
                foreach (var item in this.Items)
                {
                    var toggleData = item as Tortadex.Common.Features.ToggleData;

                    if (toggleData.ToggleState == checkboxToggleState)
                    {
                        Log.Msg(LogLevel.Trace, "Selected value={0}", checkboxToggleState.ToString()); 
                        SelectionChanged(this, new Tortadex.Common.Features.FeatureEventArgs<T>(item));
                        break;
                    }
                }
            }
            Log.Exit();
        }
    }
}
