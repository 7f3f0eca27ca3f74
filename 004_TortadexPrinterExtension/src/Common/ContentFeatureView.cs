/*
 * Base for feature views that hold free text rather than a choice from a list. Content assigned
 * through FeatureContent is copied, pushed into the control by the subclass's UpdateView,
 * announced through PropertyChanged, and then the constraint icon from ConstrainableView is
 * refreshed. In the other direction, a subclass wires its text box to the TextChanged and
 * LostFocus handlers here, which wrap the current text as BaseData and raise FeatureContentChanged
 * for listeners.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using Tortadex.Common.Features;
using Tortadex.Common.Diagnostics;

using System.Windows.Controls;
using System.Windows;

namespace Tortadex.PrinterExtension.Common
{
    public abstract class ContentFeatureView<T> : ConstrainableView, IContentFeatureView<BaseData>
        where T : BaseData
    {
        private String _featureDisplayName;
        /// <summary>
        /// Holds a copy made by the FeatureContent setter, not the object that was assigned, and
        /// stays null until non-null content is first set.
        /// </summary>
        private BaseData _content = null;
        private int _minLength = 0;
        private int _maxLength = 0;

        /// <summary>
        /// Called by the FeatureContent setter after the copy is stored and before PropertyChanged
        /// is raised, so subclasses read FeatureContent here to fill their control.
        /// </summary>
        public abstract void UpdateView();

        public String FeatureDisplayName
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

        public BaseData FeatureContent
        {
            get
            {
                return _content;
            }

            set
            {
                // Assigning null is ignored and leaves the previous content in place.
                if (value != null && _content != value)
                {
                    // Only Id and DisplayName are passed on to the new BaseData.
                    _content = new BaseData(value.Id, value.DisplayName);
                    Log.Msg(LogLevel.TRACE, "Content = {0}{1}", _content.Id, _content.DisplayName);

                    UpdateView();
                    NotifyPropertyChanged("FeatureContent");
                    UpdateConstraintIcon();
                }
            }
        }

        /// <summary>
        /// Starts with an empty handler, so the text box handlers below can invoke it directly
        /// without a null check.
        /// </summary>
        public virtual event EventHandler<FeatureEventArgs<BaseData>> FeatureContentChanged = (sender, e) => { };

        /// <summary>
        /// Changing either length bound refreshes the constraint icon; this class does not check
        /// the text against the bounds.
        /// </summary>
        public int MinimumLength
        {
            get
            {
                return _minLength;
            }

            set
            {
                if (_minLength != value)
                {
                    _minLength = value;
                    NotifyPropertyChanged("MinimumLength");
                    UpdateConstraintIcon();
                }
            }
        }

        public int MaximumLength
        {
            get
            {
                return _maxLength;
            }

            set
            {
                if (_maxLength != value)
                {
                    _maxLength = value;
                    NotifyPropertyChanged("MaximumLength");
                    UpdateConstraintIcon();
                }
            }
        }

        /// <summary>
        /// Returns null while no content has been assigned.
        /// </summary>
        protected override IEnumerable<long> GetWarningConstraint()
        {
            return (FeatureContent != null) ? FeatureContent.WarningHelpIds : null;
        }

        protected void RaiseFeatureContentChangedEvent(object sender, FeatureEventArgs<BaseData> e)
        {
            if (FeatureContentChanged != null)
                FeatureContentChanged(sender, e);
        }

        protected virtual void TextBoxCtrl_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = (sender as System.Windows.Controls.TextBox).Text;
            Log.Msg(LogLevel.DEBUG, "User name ='{0}'", text);
            // The text becomes both the Id and the DisplayName of the raised data.
            BaseData data = new BaseData(text, text);
            FeatureContentChanged(sender, new FeatureEventArgs<BaseData>(data));
        }

        protected virtual void TextBoxCtrl_TextChanged(object sender, RoutedEventArgs e)
        {
            string text = (sender as System.Windows.Controls.TextBox).Text;

            Log.Msg(LogLevel.DEBUG, "Content ='{0}'", text);
            BaseData data = new BaseData(text, text);
            FeatureContentChanged(sender, new FeatureEventArgs<BaseData>(data));

        }
    }
}
