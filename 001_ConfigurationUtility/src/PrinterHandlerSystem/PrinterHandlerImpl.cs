/*
 * Reads and writes printer driver configuration through the PowerShell Get-PrinterProperty and
 * Set-PrinterProperty commands, and reads the printer's capabilities through System.Printing.
 * WriteToPrinter is the write path: it reads the printer's current Configuration.xml ticket and
 * clears that property, then resets the old "Config:" features and writes the current ones in
 * batches via WriteProperties. It then filters the current features against the capabilities XML
 * with ValidateTicket and rewrites Configuration.xml once per surviving feature, giving
 * ConfigurationUniqueKey a new GUID each time. Reads go through LoadFromPrinter and
 * RunPowerShellCommand, which give an empty string on failure or when there is no output. The
 * state kept across calls is the mismatch list filled by WriteToPrinter and the printer list that
 * GetSupportedPQList caches under a lock.
 */
using ConfigurationUtility.LoggingSystem;
using ConfigurationUtility.SchemaCoreData;
using ConfigurationUtility.Utils;
using ConfigurationUtility.XmlData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using System.Printing;
using System.Runtime.InteropServices;
using System.Xml;
using static ConfigurationUtility.Utils.NativeMethods;

namespace ConfigurationUtility.PrinterHandlerSystem
{
    public class PrinterHandlerImpl : IPrinterHandlerImpl
    {
        /// <summary>
        /// Keys of the print-and-hold feature and its PIN; ValidateTicket keeps, drops or adjusts
        /// these two entries depending on which survive and whether the feature's option contains
        /// "Confidential".
        /// </summary>
        string _printandholdfeaturekey = "ns0000:JobPrintAndHold";
        string _printandholdpinkey = "ns0000:HoldKey";
        /// <summary>
        /// Control types compared with Item2 of the configuration tuples in
        /// UpdateConfigForConfidentialPIN.
        /// </summary>
        string _controltypesave = "Save";
        string _controltypedefault = "Default";
        string _controltypelocked = "Locked";

        /// <summary>
        /// Null until GetSupportedPQList first runs; after that the same list is reused and never
        /// rebuilt.
        /// </summary>
        private List<string> _printerList;

        /// <summary>
        /// WriteProperties compares each tuple's Item2 with this to decide whether the value is
        /// also written under the feature's OptionXPath.
        /// </summary>
        public const string CONFIGTYPE_LOCKED = "Locked";

        /// <summary>
        /// Serialises the lazy build of _printerList, so concurrent first calls enumerate the print
        /// queues only once.
        /// </summary>
        private readonly object _locker = new object();

        //Constants for avoiding cmd.exe window popup
        private const uint STARTF_USESHOWWINDOW = 0x00000001;
        /// <summary>
        /// Used with STARTF_USESHOWWINDOW so the child process started by ImpersonateProcess opens
        /// hidden.
        /// </summary>
        private const ushort SW_HIDE = 0;
        /// <summary>
        /// The check runs before a command is appended, so a batch can go past this by the commands
        /// added after the last check.
        /// </summary>
        private const int maxCmdLength = 850;

