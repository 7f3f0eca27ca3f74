namespace ConfigurationUtility.Framework
{
    #region Default Usings

    using ConfigurationUtility.LoggingSystem;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    #endregion

    #region Base Class to provide single definition for important framework methods and status.

    /// <summary>
    /// This is a base class for all data classes that need to be external to the UI and intrinsic to the
    /// framework.
    /// </summary>
    public class BaseData : INotifyPropertyChanged
    {
        #region Class Member Variables
        /// <summary>
        /// _warnings field.
        /// </summary>
        private Dictionary<long, int> _warnings = new Dictionary<long, int>();

        /// <summary>
        /// _display holds the DisplayName of the BaseData instance.
        /// </summary>
        private string _display = string.Empty;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for BaseData instance
        /// </summary>
        /// <param name="id">as unique iD</param>
        /// <param name="displayName">for BaseData instance</param>
        public BaseData(string id, string displayName)
        {
            Log.Enter("Constructor with Id {0}, DisplayName {1}", new object[] { id, displayName });

            Id = id;
            DisplayName = displayName;

            Log.Exit();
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
        /// <returns>This element's DisplayName.</returns>
        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// Notify Property Change Method
        /// </summary>
        /// <param name="propertyName">Changed Property name</param>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            Log.Enter("NotifyPropertyChanged wih PropertyName {0}", new object[] { propertyName });

            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

            Log.Exit();
        }

        #region Validation Methods
        /// <summary>
        /// Virtual method to check that the id and display name are not empty.
        /// </summary>
        /// <returns>return true or false</returns>
        public virtual bool IsValid()
        {
            Log.Enter();

            if (Id.Length == 0 || DisplayName.Length == 0)
            {
                Log.Exit("Returning with false");
                return false;
            };

            Log.Exit("Returning with true");

            return true;
        }
        #endregion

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

            protected set
            {
                if (value != null && !value.Equals(_display, StringComparison.CurrentCulture))
                {
                    _display = value;
                    NotifyPropertyChanged("DisplayName");
                }
            }
        }

        #endregion

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            Log.Enter();

            BaseData data = obj as BaseData;

            if (data != null)
            {
                return this == data;
            }

            Log.Exit();

            return false;
        }

        /// <summary>
        /// "==" operator overload 
        /// </summary>
        /// <param name="left">left param</param>
        /// <param name="right">right param</param>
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
        /// <param name="left">left param</param>
        /// <param name="right">right param</param>
        public static bool operator !=(BaseData left, BaseData right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Serves as a hash key.
        /// </summary>
        /// <returns>integer hash key</returns>
        public override int GetHashCode()
        {
            return this.DisplayName.GetHashCode() ^ this.Id.GetHashCode();
        }
    }
    #endregion
}
