using System;
using System.ComponentModel;

namespace Tortadex.PrinterExtension.Framework
{
    /// <summary>
    ///  This class is used by views to bind against
    ///  so that when the ViewModel properties change
    ///  the view is updated automatically.
    /// </summary>
    /// <typeparam name="T">The type that this class will return.</typeparam>
    public class Bindable<T> : INotifyPropertyChanged
    {
        /// <summary>
        ///  This is the name of the property that this class delegate's as via setters and getters.
        /// </summary>
        public const string PropertyName = "Value";

        private PropertyChangedEventHandler _propertyChanged = delegate { };

        public T Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                _propertyChanged(this, new PropertyChangedEventArgs(PropertyName));
            }
        }

        private T _value = default(T);

        /// <summary>
        ///  This is the system-wide event that occurs when properties change.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler = _propertyChanged;
                PropertyChangedEventHandler newhandler;
                do
                {
                    newhandler = handler;
                    PropertyChangedEventHandler newPropertyChanged = (PropertyChangedEventHandler)Delegate.Combine(newhandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, newPropertyChanged, newhandler);
                }
                while (handler != newhandler);
            }
            remove
            {
                PropertyChangedEventHandler handler = _propertyChanged;
                PropertyChangedEventHandler newhandler;
                do
                {
                    newhandler = handler;
                    PropertyChangedEventHandler newPropertyChanged = (PropertyChangedEventHandler)Delegate.Remove(newhandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, newPropertyChanged, newhandler);
                }
                while (handler != newhandler);
            }
        }
    }
}
