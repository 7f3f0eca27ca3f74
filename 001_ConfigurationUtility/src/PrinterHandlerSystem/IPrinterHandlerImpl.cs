/*
 * Defines the printer-side operations: reading a property from a queue, writing a configuration
 * back, fetching capabilities as XML and running PowerShell commands. It also answers support,
 * colour and applied-state questions. Reads return a status string, while writes and checks return
 * a bool.
 */
using System.Collections.Generic;
using System.Xml;

namespace ConfigurationUtility.PrinterHandlerSystem
{
    /// <summary>
    /// WriteToPrinter receives only the printer and a version, so the configuration it writes comes
    /// from somewhere other than its arguments.
    /// </summary>
    public interface IPrinterHandlerImpl
    {
        /// <summary>
        /// To read the configuration from the printer.
        /// </summary>
        /// <param name="printer">The printer from which one desires the config to be read.</param>
        /// <param name="property">The name of the property to be read from the printer.</param>
        /// Format: ConfigXtended
        /// <returns>Returns stdout response status, stderr response status and XML response status in sequence of failure.</returns>
        /// Format: Returns a concatenated result status "a, b, c" where 'a' is stdout response status, 'b' is stderr response status, and 'c' is the XML response status.
        string LoadFromPrinter(string printer, string property);

        /// <summary>
        /// To write the configuration to the printer.
        /// </summary>
        /// <param name="printer">The printer on which one desires the config to be applied.</param>
        /// <param name="version">The model of configuration that the printer supports.</param>
        /// <returns>Returns whether the write succeeded.</returns>
        bool WriteToPrinter(string printer, string version);

        /// <summary>
        /// To obtain device capabilities for a particular printer.
        /// </summary>
        /// <param name="printer">The printer whose capabilites are required.</param>
        /// <returns>Returns a XML Document that houses capabilites of the printer</returns>
        XmlDocument GetCapabilities(string printer);

        /// <summary>
        /// To run any given powershell commands.
        /// </summary>
        /// <param name="command">The powershell command one intedns to execute.</param>
        /// <returns>Returns the result of the PS command.</returns>
        string RunPowerShellCommand(string command);

        /// <summary>
        /// To fine whether the given printer supports the scale to fit function.
        /// </summary>
        /// <param name="printer">The printer that needs be assessed whther it supports scale to fit.</param>
        /// <returns>Returns a boolean</returns>
        bool IsConfigurationUtilitySupported(string printer);

        bool IsColor(string printer);

        bool IsPropConfigApplied(string printer);

        /// <summary>
        /// GetSupportedPQList and GetMismatchFeatureList take no arguments, so what they return can
        /// only come from state the implementation holds.
        /// </summary>
        List<string> GetSupportedPQList();

        List<string> GetMismatchFeatureList();

        /// <summary>
        /// Takes a configuration string and a printer name and returns a string. .NET strings are
        /// immutable, so callers must use the returned value; the argument they passed in is never
        /// changed.
        /// </summary>
        string HandleColorMono(string configuration, string printer);
        
    }
}
