/*
 * Keeps a numeric count for a spin-edit control, together with the limits and captions that the
 * control shows. Setting Count pushes MinCount, MaxCount and the count's text into the
 * SpinEditUserControl held as Content. Edits made in that control come back through
 * SpinEditTextBox_TextChanged and are passed on as CountChanged. The error text names both limits
 * and is rebuilt whenever either limit is set. The constraint-icon handlers convert mouse, Space
 * key and focus events into one shared enter/leave call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Tortadex.PrinterExtension.Common;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;

namespace Tortadex.PrinterExtension.Common
{
    public class SpinEditView : ConstrainableView, ISpinEditView
    {
        /// <summary>
        /// Count defaults to 0. The callback runs only when the stored value changes, so setting
        /// the same number again does not refresh the control.
        /// </summary>
        public static readonly DependencyProperty CountProperty =
                                    DependencyProperty.Register("Count", typeof(int), typeof(SpinEditView), new PropertyMetadata(0, OnCountPropertyChanged));

        public static readonly DependencyProperty SpinEditDecrementTextProperty = DependencyProperty.Register("SpinEditDecrementText", typeof(string), typeof(SpinEditView));
        public static readonly DependencyProperty SpinEditIncrementTextProperty = DependencyProperty.Register("SpinEditIncrementText", typeof(string), typeof(SpinEditView));

        public static readonly DependencyProperty SpinEditErrorIconProperty = DependencyProperty.Register("SpinEditErrorIconDesc", typeof(string), typeof(SpinEditView));
        public static readonly DependencyProperty SpinEditErrorTextProperty = DependencyProperty.Register("SpinEditErrorText", typeof(string), typeof(SpinEditView));

        /// <summary>
        /// The limits start at 1 and 999. They go into the error text and are copied into the
        /// control each time Count changes.
        /// </summary>
        protected int _maxCount = 999;
        protected int _minCount = 1;

        public SpinEditView()
        {
            // Initial the error icon
            this.SpinEditErrorIconDesc = ResourceSystem.GetString("ErrorIcon");
            // With the default limits the format arguments are "1" and "999"; the MinCount and
            // MaxCount setters rebuild this text later.
            this.SpinEditErrorText = string.Format(ResourceSystem.GetString("SpinEditErrorText"), this._minCount.ToString(), this._maxCount.ToString());
        }

        // A count set on the view (by the feature's model) goes to the view's spin edit, within the view's limits.
        private static void OnCountPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (SpinEditView)d;
            // Nothing is pushed when Content is not a SpinEditUserControl, for example when
            // Content is null.
            var spinEdit = view.Content as SpinEditUserControl;
            if (spinEdit != null)
            {
                // The limits are written first and then the count as decimal text, so a Count of 5
                // puts "5" in the text box.
                spinEdit.MinCount = view.MinCount;
                spinEdit.MaxCount = view.MaxCount;
                spinEdit.SpinEditTextBoxCtrl.Text = view.Count.ToString();
            }
        }

        protected virtual void SpinEditTextBox_TextChanged(object sender, FeatureEventArgs<int> e)
        {
            Log.Enter("", "SpinEditTextBox_TextChanged");
            // Passes on the control's arguments unchanged, with this view as the sender.
            this.CountChanged(this, e);

            Log.Exit("", "SpinEditTextBox_TextChanged");
        }

        private string _featureDisplayName;
        public string FeatureDisplayName
        {
            get { return this._featureDisplayName; }
            set
            {
                this._featureDisplayName = value;
                this.NotifyPropertyChanged("FeatureDisplayName");
            }
        }

        /// <summary>
        /// Gets or sets the number of copies.
        /// </summary>
        public int Count
        {
            get { return (int)this.GetValue(CountProperty); }
            set { this.SetValue(CountProperty, value); }
        }

        public int MaxCount
        {
            get { return this._maxCount; }
            set
            {
                this._maxCount = value;
                // With MinCount at 1, setting MaxCount to 50 rebuilds the text from "1" and "50".
                // The current Count is not checked again.
                this.SpinEditErrorText = string.Format(ResourceSystem.GetString("SpinEditErrorText"), this._minCount.ToString(), this._maxCount.ToString());
            }
        }

        public int MinCount
        {
            get { return this._minCount; }
            set
            {
                this._minCount = value;
                this.SpinEditErrorText = string.Format(ResourceSystem.GetString("SpinEditErrorText"), this._minCount.ToString(), this._maxCount.ToString());
            }
        }

        /// <summary>
        /// Starts with an empty handler, so raising the event needs no null check.
        /// </summary>
        public event EventHandler<FeatureEventArgs<int>> CountChanged = delegate { };

        public string SpinEditDecrementText
        {
            get { return (string)this.GetValue(SpinEditDecrementTextProperty); }
            set { this.SetValue(SpinEditDecrementTextProperty, value); }
        }

        public string SpinEditIncrementText
        {
            get { return (string)this.GetValue(SpinEditIncrementTextProperty); }
            set { this.SetValue(SpinEditIncrementTextProperty, value); }
        }

        public string SpinEditErrorIconDesc
        {
            get { return (string)this.GetValue(SpinEditErrorIconProperty); }
            set { this.SetValue(SpinEditErrorIconProperty, value); }
        }

        public string SpinEditErrorText
        {
            get { return (string)this.GetValue(SpinEditErrorTextProperty); }
            set { this.SetValue(SpinEditErrorTextProperty, value); }
        }

        protected void OnConstraintIconMouseEnter(object sender, MouseEventArgs e)
        {
            // Entering passes true as the first ConstraintIconEventArgs argument. Leaving and
            // losing focus pass false, and Space passes null; the second argument is always false.
            this.OnConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(true, false));
        }

        protected void OnConstraintIconMouseLeave(object sender, MouseEventArgs e)
        {
            this.OnConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(false, false));
        }

        protected void OnConstraintIconKeyDown(object sender, KeyEventArgs e)
        {
            // Only Space acts. Null arguments and every other key are ignored.
            if ((e != null) && (e.Key == Key.Space))
            {
                this.OnConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(null, false));
            }
        }

        protected void OnConstraintIconLostFocus(object sender, RoutedEventArgs e)
        {
            this.OnConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(false, false));
        }
    }
}