        /// <summary>
        /// Display names of features whose schema version is higher than the driver's supported
        /// version; GetMismatchFeatureList hands out this same instance.
        /// </summary>
        List<string> _mismatchFeatureList = new List<string>();
    /// <summary>
    /// Returns true when every write finished, and false when no feature passed validation or an
    /// exception was caught. The version argument is parsed with invariant culture, so "1.0"
    /// compares as 1.0 whatever the machine locale.
    /// </summary>
    public bool WriteToPrinter(string printer, string driverSupportedPDCUVersion = "1.0")
    {
      Log.Enter("printer = '{0}'", new object[] { printer });
      bool retStatus = false;
            // Each value is a tuple whose Item1 is the option value and whose Item2 is a control
            // type such as Save, Default or Locked.
            var sCurrentFeatures = SchemaCore.GetCurrentConfigurations();
            var optionDoc = OptionXMLData.GetXml();
             XmlDocument capsDoc = null;

    // Read before the property is cleared below, so config_printTicket keeps the previous ticket's
    // "Config:" entries, which WriteProperties then resets to "None".
    string output = PrinterHandler.LoadFromPrinter(printer, "Configuration.xml");
            Log.Dump(LogLevel.Verbose, LogDumpFileTag.Configuration, output, "xml");

            var config_printTicket = Utils.Utility.ConvertPrintTicketToDictionary(output).Where(x => x.Key.StartsWith("Config:"))
                                                                    .ToDictionary(x => x.Key, y => y.Value);

            // Cleared outside the try, so after a failure the list holds only the mismatches found
            // before the exception.
            _mismatchFeatureList.Clear();

            try
      {
                // dPrinterConfig carries every current feature into validation; dProperty holds
                // only the "Config:" features, which are written as separate printer properties.
                var dPrinterConfig = sCurrentFeatures.ToDictionary(x => x.Key, y => y.Value);
                var dProperty = sCurrentFeatures.Where(x => x.Key.StartsWith("Config:")).ToDictionary(x => x.Key, y => y.Value);

        // Sets Configuration.xml to a single space before any property is written.
        string cleartXMLCmd = "Set-PrinterProperty -PrinterName \"" + EscapeForDoubleQuotes(printer) + "\" -PropertyName \"Configuration.xml\" -Value \" \"";
                RunPowerShellCommand(cleartXMLCmd);

                // WriteProperties rethrows, so a failed batch skips validation and the ticket
                // writes and ends in the catch below with a false result.
                WriteProperties(printer, dProperty, optionDoc, config_printTicket);

                // A null document here makes GetAllOptions throw for features that need checking;
                // ValidateTicket's per-feature catch then leaves those features out.
                capsDoc = GetCapabilities(printer);
                dPrinterConfig = ValidateTicket(capsDoc, dPrinterConfig, printer);

                // Returning here leaves Configuration.xml cleared while the property writes above
                // stay applied.
                if (dPrinterConfig.Count == 0)
                {
                    Log.Msg(LogLevel.Info, "No valid feature found");
                    Log.Exit("return = false");
                    return retStatus;
                }
                else
                {
                    // Declared outside the loop, so each write of Configuration.xml carries every
                    // feature handled so far. For features A, B and C the three writes contain
                    // {A}, {A, B} and {A, B, C}, and the last one is the full ticket.
                    Dictionary<string, Tuple<string, string>> quickConfig = new Dictionary<string, Tuple<string, string>>();

                    foreach(var dConfig in dPrinterConfig)
                    {
                        string xpath = string.Format("/Collections/Collection/Features/Feature[@name=\"{0}\"]/OptionXPath", dConfig.Key);

                        // Only records the mismatch; the feature is still written. A feature at
                        // version "2.0" against a driver value of "1.0" is listed.
                        if (Convert.ToDouble(SchemaCore.GetFeatureVersion(dConfig.Key), CultureInfo.InvariantCulture) > Convert.ToDouble(driverSupportedPDCUVersion, CultureInfo.InvariantCulture))
                        {
                            string featureDisplayName = SchemaCore.GetFeatureDisplayName(dConfig.Key);
                            _mismatchFeatureList.Add(featureDisplayName);
                        }

                        // Without an OptionXPath node quickConfigValue stays empty, and an empty
                        // value is written to Configuration.xml for this iteration.
                        XmlNode node = optionDoc.SelectSingleNode(xpath);
                        string quickConfigValue = string.Empty;
                        if (node != null)
                        {
                            string optionXPath = node.InnerText.TrimXPath();
                            // "Config:" OptionXPaths stay keyed by the feature name and are
                            // converted without capabilities; any other OptionXPath becomes the
                            // key and is converted against capsDoc.
                            if (optionXPath.StartsWith("Config:"))
                            {
                                quickConfig[dConfig.Key] = dConfig.Value;
                                quickConfig = Utils.Utility.EncodeDictionaryForSpecialXMLChar(quickConfig);
                                quickConfigValue = Utils.Utility.ConvertXpathToPrintTicket(quickConfig, false, null);
                            }
                            else
                            {
                                quickConfig[optionXPath.Trim()] = dConfig.Value;
                                quickConfig = Utils.Utility.EncodeDictionaryForSpecialXMLChar(quickConfig);
                                quickConfigValue = Utils.Utility.ConvertXpathToPrintTicket(quickConfig, false, capsDoc);
                            }
                        }
                        Log.Msg(LogLevel.Info, "Print Ticket for QPB:" + quickConfigValue);
                        string cmdLine = "Set-PrinterProperty -PrinterName \"" + EscapeForDoubleQuotes(printer) + "\" -PropertyName \"Configuration.xml\" -Value \"" + EscapeForDoubleQuotes(quickConfigValue) + "\"";
                        RunPowerShellCommand(cmdLine);

                        // A new GUID after every Configuration.xml write changes
                        // ConfigurationUniqueKey once per feature.
                        cmdLine = "Set-PrinterProperty -PrinterName \"" + EscapeForDoubleQuotes(printer) + "\" -PropertyName \"ConfigurationUniqueKey\" -Value \"" + Guid.NewGuid().ToString() + "\"";
                        RunPowerShellCommand(cmdLine);
                    }
                }
                retStatus = true;
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Error, ex);
            }

