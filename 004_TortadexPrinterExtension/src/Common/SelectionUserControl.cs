/*
 * Base for feature views that passes the events of their inner controls on to outside subscribers.
 * Derived views wire their XAML handlers to the protected On… methods, and each method re-raises
 * the event publicly. Constraint-icon mouse, Space-key and focus-loss events become
 * ConstraintIconEnterLeave, carrying a show flag and a popup-suppression flag. Combo box mouse
 * capture switches main-window scrolling off and on, and UserControlStyle reports its changes
 * through PropertyChanged.
 */
namespace Tortadex.PrinterExtension.Common
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Runtime.CompilerServices;
    using Tortadex.PrinterExtension.Hotkeys;

    /// <summary>
    /// Base class to drive features like PaperSourceUserControl, PrintSizeUserControl, MediaTypesUserControl, OrientationUserControl. 
    /// </summary>
    public class SelectionUserControl : BaseFeatureView, INotifyPropertyChanged
    {
        #region Public variables and properties

        /// <summary>
        /// Raises PropertyChanged as "UserControlStyle" only when the value really changes, so
        /// assigning the same string twice notifies once.
        /// </summary>
        public string UserControlStyle
        {
            get { return _userControlStyle; }
            set 
            { 
                if(value != _userControlStyle)
                {
                    _userControlStyle = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Write-only, and the hotkey is not registered at assignment. Instead, the captured value
        /// is registered whenever the derived view's PopupTarget raises Loaded. PopupTarget must
        /// therefore already exist when this is set, and every assignment subscribes one more
        /// handler.
        /// </summary>
        public string Hotkey
        {
            set
            {
                this.PopupTarget.Loaded += (o, e) => HotkeyManager.RegisterControl(this, value, "Collection", false);
            }
        }
        #endregion

        #region Public events

        /// <summary>
        /// Every event starts with an empty delegate, so the On… methods below raise them without
        /// checking for subscribers.
        /// </summary>
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged = delegate { };
        public event EventHandler<ConstraintIconEventArgs> ConstraintIconEnterLeave = delegate { };

        /// <summary>
        /// Event handler to notify the caller about CheckBox event.  
        /// </summary>
        public event EventHandler<RoutedEventArgs> CheckBoxChanged = delegate { };

        /// <summary>
        /// Event handler to notify the caller about ComboBoxLostFocus event.
        /// </summary>
        public event EventHandler<RoutedEventArgs> ComboBoxLostFocus = delegate { };

        /// <summary>
        /// Event handler to notify the caller about ComboBoxGotFocus event.
        /// </summary>
        public event EventHandler<RoutedEventArgs> ComboBoxGotFocus = delegate { };

        #endregion

        #region Protected methods

        protected void OnConstraintIconMouseEnter(object sender, MouseEventArgs e)
        {
            // suppressPopup is true when PopupHelper reports that no popup can be shown to the
            // right of the icon. Entering passes show as true, while leaving and losing focus pass
            // false.
            var suppressPopup = !PopupHelper.CanShowRightPopup(sender as UIElement);
            ConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(true, suppressPopup));
        }

        protected void OnConstraintIconMouseLeave(object sender, MouseEventArgs e)
        {
            var suppressPopup = !PopupHelper.CanShowRightPopup(sender as UIElement);
            ConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(false, suppressPopup));
        }

        protected void OnConstraintIconKeyDown(object sender, KeyEventArgs e)
        {
            var element = sender as UIElement;
            // Only the Space key acts; other keys, or a sender that is not a UIElement, are
            // ignored. Unlike the mouse and focus handlers, it calls PopupHelper.SetCursor on the
            // element first and passes show as null.
            if (element != null && e != null && e.Key == Key.Space)
            {
                var suppressPopup = !PopupHelper.CanShowRightPopup(element);
                PopupHelper.SetCursor(element);
                ConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(null, suppressPopup));
            }
        }

        protected void OnConstraintIconLostFocus(object sender, RoutedEventArgs e)
        {
            var suppressPopup = !PopupHelper.CanShowRightPopup(sender as UIElement);
            ConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(false, suppressPopup));
        }

        protected void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectionChanged(sender, e);
        }
        
        /// <summary>
        /// The function which eventually notifies the caller about the CheckBox event.
        /// </summary>
        protected void OnCheckBoxChanged(object sender, RoutedEventArgs e)
        {
            CheckBoxChanged(sender, e);
        }

        /// <summary>
        /// The function which eventually notifies the caller about the ComboBoxLostFocus event.
        /// </summary>
        protected void OnComboBoxLostFocus(object sender, RoutedEventArgs e)
        {
            ComboBoxLostFocus(sender, e);
        }

        /// <summary>
        /// The function which eventually notifies the caller about the ComboBoxGotFocus event.
        /// </summary>
        protected void OnComboBoxGotFocus(object sender, RoutedEventArgs e)
        {
            ComboBoxGotFocus(sender, e);
        }

        protected void OnComboBoxGotMouseCapture(object sender, EventArgs e)
        {
            // The flag is static and window-wide. It is cleared while a combo box holds mouse
            // capture and set again in OnComboBoxLostMouseCapture, so both handlers must be wired
            // as a pair or scrolling stays off.
            PrintPreferencesWindow.IsMainWindowScrollingEnabled = false;
        }

        protected void OnComboBoxLostMouseCapture(object sender, EventArgs e)
        {
            PrintPreferencesWindow.IsMainWindowScrollingEnabled = true;
        }

        #endregion 

        #region Private members

        private string _userControlStyle;

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        #endregion
        #region Protected methods 

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so setters call this with no
        /// argument.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
