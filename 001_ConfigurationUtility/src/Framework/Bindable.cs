/*
 * Wraps one value of any type so bindings can watch it, raising PropertyChanged named "Value" on
 * every assignment, even when the new value equals the old.
 */
namespace ConfigurationUtility.Framework
{
    using System.ComponentModel;

    public class Bindable<T> : INotifyPropertyChanged
    {
        public const string PropertyName = "Value";

        private T _value;
        public T Value
        {
            get { return _value; }
            set
            {
                _value = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
            }
        }

        /// <summary>
        /// Starts with an empty handler, so the setter can raise the event with no null check even
        /// before anyone subscribes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (e, h) => { return; };
    }
}
