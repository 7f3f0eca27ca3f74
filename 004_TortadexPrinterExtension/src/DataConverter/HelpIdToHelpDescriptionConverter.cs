/*
 * Turns a numeric help id into the description text of its help topic for one-way WPF bindings. It
 * returns an empty string whenever the id has no topic or the conversion fails.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Help;
using ValueConversionAttribute = System.Windows.Data.ValueConversionAttribute;

namespace Tortadex.PrinterExtension.DataConverter
{
    [ValueConversion(typeof(long), typeof(String))]
    public class HelpIdToHelpDescriptionConverter : IValueConverter
    {
        public object Convert(
            object           value,
            System.Type      targetType,
            object           parameter,
            CultureInfo      culture)
        {
            try
            {
                // Unboxing needs a boxed long exactly; a boxed int such as 5 throws
                // InvalidCastException, which the catch turns into "".
                var helpId = (long) value;
                HelpTopic helpTopic = HelpSystem.GetHelpTopic(helpId);

                // An unknown id yields an empty description rather than null.
                if (helpTopic == null) 
                {
                    return string.Empty;
                }

                Log.Msg(
                    LogLevel.VERBOSE,
                    "Converted HelpId '{0}' to string '{1}'.",
                    new object[] { helpId, helpTopic.Description });

                return helpTopic.Description;
            }
            catch (Exception exp)
            {
                Log.Exception(LogLevel.MSG_RELEASE, exp, "Converter Error.");
                return string.Empty;
            }
        }

        public object ConvertBack(
            object  value,
            System.Type     targetType,
            object  parameter,
            CultureInfo culture)
        {
            // Reverse conversion is unsupported, so bindings must not write back through this
            // converter.
            Log.Msg(LogLevel.MSG_RELEASE, "ConvertBack method is not supported");
            throw new NotImplementedException("HelpIdToHelpDescriptionConverter: The ConvertBack Operation is not supported");
        }
    }
}
