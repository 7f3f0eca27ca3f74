using System.Collections.Generic;
using System.Xml;

namespace ConfigurationUtility.PrinterHandlerSystem
{
    /// <summary>Class that provides all the methods to do the required operations related to the printer</summary>
    public static class PrinterHandler
    {
        /// <summary>Name of the configuration file</summary>
        public const string QPROP_CONFIG_XML           = "Configuration.xml";
        /// <summary>Name of the configuration unique key</summary>
        public const string QPROP_CONFIG_UNIQUE_KEY    = "ConfigurationUniqueKey";
        /// <summary>Name of the variable to check if configuration utility is supported</summary>
        public const string QPROP_CONFIG_SUPPORTED     = "ConfigurationUtilitySupported";
        /// <summary>Name of the variable to check if printer is color</summary>
        public const string QPROP_CONFIG_COLOR         = "Config:ColorPrinter";
        /// <summary>Name of the variable to store configurations of printer</summary>
        public const string QPROP_CONFIG_PROPERTIES    = "ConfigProperties";

        /// <summary>Method to get the value for the given property of the printer</summary>
        /// <param name="printer">Printer to get the property from</param>
        /// <param name="property">Property which value is required</param>
        /// <returns>Value of the property</returns>
        /// <seealso cref="_system.LoadFromPrinter"/>
        public static string LoadFromPrinter(string printer, string property)
        {
            return _system.LoadFromPrinter(printer, property);
        }

        /// <summary>Method to write the configurations on the connected printer</summary>
        /// <param name="printer">Printer to write the configurations to</param>
        /// <param name="version">Version of the configuration in the printer</param>
        /// <returns>Status of writing the configurations</returns>
        /// <seealso cref="_system.WriteToPrinter"/>
        public static bool WriteToPrinter(string printer, string version = "1.0")
        {
            return _system.WriteToPrinter(printer, version);
        }

        /// <summary>Method to check if the configuration utility is supported on the connected printer</summary>
        /// <param name="printer">Printer to check for configuration support</param>
        /// <returns>Status of configuration utility support</returns>
        /// <seealso cref="_system.IsConfigurationUtilitySupported"/>
        public static bool IsConfigurationUtilitySupported(string printer)
        {
            return _system.IsConfigurationUtilitySupported(printer);
        }

        /// <summary>Method to find if the printer connected is color printer</summary>
        /// <param name="printer">Printer to check if it is a color printer</param>
        /// <returns>Status of color printer</returns>
        /// <seealso cref="_system.IsColor"/>
        public static bool IsColor(string printer)
        {
            return _system.IsColor(printer);
        }

        /// <summary>Method to process the configurations if printer is non-color but configurations are of color,
        /// and vice versa</summary>
        /// <param name="configuration">Configurations to be written</param>
        /// <param name="printer">Printer to which configurations are to be written</param>
        /// <returns>JSON string of the processed configurations</returns>
        /// <seealso cref="_system.HandleColorMono"/>
        public static string HandleColorMono(string configuration, string printer)
        {
            return _system.HandleColorMono(configuration, printer);
        }

        /// <summary>Method to get the supported features for the selected printer</summary>
        /// <param name="printer">Printer to get the supported features from</param>
        /// <returns>XML document of the supported list of features</returns>
        public static XmlDocument GetCapabilities(string printer)
        {
            return _system.GetCapabilities(printer);
        }

        /// <summary>Method to get the supported protected qualities for the selected printer</summary>
        /// <returns>List of the supported protected qualities</returns>
        public static List<string> GetSupportedPQList()
        {
            return _system.GetSupportedPQList();
        }
        
        /// <summary>Method to get the features that are supported by the printer</summary>
        /// <returns>List of features that are supported by printer but not listed by the utility</returns>
        public static List<string> GetMismatchFeatureList()
        {
            return _system.GetMismatchFeatureList();
        }

        private static IPrinterHandlerImpl CreatePrinterHandler()
        {
            return AppSpecificFactory.Make<IPrinterHandlerImpl>();
        }

        private static IPrinterHandlerImpl _system = CreatePrinterHandler();
    }
}
