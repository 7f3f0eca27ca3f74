using System;
using System.Xml;

namespace PackagingUtility.App.Common
{
    /// <summary>
    /// Builds and reads the XML fragments that the program passes between its parts.
    /// </summary>
    public static class XmlStringParser
    {
        /// <summary>
        /// Wraps a value in an element: set("v", "TAG") gives "&lt;TAG&gt;v&lt;/TAG&gt;". The value
        /// is taken as it is (text typed by the user is escaped where it is taken in).
        /// </summary>
        public static string set(string value, string tag)
        {
            return "<" + tag + ">" + value + "</" + tag + ">";
        }

        public static string Set(string value, string tag)
        {
            return set(value, tag);
        }

        public static string CreateXmlstr(string value, string tag)
        {
            return set(value, tag);
        }

        /// <summary>
        /// Text of the first element named tag in a fragment (which may have several top elements),
        /// or "" when there is none.
        /// </summary>
        public static string get(string fragment, string tag)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml("<ROOT>" + fragment + "</ROOT>");
                XmlNode node = doc.DocumentElement.SelectSingleNode("descendant::" + tag);
                if (node != null)
                {
                    return node.InnerText;
                }
            }
            catch (XmlException)
            {
            }
            return "";
        }
    }
}
