/*
 * Supplies the option data for a printer model as an XmlDocument.
 */
using System.Xml;

namespace ConfigurationUtility.XmlData
{
    /// <summary>
    /// Nothing here promises caching, so callers cannot assume that repeated calls return the same
    /// instance.
    /// </summary>
    public interface IOptionXMLDataImpl
    {
        /// <summary>
        /// To get option Xml File. XML file must be specific to the printer model that currently implemented by code.
        /// </summary>
        /// <returns>Returns an xml document type of data containning printers base and details</returns>
        XmlDocument GetXml();
    }
}
