/*
 * Keeps a masked PIN box in step with a BaseData feature value. Each change is checked with
 * PINHelper: accepted text becomes the new content and is raised through FeatureContentChanged,
 * and rejected text is rolled back to the last content. IsValid drives the inline error message
 * and the tooltip. A PIN counts as complete only at the one length that MinimumLength and
 * MaximumLength both set. Setting FeatureContent writes the box, which feeds back through the same
 * change handler.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Reflection;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.Common.Utils;
using Tortadex.PrinterExtension.Common;
using Tortadex.PrinterExtension.Extensions;
using Tortadex.PrinterExtension.Hotkeys;

namespace Tortadex.PrinterExtension.Features.PrintHoldPIN
{
    /// <summary>
    /// Interaction logic for PrintHoldPINView.xaml
    /// </summary>
    [FeatureStackId(FeatureStackId.PrintHoldPIN, FeatureStackLevel.External)]
    public partial class PrintHoldPINView : ConstrainableView, IValidatableView, IContentFeatureView<BaseData>
    {
        /// <summary>
        /// Registered under the wrapper's name PINErrorIconDesc rather than the field's name, so
        /// bindings to that property reach it.
        /// </summary>
        public static readonly DependencyProperty PINErrorIconProperty =
            DependencyProperty.Register("PINErrorIconDesc", typeof(string), typeof(PrintHoldPINView));
        public static readonly DependencyProperty PINErrorTextProperty =
            DependencyProperty.Register("PINErrorText", typeof(string), typeof(PrintHoldPINView));

        private string _featureDisplayName;
        private BaseData _content;
        /// <summary>
        /// Shared by MinimumLength and MaximumLength, so whichever is set last wins: MinimumLength
        /// 6 then MaximumLength 4 leaves 4, and only a 4-character PIN is complete.
        /// </summary>
        private int _requiredPINLength;
        private bool _isValid;
        /// <summary>
        /// Last accepted PIN; it starts empty so its Length can be read before any input.
        /// </summary>
        private string _pinValue = string.Empty;

        public PrintHoldPINView()
        {
            InitializeComponent();
            DataContext = this;
            Loaded += PrintHoldPINView_Loaded;
        }

        /// <summary>
        /// Both icons come from the application resource errorIcon24Source, and are null when that
        /// resource is absent or not a BitmapImage. The hotkey name Collection matches the visual
        /// parent that IsValid brings into view.
        /// </summary>
        private void PrintHoldPINView_Loaded(object sender, RoutedEventArgs e)
        {
            PINErrorIcon.Source = Application.Current.Resources["errorIcon24Source"] as System.Windows.Media.Imaging.BitmapImage;
            InLineErrorIcon.Source = Application.Current.Resources["errorIcon24Source"] as System.Windows.Media.Imaging.BitmapImage;
            PINErrorIconDesc = ResourceSystem.GetString("ErrorIcon");
            PINErrorText = String.Format(ResourceSystem.GetString("PrintHoldPINErrorText"), PINHelper.MinimumPINCharacter, PINHelper.MaximumPINCharacter);
            PINInvalidTooltip.PlacementTarget = PINBox;
            HotkeyManager.RegisterControl(this, HotkeyDefs.PrintHoldPIN, "Collection");
        }

        public bool IsValid
        {
            get
            {
                return _isValid;
            }
            set
            {
                // False focuses the PIN box and brings its Collection ancestor into view when one
                // exists; the help display updates on every set, even one that does not change the
                // value.
                _isValid = value;

                if (_isValid == false)
                {
                    PINBox.Focus();
                    FrameworkElement p = PINBox.FindNamedVisualParent<FrameworkElement>("Collection");
                    if (p != null)
                        p.BringIntoView();
                }

                HandleInvalidPINHelpVisibility(_isValid);
            }
        }

        /// <summary>
        /// False fades in the inline message only if the stored PIN is shorter or longer than the
        /// required length and the message is hidden, then closes and reopens the tooltip so it
        /// pops up again. True fades the message out and, once the animation completes, collapses
        /// it and closes the tooltip.
        /// </summary>
        private void HandleInvalidPINHelpVisibility(bool value)
        {
            if (value == false)
            {
                if (_pinValue.Length != _requiredPINLength && inlineErrorMessage.Visibility == Visibility.Collapsed)
                {
                    inlineErrorMessage.Opacity = 0.0;
                    inlineErrorMessage.Visibility = Visibility.Visible;
                    Storyboard sb = Animations.GetContentIn(inlineErrorMessage);
                    sb.Begin();
                }

                if (PINInvalidTooltip.IsOpen == true)
                {
                    PINInvalidTooltip.StaysOpen = true;
                    PINInvalidTooltip.IsOpen = false;
                }
                PINInvalidTooltip.IsOpen = true;
                PINInvalidTooltip.StaysOpen = false;
            }
            else
            {
                var sb = Animations.GetContentOut(inlineErrorMessage);
                sb.Completed += (s, e) =>
                {
                    inlineErrorMessage.Visibility = Visibility.Collapsed;
                    PINInvalidTooltip.StaysOpen = true;
                    PINInvalidTooltip.IsOpen = false;
                };
                sb.Begin();
            }
        }

        /// <summary>
        /// With no content there are no warning help IDs and null is returned.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<long> GetWarningConstraint()
        {
            if (_content != null)
            {
                return _content.WarningHelpIds;
            }

            return null;
        }

        /// <summary>
        /// Handling the event keeps the PIN box's context menu from opening.
        /// </summary>
        private void PasswordBox_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Every accepted change is published, partial PINs included: with a length of 4, typing 1
        /// and then 12 raises content without touching IsValid, and 1234 also sets it true. A short
        /// PIN never sets IsValid false here.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox entry = sender as PasswordBox;

            if (PINHelper.IsValid(entry.Password) == true)
            {
                // Valid PIN, make the feature valid if this meets the minimum length
                _pinValue = entry.Password;
                if (_pinValue.Length == _requiredPINLength)
                {
                    IsValid = true;
                }

                // Only the length is logged, as asterisks.
                Log.Msg(LogLevel.debug, @"PIN changed ='{0}'", new string('*', _pinValue.Length));
                _content = new BaseData(_pinValue, _pinValue);
                _featureContentChanged(sender, new FeatureEventArgs<BaseData>(_content));
            }
            else
            {
                ResetInvalidPassword(sender, entry);
            }
        }

        /// <summary>
        /// If the stored PIN is at full length but the content Id fails PINHelper, nothing valid
        /// remains, so the box is cleared. Otherwise the box reverts to the content Id, or to empty
        /// when there is no content. That assignment raises PasswordChanged again, so the old value
        /// is republished, and the caret moves to the end through PasswordBox's non-public Select.
        /// With content 12 and a length of 4, rejected input returns to 12 and shows the message.
        /// </summary>
        private void ResetInvalidPassword(object sender, PasswordBox entry)
        {
            // Invalid PIN (either an invalid new character was entered or too many have been typed) - reset into previous valid value.
            if (_pinValue.Length == _requiredPINLength && PINHelper.IsValid(_content.Id) == false)
            {
                // Invalid and we are no longer able to recover as the _content no longer holds a valid PIN, clear the field
                Log.Msg(LogLevel.debug, @"PIN changed ='{0}'", string.Empty);
                entry.Password = string.Empty;
                IsValid = false;
            }
            else
            {
                // We can recover, revert to the last known content value
                entry.Password = (_content != null) ? _content.Id : string.Empty;

                // select the last character to be deleted 
                entry.GetType()
                    .GetMethod("Select", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(
                        entry,
                        new object[] { entry.Password.Length, entry.Password.Length });

                IsValid = false;
            }
        }

        /// <summary>
        /// Leaving the box closes the tooltip, setting StaysOpen true first as every close here
        /// does.
        /// </summary>
        private void PINBox_LostFocus(object sender, RoutedEventArgs e)
        {
            PINInvalidTooltip.StaysOpen = true;
            PINInvalidTooltip.IsOpen = false;
            PasswordBox entry = sender as PasswordBox;
            string password = entry.Password;
            Log.Msg(LogLevel.debug, @"PIN ='{0}'", new string('*', password.Length));
        }

        private void PINBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting all on focus lets the next keystroke replace the whole PIN.
            PINBox.SelectAll();
        }


        /// <summary>
        /// Starts as an empty delegate, so raising it needs no null check; the
        /// FeatureContentChanged accessors add and remove handlers here.
        /// </summary>
        private EventHandler<FeatureEventArgs<BaseData>> _featureContentChanged = delegate { };

        #region IContentFeatureView<FeatureData<BaseData>> Members

        public string PINErrorIconDesc
        {
            get { return (string)this.GetValue(PINErrorIconProperty); }
            set { this.SetValue(PINErrorIconProperty, value); }
        }

        public string PINErrorText
        {
            get { return (string)this.GetValue(PINErrorTextProperty); }
            set { this.SetValue(PINErrorTextProperty, value); }
        }

        /// <summary>
        /// When a tooltip property is bound to a FeatureInstance property such as FeatureInstance.HelpID or FeatureInstance.LocalizedDisplayName the property is
        /// not found during tooltip opening. As a workaround this binding is placed here.
        /// </summary>
        public List<object> ConstraintHelpIds
        {
            // Always two entries: HelpIds, then the content's warning help IDs, or null when there
            // is no content.
            get
            {
                if (FeatureContent != null)
                {
                    return new List<object>() { HelpIds, FeatureContent.WarningHelpIds };
                }

                return new List<object>() { HelpIds, null };
            }
        }

        public string FeatureDisplayName
        {
            get
            {
                return _featureDisplayName;
            }
            set
            {
                _featureDisplayName = value;
                NotifyPropertyChanged("FeatureDisplayName");
            }
        }

        public event EventHandler<FeatureEventArgs<BaseData>> FeatureContentChanged
        {
            add
            {
                _featureContentChanged += value;
            }

            remove
            {
                _featureContentChanged -= value;
            }
        }

        public BaseData FeatureContent
        {
            get
            {
                return _content;
            }

            // Null, and a value equal to the current content, are ignored; otherwise only value.Id
            // is kept in a new BaseData. Writing PINBox.Password raises PasswordChanged, which
            // runs the typing path and may replace _content again.
            set
            {
                if (value != null && _content != value)
                {
                    _content = new BaseData(value.Id, value.Id);
                    Log.Msg(LogLevel.verbose, @"PIN = {0}", "****");

                    // Update the view to match the new value
                    PINBox.Password = _content.Id;
                    NotifyPropertyChanged("FeatureContent");

                    UpdateConstraintIcon();
                }
            }
        }

        #region Constraints

        public int MinimumLength
        {
            get
            {
                return _requiredPINLength;
            }

            // Changing either length property changes both getters, but only this property's name
            // is notified.
            set
            {
                if (_requiredPINLength != value)
                {
                    _requiredPINLength = value;
                    NotifyPropertyChanged("MinimumLength");
                    UpdateConstraintIcon();
                }
            }
        }

        public int MaximumLength
        {
            get
            {
                return _requiredPINLength;
            }

            set
            {
                if (_requiredPINLength != value)
                {
                    _requiredPINLength = value;
                    NotifyPropertyChanged("MaximumLength");
                    UpdateConstraintIcon();
                }
            }
        }

        protected void OnConstraintIconMouseEnter(object sender, MouseEventArgs e)
        {
            OnConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(true));
        }

        protected void OnConstraintIconMouseLeave(object sender, MouseEventArgs e)
        {
            OnConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(false));
        }

        /// <summary>
        /// Space passes null rather than true or false; other keys and a null event do nothing.
        /// </summary>
        protected void OnConstraintIconKeyDown(object sender, KeyEventArgs e)
        {
            if (e != null)
            {
                if (e.Key == Key.Space)
                {
                    OnConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(null));
                }
            }
        }

        protected void OnConstraintIconLostFocus(object sender, RoutedEventArgs e)
        {
            OnConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(false));
        }

        #endregion
        #endregion

        #region ConstrainableView

        public override FrameworkElement FocusTarget
        {
            get { return PINBox; }
        }

        public override FrameworkElement AlternateFocusTarget
        {
            get { return constraintIcon; }
        }

        public override FrameworkElement PopupTarget
        {
            get { return PINLabel; }
        }

        #endregion
    }
}
