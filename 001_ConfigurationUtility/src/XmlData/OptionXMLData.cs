using System.Xml;

namespace ConfigurationUtility.XmlData
{
    public static class OptionXMLData
    {
        static IOptionXMLDataImpl _system = CreateOptionXMLData();

        /// <summary>
        /// Returns the option xml of the printer model.
        /// </summary>
        public static XmlDocument GetXml()
        {
            return _system.GetXml();
        }

        static IOptionXMLDataImpl CreateOptionXMLData()
        {
            return AppSpecificFactory.Make<IOptionXMLDataImpl>();
        }
    }
}
