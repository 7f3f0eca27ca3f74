using System;
using System.Globalization;
using System.Windows.Data;
using System.Xml;

namespace PackagingUtility.App.Converters
{
    /// <summary>
    /// Turns a text of the strings table (a string, or the attribute node a view binds to) into the
    /// text shown: the table writes a line break as the two characters \n, which become a real line
    /// break.
    /// </summary>
    public class LocalizationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            XmlNode node = value as XmlNode;
            string text = node != null ? node.InnerText : value as string;
            if (text == null)
            {
                return value;
            }
            return text.Replace("\\n", Environment.NewLine);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
