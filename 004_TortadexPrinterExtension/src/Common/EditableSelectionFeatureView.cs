/*
 * Lets a combo box over BaseData items also accept free text. When the combo box loses focus, its
 * text is compared with the display names of Items. Text that matches no item is trimmed, wrapped
 * in a new BaseData, stored as Selection, and announced through the selection-changed event. When
 * the combo box gets focus, the focused text box is given MaximumLength as its length limit.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;

namespace Tortadex.PrinterExtension.Common
{
    public abstract class EditableSelectionFeatureView : SelectionFeatureView<BaseData>, IEditableSelectionFeatureView
    {
        private bool _isTextEditable;

        protected EditableSelectionFeatureView()
        {
            // Typing starts out enabled, and the setter raises the change notification so that
            // bindings pick it up.
            this.IsTextEditable = true;
        }

        /// <summary>
        /// Copied into the focused text box's MaxLength; the default of 0 means no limit on a WPF
        /// TextBox.
        /// </summary>
        public int MaximumLength { get; set; }

        public bool IsTextEditable
        {
            get { return _isTextEditable; }
            set
            {
                _isTextEditable = value;
                NotifyPropertyChanged("IsTextEditable");
            }
        }

        protected virtual void OnComboBoxLostFocus(object sender, RoutedEventArgs e)
        {
            string selectedValue = (sender as ComboBox).Text;
            bool exist = false;

            Log.Enter("", "OnComboBoxLostFocus");

            if (selectedValue != null)
            {
                Log.Msg(LogLevel.Normal, "Selected value={0}", selectedValue);

                // The comparison is exact and case-sensitive, and it uses the text before
                // trimming.
                foreach (BaseData item in Items)
                {
                    if (item.DisplayName == selectedValue)
                    {
                        exist = true;
                        break;
                    }
                }

                // Verify if the value typed is not in the list
                if (exist == false)
                {
                    // SpaceTrim the string
                    Regex regex = new Regex("^[ \t\r\n]+|[ \t\r\n]+$");
                    // Only the ends are trimmed, so " A\t" becomes "A". Because the match test ran
                    // earlier, typing " A" when an item shows "A" creates a new BaseData("A","A")
                    // rather than picking that item.
                    selectedValue = regex.Replace(selectedValue, "");

                    BaseData selection = new BaseData(selectedValue, selectedValue);

                    this.Selection = selection;
                    Log.Msg(LogLevel.Normal, "Added value={0}", selection.DisplayName);

                    // The event is raised only for typed text; text that matches an item leaves
                    // Selection and the event untouched.
                    RaiseSelectionChangedEvent(this, new FeatureEventArgs<BaseData>(selection));
                }
            }

            Log.Exit("", "OnComboBoxLostFocus");
        }

        protected virtual void OnComboBoxGotFocus(Object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox textbox = sender as TextBox;

                Log.Enter("", "OnComboBoxGotFocus");

                // Set the textbox max length
                textbox = e.OriginalSource as TextBox;
                // Only a TextBox that really received focus gets the limit.
                if (textbox != null)
                {
                    textbox.MaxLength = this.MaximumLength;
                }

                Log.Exit("", "OnComboBoxGotFocus");
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown.
                Log.Exception(LogLevel.Error, ex, "Failed in OnComboBoxGotFocus()");
            }
        }
    }
}
