/*
 * Maps a ConstraintHelpType to an icon image taken from application resources. It uses the
 * optionConstraintIconSize and featureConstraintIconSize resources to pick the size variant. The
 * binding may pass a size as the converter parameter; otherwise the feature size is used. Only
 * one-way conversion is supported.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;

namespace Tortadex.PrinterExtension.DataConverter
{
    [ValueConversion(typeof(ConstraintHelpType), typeof(ImageSource))]
    public class ConstraintHelpTypeToIconSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(ImageSource))
            {
                Log.Msg(LogLevel.Warn, "Target type is not ImageSource");
                throw new InvalidOperationException("ConstraintHelpTypeToIconSourceConverter: The target must be a ImageSource");
            }

            // Both size resources must exist as doubles, because unboxing a missing entry throws.
            var ecoCOIconSize = (double)System.Windows.Application.Current.Resources["optionConstraintIconSize"];
            var defaultIconSize = (double)System.Windows.Application.Current.Resources["featureConstraintIconSize"];
            double iconSize = defaultIconSize;

            if (parameter != null)
            {
                // A XAML string parameter is parsed with the current culture. The result must
                // equal one of the two resource sizes exactly, or an ArgumentException is thrown.
                iconSize = System.Convert.ToDouble(parameter);
                if (iconSize != ecoCOIconSize && iconSize != defaultIconSize)
                {
                    throw new System.ArgumentException("Mismatched icon size");
                }
            }

            // The value must be a boxed ConstraintHelpType; any other type throws on the cast.
            ConstraintHelpType type = (ConstraintHelpType)value;
            switch (type)
            {
                case ConstraintHelpType.Restrict:
                    // Only the feature size selects the ...24Source key, so a parameter equal to
                    // optionConstraintIconSize selects ...16Source. For example, Warn with the
                    // option size returns warnIcon16Source.
                    if (iconSize == defaultIconSize)
                    {
                        return System.Windows.Application.Current.Resources["restrictIcon24Source"];
                    }
                    else
                    {
                        return System.Windows.Application.Current.Resources["restrictIcon16Source"];
                    }
                case ConstraintHelpType.Warn:
                    if (iconSize == defaultIconSize)
                    {
                        return System.Windows.Application.Current.Resources["warnIcon24Source"];
                    }
                    else
                    {
                        return System.Windows.Application.Current.Resources["warnIcon16Source"];
                    }
                // Info and Eco share the eco icons.
                case ConstraintHelpType.Info:
                case ConstraintHelpType.Eco:
                    if (iconSize == defaultIconSize)
                    {
                        return System.Windows.Application.Current.Resources["ecoIcon24Source"];
                    }
                    else
                    {
                        return System.Windows.Application.Current.Resources["ecoIcon16Source"];
                    }
                // Any other enum value yields no image.
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Log.Msg(LogLevel.Warn, "ConvertBack method is not supported");
            throw new NotImplementedException("ConstraintHelpTypeToIconSourceConverter: The ConvertBack Operation is not supported");
        }

    }
}