            Log.Exit("return = " + retStatus);
            return retStatus;
        }

        /// <summary>
        /// Builds one "cmd.exe /c \"powershell ..." line of Set-PrinterProperty commands separated
        /// by semicolons. Once it passes maxCmdLength it is closed, run through ImpersonateProcess
        /// and restarted; the last partial batch runs at the end. Inner values use single quotes
        /// because the whole PowerShell script sits inside a double-quoted cmd.exe argument.
        /// </summary>
        private void WriteProperties(string printer, Dictionary<string, Tuple<string, string>> dicConfiguration, XmlDocument optionDoc, Dictionary<string, Tuple<string, string>> propConfigsInQPB)
        {
            try
            {
                string cmdText = "cmd.exe /c \"powershell ";

                // First pass: each "Config:" feature from the previous ticket is set to "None",
                // named by its OptionXPath when the option map has one, otherwise by the feature
                // key.
                if (propConfigsInQPB.Count > 0)
                {
                    foreach (var property in propConfigsInQPB)
                    {
                        // Closes the open quote before running, since the batch is a single
                        // double-quoted argument to cmd.exe.
                        if (cmdText.Length > maxCmdLength)
                        {
                            cmdText = cmdText + "\"";
                            //Execute command and start new
                            ImpersonateProcess(cmdText, ".", "drivers", "<PASSWORD>", LogonFlags.LOGON_NETCREDENTIALS_ONLY);

                            cmdText = "cmd.exe /c \"powershell ";
                        }

                        string xpath = string.Format("/Collections/Collection/Features/Feature[@name=\"{0}\"]/OptionXPath", property.Key);
                        XmlNode node = optionDoc.SelectSingleNode(xpath);
                        if (node != null)
                        {
                            xpath = node.InnerText.TrimXPath();
                        }
                        else
                        {
                            xpath = property.Key;
                        }
                        cmdText += "Set-PrinterProperty -PrinterName '";
                        cmdText += EscapeForSingleQuotes(printer);
                        cmdText += "' -PropertyName '";
                        cmdText += EscapeForSingleQuotes(xpath);
                        cmdText += "' -Value '";
                        cmdText += "None";
                        cmdText += "';";
                    }
                }

                // Second pass: each current "Config:" feature writes Item1 under its own key, and
                // Locked features also write it under their OptionXPath.
                if (dicConfiguration.Count > 0)
                {
                    foreach (var property in dicConfiguration)
                    {
                        if (cmdText.Length > maxCmdLength)
                        {
                            cmdText = cmdText + "\"";
                            //Execute command and start new
                            ImpersonateProcess(cmdText, ".", "drivers", "<PASSWORD>", LogonFlags.LOGON_NETCREDENTIALS_ONLY);

                            cmdText = "cmd.exe /c \"powershell ";
                        }
                        // Stays empty unless the option map has an OptionXPath node for this
                        // feature.
                        string xpathextra = "";

                        string xpath = string.Format("/Collections/Collection/Features/Feature[@name=\"{0}\"]/OptionXPath", property.Key);
                        XmlNode node = optionDoc.SelectSingleNode(xpath);
                        if (node != null)
                        {
                            xpathextra = node.InnerText.TrimXPath();
                        }                        

                        cmdText += "Set-PrinterProperty -PrinterName '";
                        cmdText += EscapeForSingleQuotes(printer);
                        cmdText += "' -PropertyName '";
                        cmdText += EscapeForSingleQuotes(property.Key);
                        cmdText += "' -Value '";
                        cmdText += EscapeForSingleQuotes(property.Value.Item1);
                        cmdText += "';";

                        // Checked again between the two commands, so the extra Locked write can
                        // start a fresh batch.
                        if (cmdText.Length > maxCmdLength)
                        {
                            cmdText = cmdText + "\"";
                            //Execute command and start new
                            ImpersonateProcess(cmdText, ".", "drivers", "<PASSWORD>", LogonFlags.LOGON_NETCREDENTIALS_ONLY);

                            cmdText = "cmd.exe /c \"powershell ";
                        }
                        // Equals is ordinal and case-sensitive, so only the exact text "Locked"
                        // triggers the second write.
                        if (property.Value.Item2.Equals(CONFIGTYPE_LOCKED))
                        {
                            cmdText = cmdText + "Set-PrinterProperty -PrinterName '";
                            cmdText += EscapeForSingleQuotes(printer);
                            cmdText += "' -PropertyName '";
                            cmdText += EscapeForSingleQuotes(xpathextra);
                            cmdText += "' -Value '";
                            cmdText += EscapeForSingleQuotes(property.Value.Item1);
                            cmdText += "';";
                        }
                    }
                }

                // Runs the final batch; when both dictionaries are empty nothing runs and the bare
                // prefix is dropped.
                if ((dicConfiguration.Count > 0) || (propConfigsInQPB.Count > 0))
                {
                    cmdText = cmdText + "\"";
                    ImpersonateProcess(cmdText, ".", "drivers", "<PASSWORD>", LogonFlags.LOGON_NETCREDENTIALS_ONLY);
                }
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Error, ex);
                // Rethrown after logging so WriteToPrinter stops before validation.
                throw;
            }
        }

        /// <summary>
        /// Escapes for a PowerShell double-quoted string with the backtick. Backticks are doubled
        /// first so the ones added next are not doubled again. Quotes and dollar signs are escaped
        /// to stop string termination and variable expansion, so a"$b becomes a`"`$b. Null or empty
        /// input comes back unchanged.
        /// </summary>
        private static string EscapeForDoubleQuotes(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            return value.Replace("`", "``").Replace("\"", "`\"").Replace("$", "`$");
        }

        /// <summary>
        /// Doubles single quotes for a PowerShell single-quoted string and removes double quotes,
        /// which would otherwise end the surrounding cmd.exe argument; it's "x" becomes it''s x.
        /// </summary>
        private static string EscapeForSingleQuotes(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            return value.Replace("'", "''").Replace("\"", string.Empty);
        }

        /// <summary>
        /// Starts appPath as a command line through CreateProcessWithLogonW with the given account,
        /// domain, password and logon flags, with its window hidden. It blocks until the child
        /// exits and then closes both handles. The exit code is not returned, and a failed start
        /// throws Win32Exception with the last Win32 error.
        /// </summary>
        static void ImpersonateProcess(string appPath, string domain, string user, string password, LogonFlags lf)
        {
            StartupInfo sInfo = new StartupInfo();
            sInfo.dwFlags = STARTF_USESHOWWINDOW;
            sInfo.wShowWindow = SW_HIDE;
            sInfo.cb = Marshal.SizeOf(typeof(StartupInfo));
            ProcessInfo pInfo = new ProcessInfo();

            int ExitCode;

            if (NativeMethods.CreateProcessWithLogonW(user, domain, password, lf, null, appPath, 0, IntPtr.Zero, null, ref sInfo, out pInfo))
            {
                // Seeded with STILL_ACTIVE so the polling loop runs at least once.
                ExitCode = NativeMethods.STILL_ACTIVE;

                // Wait until child process exits.
                while (ExitCode == NativeMethods.STILL_ACTIVE)
                {
                    // The loop polls with no delay; a failed GetExitCodeProcess sets the code to 0
                    // so the loop ends instead of repeating.
                    if (!NativeMethods.GetExitCodeProcess(pInfo.hProcess, out ExitCode))
                    {
                        ExitCode = 0;
                    }
                }

                // Close process and thread handles.
                NativeMethods.CloseHandle(pInfo.hProcess);
                NativeMethods.CloseHandle(pInfo.hThread);
            }
            else
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }

        /// <summary>
        /// Method to return if the target driver is color
        /// </summary>
        /// <param name="printer"></param>
        /// <returns></returns>
        public virtual bool IsColor(string printer)
        {
            // True only when the Config:ColorPrinter property reads "Installed"; any other output,
            // including the empty string RunPowerShellCommand gives on failure, means false.
            bool isInstall = false;
            Log.Enter();
            string output;

            string cmdLine = "Get-PrinterProperty -PrinterName \"" + EscapeForDoubleQuotes(printer) + "\" -PropertyName \"Config:ColorPrinter\"";

            output = RunPowerShellCommand(cmdLine);

            if (output.CompareTo("Installed") == 0)
            {
                isInstall = true;
            }
            return isInstall;
        }

        public virtual bool IsPropConfigApplied(string printer)
        {
            bool isPropApplied = false;
            Log.Enter();
            // True only when ConfigProperties reads "true"; an empty result from a failed read
            // gives false.
            if (LoadFromPrinter(printer, "ConfigProperties").CompareTo("true") == 0)
            {
                isPropApplied = true;
            }
            return isPropApplied;
        }

        /// <summary>
        /// The method updates configXPath and value to color Quality or Mono Quality based on whether the printer is color
        /// </summary>
        /// <param name="configuration"> Configuration string </param>
        /// <param name="printer"> Printer here </param>
        /// <returns></returns>
        public string HandleColorMono(string configuration, string printer)
        {
            Log.Enter();

            // Option names that have separate color and mono quality variants.
            string[] colormonopair = { "psk:PageOutputColor", "ns0000:JobEnhancedResolution", "ns0000:JobTonerDarkness", "ns0000:JobTonerDarknessValue", "psk:PageOutputQuality" };
            // Runs a PowerShell query once per call.
            bool isColorPrinter = IsColor(printer);
            Log.Msg(LogLevel.Verbose, "Is it a color or mono printer, isColorPrinter={0}", new object[] { isColorPrinter });
            string prefix = "MonoQuality_";
            foreach (string optionName in colormonopair)
            {
                if (configuration.Contains(optionName))
                {
                    if (isColorPrinter) { prefix = "ColorQuality_"; }
                    // On a color printer, psk:PageOutputQuality becomes
                    // ColorQuality_psk:PageOutputQuality; on a mono printer it becomes
                    // MonoQuality_psk:PageOutputQuality.
                    configuration = configuration.ReplaceWholeWord(optionName, prefix + optionName);
                }
            }
            Log.Exit();

          return configuration;
        }

        /// <summary>
        /// The method reads the given property from Printer
        /// </summary>
        /// <param name="printer"> Printer here </param>
        /// <param name="property"> Property name </param>
        /// <returns></returns>
        public string LoadFromPrinter(string printer, string property)
        {
            Log.Enter("printer = '{0}', property = '{1}'", new object[] { printer, property });
            // Both names are escaped for the double-quoted command. The result is
            // RunPowerShellCommand's output: the first non-empty Value member, or an empty string.
            string cmdLine = "Get-PrinterProperty -PrinterName \"" + EscapeForDoubleQuotes(printer) + "\" -PropertyName \"" + EscapeForDoubleQuotes(property) + "\"";

            Log.Exit();
            return RunPowerShellCommand(cmdLine);
        }

        /// <summary>
        /// The method reads the ConfigurationUtilitySupported key from Printer and returns 
        /// true or false
        /// </summary>
        /// <returns></returns>
        public bool IsConfigurationUtilitySupported(string printer)
        {
            Log.Enter("printer = '{0}'", new object[] { printer });
            string output = LoadFromPrinter(printer, "ConfigurationUtilitySupported");

            // string.Equals is ordinal and case-sensitive, so "True" gives false.
            if (output.Equals("true"))
            {
                Log.Exit("return = true");
                return true;
            }
            else
            {
                Log.Exit("return = false");
                return false;
            }
        }

        /// <summary>
        /// The method executes PowerShell command.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public virtual string RunPowerShellCommand(string command)
        {
            // Runs the script in a new in-process PowerShell instance. It returns the string form
            // of the first result object whose Value member is non-empty. It returns an empty
            // string when there are no results, when all values are empty, or when an exception is
            // logged, including a result that has no Value member.
            Log.Enter("command = '{0}'", new object[] { command });

            string output = string.Empty;
            try
            {
                Log.Msg(LogLevel.Performance, "Before Running PowerShell Command");
                Collection<PSObject> pSObjects;
                using (System.Management.Automation.PowerShell ps = System.Management.Automation.PowerShell.Create())
                {
                    // Invoke finishes before the instance is disposed, so the collected results
                    // stay usable after the using block.
                    pSObjects = ps.AddScript(command).Invoke();
                }
                foreach (PSObject pSObject in pSObjects)
                {
                    output = pSObject.Members["Value"].Value.ToString();
                    if (output != string.Empty)
                        break;
                }
                Log.Msg(LogLevel.Performance, "After Running PowerShell Command");
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Error, ex);
            }

            Log.Exit("return = " + output);
            return output;
        }

        /// <summary>
        /// The method returns the capabilities XmlDocument
        /// </summary>
        /// <param name="printer">Printer name</param>
        /// <returns>Capabilities XmlDocument</returns>
        public virtual XmlDocument GetCapabilities(string printer)
        {
            // Returns capabilities for the named queue on the local print server, or null after
            // logging any exception, such as an unknown printer name.
            Log.Enter("printer = '{0}'", new object[] { printer });

            try
            {
                using (PrintQueue printQueue = new PrintQueue(new LocalPrintServer(), printer))
                {
                    XmlDocument capsDoc = new XmlDocument();
                    Log.Msg(LogLevel.Performance, "Before Fetching Capabilities");
                    capsDoc.Load(printQueue.GetPrintCapabilitiesAsXml());
                    Log.Msg(LogLevel.Performance, "After Fetching Capabilities");
                    Log.Dump(LogLevel.Verbose, LogDumpFileTag.Capabilities, capsDoc.OuterXml, "xml");
                    Log.Exit();
                    return capsDoc;
                }
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Error, ex);
                Log.Exit("return = null");
                return null;
            }
        }

        /// <summary>
        /// Method to merge the new configurations with the existing configurations
        /// </summary>
        /// <param name="printer"></param>
        /// <param name="ticket"></param>
        /// <returns></returns>
        private Dictionary<string, Tuple<string, string>> MergeTicket(string printer, string ticket)
        {
            // Keys in the new ticket overwrite the same keys read from the printer's
            // Configuration.xml, and keys found only on the printer are kept. Current {A:1, B:2}
            // merged with new {B:3, C:4} gives {A:1, B:3, C:4}.
            Log.Enter("printer = '{0}'", new object[] { printer });

            Dictionary<string, Tuple<string, string>> newConfig = ConfigurationUtility.Utils.Utility.ConvertPrintTicketToDictionary(ticket);

            string currentQPBTicket = LoadFromPrinter(printer, "Configuration.xml");
            Log.Msg(LogLevel.Verbose, "Current QPB ticket:" + currentQPBTicket);

            Dictionary<string, Tuple<string, string>> currentConfig = ConfigurationUtility.Utils.Utility.ConvertPrintTicketToDictionary(currentQPBTicket);

            //update current config with new config
            foreach (KeyValuePair<string, Tuple<string, string>> pair in newConfig)
            {
                currentConfig[pair.Key] = pair.Value;
            }

            Log.Exit();
            return currentConfig;
        }

        /// <summary>
        /// Validate the options against capabilities
        /// </summary>
        /// <param name="capsDoc"></param>
        /// <param name="configurations"></param>
        /// <param name="printer"></param>
        /// <returns></returns>
        private Dictionary<string, Tuple<string, string>> ValidateTicket(XmlDocument capsDoc, Dictionary<string, Tuple<string, string>> configurations, string printer)
        {
            // Keeps a feature when its option appears in the capabilities, or when it is exempt
            // from checking. It then applies the print-and-hold rules and returns a new
            // dictionary, leaving the input unchanged.
            Log.Enter();

            Dictionary<string, Tuple<string, string>> validateTicket = new Dictionary<string, Tuple<string, string>>();
            try
            {
                var sFeatures = SchemaCore.GetXpathAndCurrentOptionsDictionary();
                System.Xml.XmlDocument optionDoc = OptionXMLData.GetXml();
                var isColor = IsColor(printer);

                foreach (KeyValuePair<string, Tuple<string, string>> pair in configurations)
                {
                    try
                    {
                        // Special case For Quick Quality and Voice Driver Mapping
                        if (pair.Key.Contains("Quality"))
                        {
                            validateTicket[pair.Key] = pair.Value;

                        }

                        else
                        {
                            string capXPath = string.Format("/Collections/Collection/Features/Feature[@name=\"{0}\"]/CapabilitiesXPath/CapXPath", pair.Key);

                            var optionContainer = optionDoc.SelectNodes(capXPath);

                            // Features with no CapXPath entries in the option map are accepted as
                            // they are.
                            if (optionContainer.Count == 0)
                            {
                                Log.Msg(LogLevel.Verbose, "Validation not required for " + pair.Key);
                                validateTicket[pair.Key] = pair.Value;
                            }
                            foreach (XmlNode node in optionContainer)
                            {
                                // Option values ending in "+" are accepted without looking at
                                // capabilities.
                                if (pair.Value.Item1.EndsWith("+") || node == null)
                                {
                                    Log.Msg(LogLevel.Verbose, "Validation not required for feature:" + pair.Key + " option:" + pair.Value.Item1);
                                    validateTicket[pair.Key] = pair.Value;
                                }
                                else
                                {
                                    string xpath = node.InnerText.TrimXPath();
                                    // An empty CapXPath neither accepts nor rejects, so the
                                    // feature survives only if another CapXPath accepts it.
                                    if (xpath != "")
                                    {
                                        List<string> allOptions = GetAllOptions(capsDoc, xpath);
                                        // The first CapXPath whose options contain the value
                                        // accepts the feature and stops the search.
                                        // ns0000:UsePrinterDuplex is also accepted when the
                                        // capabilities offer psk:On, but that path does not break.
                                        // A feature matched by no CapXPath is left out.
                                        if (allOptions.Contains(pair.Value.Item1))
                                        {
                                            Log.Msg(LogLevel.Verbose, "Added feature:" + pair.Key + " option:" + pair.Value.Item1);
                                            validateTicket[pair.Key] = pair.Value;
                                            break;
                                        }
                                        else
                                            if ((pair.Value.Item1 == "ns0000:UsePrinterDuplex") && allOptions.Contains("psk:On"))
                                        {
                                            Log.Msg(LogLevel.Verbose, "Added feature:" + pair.Key + " option:" + pair.Value.Item1);
                                            validateTicket[pair.Key] = pair.Value;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure on one feature drops only that feature; the loop goes on with
                        // the rest.
                        Log.Exception(LogLevel.Error, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                // On an outer failure the features accepted so far are still returned, after the
                // print-and-hold rules below.
                Log.Exception(LogLevel.Error, ex);
            }

            // When both keys are present, a "Confidential" option adjusts the PIN's control type
            // and any other option drops the PIN. A PIN without the feature is dropped, and a
            // "Confidential" feature without a PIN is dropped.
            if (validateTicket.ContainsKey(_printandholdfeaturekey) && validateTicket.ContainsKey(_printandholdpinkey))
            {
                if (validateTicket[_printandholdfeaturekey].Item1.Contains("Confidential"))
                {
                    validateTicket = UpdateConfigForConfidentialPIN(validateTicket);
                }
                else
                {
                    validateTicket.Remove(_printandholdpinkey);
                }
            }
            else
            {
                if(!validateTicket.ContainsKey(_printandholdfeaturekey) && validateTicket.ContainsKey(_printandholdpinkey))
                {
                    validateTicket.Remove(_printandholdpinkey);
                }
                else
                {
                    if(validateTicket.ContainsKey(_printandholdfeaturekey) && !validateTicket.ContainsKey(_printandholdpinkey))
                    {
                        if (validateTicket[_printandholdfeaturekey].Item1.Contains("Confidential"))
                        {
                            validateTicket.Remove(_printandholdfeaturekey);
                        }

                    }
                }
            }
            Log.Exit("Total features:" + configurations.Count + ", Valid features:" + validateTicket.Count);
            return validateTicket;
        }

        /// <summary>
        /// Requires both print-and-hold keys to be present. A Save feature forces the PIN's control
        /// type to Save, and a Default feature with a Locked PIN turns the PIN to Default; any
        /// other pair is left alone. The PIN's value is kept, and the same dictionary is changed
        /// and returned.
        /// </summary>
        private Dictionary<string, Tuple<string, string>> UpdateConfigForConfidentialPIN(Dictionary<string, Tuple<string, string>> configurations)
        {
            Log.Enter();

            if (configurations[_printandholdfeaturekey].Item2.Equals(_controltypesave) && !configurations[_printandholdpinkey].Item2.Equals(_controltypesave))
            {
                var tupleValues = new Tuple<string, string>(configurations[_printandholdpinkey].Item1, _controltypesave);
                configurations[_printandholdpinkey] = tupleValues;
            }
            else
            {
                if (configurations[_printandholdfeaturekey].Item2.Equals(_controltypedefault) && configurations[_printandholdpinkey].Item2.Equals(_controltypelocked))
                {
                    var tupleValues = new Tuple<string, string>(configurations[_printandholdpinkey].Item1, _controltypedefault);
                    configurations[_printandholdpinkey] = tupleValues;
                }
            }

            Log.Exit();

            return configurations;
        }

        /// <summary>
        /// Gets all the options from the feature
        /// </summary>
        /// <param name="capsDoc"></param>
        /// <param name="xpath"></param>
        /// <returns></returns>
        private List<string> GetAllOptions(XmlDocument capsDoc, string xpath)
        {
            // Handles two CapXPath shapes. Paths ending in psf:Value collect each node's inner
            // text. Any other path collects each selected node's name attribute, and a node
            // without one throws; ValidateTicket catches that for the feature. Prefixes are
            // resolved through the namespace manager built from capsDoc.
            Log.Enter("xpath = '{0}'", new object[] { xpath });

            List<string> options = new List<string>();
            XmlNodeList nodes = capsDoc.SelectNodes(xpath, Utility.GetXMLManager(capsDoc));
            if (xpath.EndsWith("psf:Value"))
            {
                Log.Msg(LogLevel.Info, "Processing ScoredProperty Values");

                foreach (XmlNode valueNode in nodes)
                {
                    Log.Msg(LogLevel.Verbose, "Added option:" + valueNode.InnerText);
                    options.Add(valueNode.InnerText);
                }
            }
            else
            {
                Log.Msg(LogLevel.Info, "Processing Feature Options");
                foreach (XmlNode valueNode in nodes)
                {
                    string newXPath = valueNode.Attributes.GetNamedItem("name").Value;
                    Log.Msg(LogLevel.Verbose, "Added option:" + newXPath);
                    options.Add(newXPath);
                }
            }

            return options;
        }

        /// <summary>
        /// Constructs a list of printers for which Configuration utility is supported.
        /// </summary>
        /// <returns></returns>
        public List<string> GetSupportedPQList()
        {
            // The list is built once under the lock; later calls re-sort and return the same
            // cached instance, so queues added later are not picked up. Callers share that
            // instance, and changing it changes the cache.
            lock (_locker)
            {
                if (_printerList == null)
                {
                    List<string> printerList = new List<string>();
                    using (LocalPrintServer s = new LocalPrintServer())
                    using (PrintQueueCollection col = s.GetPrintQueues())
                    {
                        foreach (PrintQueue pq in col)
                        {
                            // IsXpsDevice is tested first, so the && skips the PowerShell query
                            // for queues that are not XPS devices.
                            if (pq.IsXpsDevice && IsConfigurationUtilitySupported(pq.Name))
                            {
                                printerList.Add(pq.Name);
                            }
                        }
                    }
                    _printerList = printerList;
                    _printerList.Sort();
                    return _printerList;
                }
                else
                {
                    _printerList.Sort();
                    return _printerList;
                }
            }
        }

        /// <summary>
        /// Returns the live list, which the next WriteToPrinter call clears and refills.
        /// </summary>
        public List<string> GetMismatchFeatureList()
        {
            return _mismatchFeatureList;
        }

    }
}
