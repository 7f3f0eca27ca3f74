using System;
using System.Windows;
using System.Windows.Data;

namespace ConfigurationUtility.DataConverter
{
    /// <summary>
    /// Converts a Boolean type to a Visibility object.
    /// </summary>
    [ValueConversion(typeof(Boolean), typeof(Visibility))]
    public sealed class BooleanToNotVisibleConverter : IValueConverter
    {
        #region Methods

        /// <summary>
        /// Converts a Boolean value to a Visibility object.
        /// </summary>
        /// <param name="value">The Boolean type value that will be converted.</param>
        /// <param name="targetType">Type of value. Must be a Visibility type.</param>
        /// <param name="parameter">Custom parameters that will/can be used in conversion. True,Hidden | True,Collapsed </param>
        /// <param name="culture">The culture information.</param>
        /// <returns>A Visibility object.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (parameter == null) throw new InvalidOperationException("Must provide visibility parameter so the converter.");
            if (!(value is Boolean)) throw new InvalidOperationException("Source must be a boolean");

            var val = (Boolean)value;

            var isHidden = parameter is Visibility ? (Visibility)parameter == Visibility.Hidden : parameter.ToString().IndexOf("Hidden", StringComparison.OrdinalIgnoreCase) >= 0;

            return isHidden ? val ? Visibility.Hidden : Visibility.Visible : val ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Converts a Visibility type to a Boolean value.
        /// </summary>
        /// <param name="value">The Visibility type that will be converter to a Boolean.</param>
        /// <param name="targetType">The type that the value will be converted to. Must be a Boolean type./</param>
        /// <param name="parameter">Custom parameters that can be used during the conversion.</param>
        /// <param name="culture">The culture information used by the object.</param>
        /// <returns>Returns a Boolean.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Visibility)
            {
                if ((Visibility)value == Visibility.Visible)
                    return false;

                return true;
            }

            return null;
        }
        #endregion //Methods
    }
}
