/*
 * Extends string with FormatMessage, which fills a message's placeholders with arguments stored
 * per key in a shared static table. Unknown keys, empty messages and formatting errors leave the
 * message as it was.
 */
using ConfigurationUtility.LoggingSystem;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ConfigurationUtility.Extensions
{
    public static class MessageFormatterExtentions
    {
        public static Dictionary<string, List<string>> _dictionary;
        public const string PrintAndHoldErrorText = "PrintHoldPINErrorText";

        static MessageFormatterExtentions()
        {
            _dictionary = new Dictionary<string, List<string>>();
            _dictionary.Add(PrintAndHoldErrorText, new List<string> { "0", "9" });            
        }

        public static string FormatMessage(this string message, string Key)
        {
            try
            {
                if (string.IsNullOrEmpty(message))
                {
                    return message;
                }
                if (_dictionary.ContainsKey(Key))
                {
                    // Example: with key PrintHoldPINErrorText, 'Use {0} to {1}' becomes 'Use 0 to
                    // 9'. A placeholder beyond {1} throws, is logged as Critical, and the
                    // unformatted message is returned.
                    message = string.Format(message, _dictionary[Key].ToArray());
                    return message;
                }
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Critical, ex);
            }
            return message;
        }


    }
}
