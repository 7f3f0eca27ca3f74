using ConfigurationUtility.LoggingSystem;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ConfigurationUtility.DataConverter
{
    /// <summary>
    /// Converts multiple inputs to a single visibility to be used in a multi-binding converter
    /// </summary>
    public sealed class MultiVisibilityConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// Converts multiple bool (or nullable bool) inputs to a single visibility parameter to be used in a multi-binding
        /// converter. Returns a visibility.Visible if all of the provided inputs evaluate to true.  Otherwise, returns
        /// visibility.Collapsed
        /// </summary>
        /// <param name="values">Collection of bool or bool? values to test</param>
        /// <param name="targetType">Type to operate on, returns true if of type Visibility</param>
        /// <param name="parameter">Not used</param>
        /// <param name="culture">Not used</param>
        /// <returns>Returns a visibility.Visible if all of the provided inputs evaluate to true/// Returns a visibility.Collapsed if at least one of the inputs evaluates to false</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(Visibility))
            {
                Log.Msg(LogLevel.Error, "Target type is not Visibility");
                throw new InvalidOperationException("MultiVisibilityConverter: The target must be a Visibility");
            }

            if (Array.Exists(values, x => x == null || x == DependencyProperty.UnsetValue))
            {
                return Visibility.Collapsed;
            }

            if (Array.Exists(values, x => !(x is bool || x is bool?)))
            {
                Log.Msg(LogLevel.Error, "Source type could not be converted to Visibility");
                throw new ArgumentException("MultiVisibilityConverter: The source must be a Visibility, bool, or bool?.");
            }

            if (Array.TrueForAll(values, x => (bool)x == true))
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        /// <summary>
        /// Converts a single visibility value back to a collection of bool or bool? values.  This method should not be
        /// called.
        /// </summary>
        /// <param name="value">Visibility value to convert back</param>
        /// <param name="targetTypes">Collection of bool or bool? target types</param>
        /// <param name="parameter">Not used</param>
        /// <param name="culture">Not used</param>
        /// <returns>Returns collection of bool or bool? values.  Throws exception if called</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
