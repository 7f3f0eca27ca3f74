/*
 * Loads the option xml (OptionXML.xml beside the program) once and keeps it for the later calls.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using ConfigurationUtility.LoggingSystem;

namespace ConfigurationUtility.XmlData
{
    public class OptionXMLDataImpl : IOptionXMLDataImpl
    {
        public const string OptionXMLFileName = "OptionXML.xml";

        private readonly object _locker = new object();
        private readonly string _filePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), OptionXMLFileName);
        private XmlDocument _doc;

        public XmlDocument GetXml()
        {
            lock (_locker)
            {
                if (_doc == null)
                {
                    Log.Enter("file = '{0}'", new object[] { _filePath });
                    XmlDocument doc = new XmlDocument();
                    try
                    {
                        doc.Load(_filePath);
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(LogLevel.Critical, ex, "Cannot load the option xml");
                    }
                    _doc = doc;
                    Log.Exit();
                }
                return _doc;
            }
        }
    }
}
