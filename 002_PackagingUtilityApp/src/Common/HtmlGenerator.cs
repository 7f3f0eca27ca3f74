/*
 * Renders XML data into an HTML file with an XSL stylesheet, returning false instead of throwing
 * when loading or transforming fails.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Text;

namespace PackagingUtility.App.Common
{
    public static class HtmlGenerator
    {
        public static bool GenerateHtmlFile(string xmlData, string xslFile, string outputHtmlFile)
        {
            bool result = true;

            try
            {
                //Load the XSL file

                XslCompiledTransform xslt = new XslCompiledTransform();
                xslt.Load(xslFile);

                //Load the XML data

                XmlReaderSettings readerSettings = new XmlReaderSettings();
                // DTDs are ignored and no resolver is used, so the data is transformed without
                // fetching anything it refers to.
                readerSettings.DtdProcessing = DtdProcessing.Ignore;
                readerSettings.XmlResolver = null;
                XPathDocument xpath = new XPathDocument(XmlReader.Create(new System.IO.StringReader(xmlData), readerSettings));
                
                //Transform it into the output file
                using (XmlTextWriter writer = new XmlTextWriter(outputHtmlFile, Encoding.UTF8))
                {
                    xslt.Transform(xpath, writer);
                }
               
            }
            catch (Exception exp)
            {
                // The exception is discarded; callers only see the false result.
                result = false;
            }

            return result;
        }
    }
}
