/*
 * Shows a modal dialog where the user edits a name, prefilled from the old one, and accepts it
 * only when a caller-supplied delegate reports the trimmed name as unique. The constructor sets up
 * the delegate, labels and length limit, and makes the window its own binding source. Text edits
 * enable or disable the OK button. Pressing OK runs the uniqueness check. It then either closes
 * with a true dialog result, or shows an inline error icon and a tooltip under the text box and
 * keeps the dialog open. The caller reads NewName after ShowDialog returns true.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;

using Tortadex.Common.Diagnostics;
using Tortadex.Common.Resources;

namespace Tortadex.PrinterExtension.Common
{
    /// <summary>
    /// RenameDialog is a standard potentially shared dialog for renaming an item,
    /// using a caller supplied check that the new name is unique.
    /// </summary>
    public partial class RenameDialog : Window
    {
        /// <summary>
        /// ErrorIconDescProperty
        /// </summary>
        public static readonly DependencyProperty ErrorIconDescProperty =
                    DependencyProperty.Register("ErrorIconDesc", typeof(string), typeof(RenameDialog));

        /// <summary>
        /// ErrorVisibleProperty
        /// </summary>
        public static readonly DependencyProperty ErrorVisibleProperty = DependencyProperty.Register("ErrorVisible",
                                                                                                     typeof(bool),
                                                                                                     typeof(
                                                                                                         RenameDialog),
                                                                                                     new PropertyMetadata
                                                                                                         (false));

        /// <summary>
        /// NewNameProperty
        /// </summary>
        public static readonly DependencyProperty NewNameProperty = DependencyProperty.Register("NewName",
                                                                                                typeof(string),
                                                                                                typeof(RenameDialog),
                                                                                                new PropertyMetadata(""));

        #region Methods

        /// <summary>
        /// RenameDialog
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="method"></param>
        /// <param name="dialogTitle"></param>
        /// <param name="dialogLabel"></param>
        /// <param name="maxTextLength"></param>
        public RenameDialog(string oldName, IsUnique method, string dialogTitle, string dialogLabel, ushort maxTextLength)
        {
            // InitializeComponent must run first, because the lines below use named elements such
            // as renameButtonOK and newNameTextBox that it creates.
            InitializeComponent();
            NewName = oldName.Trim();
            // An old name made only of spaces trims to "", so OK starts disabled until the user
            // types something that is not blank.
            if (NewName.Length == 0)
            {
                renameButtonOK.IsEnabled = false;
            }

            _isUnique = method;
            DialogTitle = dialogTitle;
            RenameLabel = dialogLabel;
            // The ushort parameter caps typed input at 0 to 65535 characters; in WPF a MaxLength
            // of 0 means no limit at all.
            newNameTextBox.MaxLength = maxTextLength;

            InLineErrorIcon.Source = (BitmapImage)Application.Current.Resources["errorIcon24Source"];
            ErrorIconDesc = ResourceSystem.GetString("ErrorIcon");
            ErrorVisible = false;

            // Making the window its own DataContext lets the XAML read the labels, NewName and
            // error state straight from these properties.
            this.DataContext = this;
        }

        #endregion

        private IsUnique _isUnique;

        /// <summary>
        /// Returns true when the proposed name, already trimmed by OnOkay, may be used.
        /// </summary>
        public delegate bool IsUnique(string newName);

        #region Properties (9)

        /// <summary>
        /// CancelButtonLabel
        /// </summary>
        public string CancelButtonLabel
        {
            // Label strings are looked up from resources on every read rather than cached.
            get { return ResourceSystem.GetString("CancelButton"); }
        }

        /// <summary>
        /// DialogTitle
        /// </summary>
        public string DialogTitle { get; set; }

        /// <summary>
        /// ErrorIconDesc
        /// </summary>
        public string ErrorIconDesc
        {
            get { return (string) GetValue(ErrorIconDescProperty); }
            set { SetValue(ErrorIconDescProperty, value); }
        }

        /// <summary>
        /// ErrorText
        /// </summary>
        public string ErrorText
        {
            get { return ResourceSystem.GetString("RenameErrorText"); }
        }

        /// <summary>
        /// ErrorVisible
        /// </summary>
        public bool ErrorVisible
        {
            get { return (bool) GetValue(ErrorVisibleProperty); }
            set { SetValue(ErrorVisibleProperty, value); }
        }

        /// <summary>
        /// NewName
        /// </summary>
        public string NewName
        {
            get { return (string) GetValue(NewNameProperty); }
            set { SetValue(NewNameProperty, value); }
        }

        /// <summary>
        /// OKButtonLabel
        /// </summary>
        public string OKButtonLabel
        {
            get { return ResourceSystem.GetString("OKButton"); }
        }

        /// <summary>
        /// RenameLabel
        /// </summary>
        public string RenameLabel { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// OnOkay
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOkay(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBoxResult.Yes;

            // Only the trimmed text is checked, so "  Report " is tested as "Report", while
            // NewName itself stays as typed.
            bool isUnique = _isUnique(NewName.Trim());

            // A rejected name keeps the dialog open, shows the inline error and tooltip, and
            // disables OK until the text changes again.
            if (!isUnique)
            {
                ErrorVisible = true;
                SetTooltip(ErrorText);
                renameButtonOK.IsEnabled = false;
                result = MessageBoxResult.No;
            }

            if (result == MessageBoxResult.Yes)
            {
                // Setting DialogResult makes ShowDialog return true to the caller.
                DialogResult = true;
                Close();
            }
        }

        private void NewName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Enables OK for any text containing a non-space character, e.g. "a", and disables it
            // for "" or "   ".
            if (string.IsNullOrEmpty(NewName) || (NewName.Trim().Length == 0))
            {
                renameButtonOK.IsEnabled = false;
            }
            else
            {
                renameButtonOK.IsEnabled = true;
            }
        }

        #endregion

        #region Tooltips

        private void SetTooltip(string message)
        {
            accessibleErrorTooltip.Content = message;
            // Closing an already open tooltip first, with StaysOpen set so it does not hide by
            // itself, lets the reopen below show the new message in place.
            if (accessibleErrorTooltip.IsOpen)
            {
                accessibleErrorTooltip.StaysOpen = true;
                accessibleErrorTooltip.IsOpen = false;
            }

            accessibleErrorTooltip.PlacementTarget = newNameTextBox;
            accessibleErrorTooltip.Placement = PlacementMode.Bottom;

            accessibleErrorTooltip.IsOpen = true;
        }

        #endregion
    }
}
