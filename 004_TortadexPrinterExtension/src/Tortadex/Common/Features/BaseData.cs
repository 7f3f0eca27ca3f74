/*
 * One option of a feature (or one text value of a text feature): an id (the option's name in the
 * print ticket, e.g. "%psk%Portrait"), the text shown for it, and the constraint help ids the
 * constraint engine attaches to it. Two BaseData are equal when Id and DisplayName are equal.
 */
namespace Tortadex.Common.Features
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// This is a base class for all data classes that need to be external to the UI and intrinsic to the
    /// framework.
    /// </summary>
    public class BaseData : INotifyPropertyChanged
    {
        #region Class Member Variables
        private static readonly long[] NoHelpIds = new long[0];

        /// <summary>
        /// _display holds the DisplayName of the BaseData instance.
        /// </summary>
        private string _display = string.Empty;

        private IEnumerable<long> _warningHelpIds = NoHelpIds;
        private IEnumerable<long> _restrictedHelpIds = NoHelpIds;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for BaseData instance
        /// </summary>
        /// <param name="id">as unique iD</param>
        /// <param name="displayName">for BaseData instance</param>
        public BaseData(string id, string displayName)
        {
            Id = id;
            DisplayName = displayName;
        }
        #endregion

        #region PropertyChanged Event
        /// <summary>
        /// PropertyChanged event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// Override ToString to return the display name.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// Notify Property Change Method
        /// </summary>
        /// <param name="propertyName">Changed Property name</param>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region Properties

        /// <summary>
        /// Gets or sets Id property, The unique id of the parent.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets DisplayName, The human readable string of the object.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return _display;
            }

            set
            {
                if (value != null && !value.Equals(_display, StringComparison.CurrentCulture))
                {
                    _display = value;
                    NotifyPropertyChanged("DisplayName");
                }
            }
        }

        /// <summary>
        /// Help ids of the warnings that choosing this item brings (conflicts with other settings).
        /// </summary>
        public IEnumerable<long> WarningHelpIds
        {
            get { return _warningHelpIds; }
            set
            {
                _warningHelpIds = (value ?? NoHelpIds).ToArray();
                NotifyPropertyChanged("WarningHelpIds");
                NotifyPropertyChanged("IsWarningConstraint");
            }
        }

        /// <summary>
        /// Help ids of the reasons why this item cannot be chosen (device or administrator settings).
        /// </summary>
        public IEnumerable<long> RestrictedHelpIds
        {
            get { return _restrictedHelpIds; }
            set
            {
                _restrictedHelpIds = (value ?? NoHelpIds).ToArray();
                NotifyPropertyChanged("RestrictedHelpIds");
            }
        }

        /// <summary>
        /// True when choosing this item brings at least one warning.
        /// </summary>
        public bool IsWarningConstraint
        {
            get { return _warningHelpIds.Any(); }
        }

        /// <summary>
        /// True when this item cannot be chosen.
        /// </summary>
        public bool IsRestricted { get; set; }

        #endregion

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        public override bool Equals(object obj)
        {
            BaseData data = obj as BaseData;

            if (data != null)
            {
                return this == data;
            }

            return false;
        }

        /// <summary>
        /// "==" operator overload 
        /// </summary>
        public static bool operator ==(BaseData left, BaseData right)
        {
            if (object.ReferenceEquals(left, right))
            {
                return true;
            }

            if (((object)left == null) || ((object)right == null))
            {
                return false;
            }

            return left.DisplayName == right.DisplayName && left.Id == right.Id;
        }

        /// <summary>
        /// "!=" operator overload
        /// </summary>
        public static bool operator !=(BaseData left, BaseData right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Serves as a hash key.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.DisplayName ?? string.Empty).GetHashCode() ^ (this.Id ?? string.Empty).GetHashCode();
        }
    }
}
