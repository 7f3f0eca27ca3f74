/*
 * Runs the command-line operations of a printer configuration tool. It can push settings from an
 * XML file to print queues, pull a queue's settings into files, open the editing window on files,
 * report whether queues are supported, and print help. Push and Pull both turn text into a
 * settings dictionary through the Utility helpers and load it into SchemaCore before any printer
 * is read or written. Every command reports each item's outcome through CmdErrorHandler or the
 * console. It returns one ErrorCode, which for commands over several items is the last failure
 * seen rather than the first.
 */
using System;
using System.IO;
using System.Printing;
using System.Threading;
using System.Windows;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using ConfigurationUtility.LoggingSystem;
using ConfigurationUtility.PrinterHandlerSystem;
using ConfigurationUtility.Resource;
using ConfigurationUtility.SchemaCoreData;
using ConfigurationUtility.Utils;
using ConfigurationUtility.XmlData;

namespace ConfigurationUtility.CmdFramework
{
    /// <summary>
    /// Each public method is one command; the class keeps no fields, so all shared state lives in
    /// the static helpers it calls.
    /// </summary>
    public class CommandImpl : ICommandImpl
    {
        /// <summary>
        /// Input is checked in order (null path, missing file, unreadable text, non-XML or failing
        /// conversion), and each failure returns before any queue is touched. After that each queue
        /// is handled on its own, and the result is E_SUCCESS only if every queue succeeds. For
        /// example, queue A invalid then queue B write failing gives E_OTHERERROR, because the
        /// later failure overwrites functionReturn.
        /// </summary>
        public ErrorCode Push(string configfile, List<string> pqList)
        {
            Log.Enter();
            ErrorCode functionReturn = ErrorCode.E_SUCCESS;

            if (configfile == null)
            {
                CmdErrorHandler.DisplayResult(ErrorCode.E_NOFILEPATH, "");
                return ErrorCode.E_NOFILEPATH;
            }

            if (!File.Exists(configfile))
            {
                CmdErrorHandler.DisplayResult(ErrorCode.E_FILENOTEXIST, Path.GetFileName(configfile));
                return ErrorCode.E_FILENOTEXIST;
            }

            string text = string.Empty;
            // The reader is disposed on the early return from the catch as well, since the return
            // leaves the using block.
            using (var inputReader = new StreamReader(configfile))
            {
                try
                {
                    text = inputReader.ReadToEnd();
                    Log.Dump(LogLevel.Verbose, LogDumpFileTag.Configuration, text, "xdc");
                }
                catch (Exception e)
                {
                    Log.Exception(LogLevel.Critical, e);
                    CmdErrorHandler.DisplayResult(ErrorCode.E_INPUTFILEERROR, "");
                    Log.Exit();
                    return ErrorCode.E_INPUTFILEERROR;
                }
            }

            // Text that is not XML is rejected here, so the conversion below only ever sees XML.
            if (text.IsXML())
            {
                try
                {
                    var configurationDictionary = Utility.ConvertPrintTicketToDictionary(text);
                    configurationDictionary = Utility.DecodeDictionaryForSpecialXMLChar(configurationDictionary);
                    // Validation may change the dictionary through ref; SchemaCore is updated only
                    // when entries remain, so an all-invalid file leaves the current configuration
                    // in place and the push still goes on to the queues.
                    if (Utility.ValidateDictionaryWithOptionXMLData(ref configurationDictionary).Count > 0)
                    {
                        SchemaCore.UpdateConfigurations(configurationDictionary);
                    }
                }
                catch (Exception e)
                {
                    Log.Exception(LogLevel.Critical, e);
                    CmdErrorHandler.DisplayResult(ErrorCode.E_INPUTFILEERROR, "");
                    Log.Exit();
                    return ErrorCode.E_INPUTFILEERROR;
                }
            }
            else
            {
                CmdErrorHandler.DisplayResult(ErrorCode.E_INPUTFILEERROR, "");
                Log.Exit();
                return ErrorCode.E_INPUTFILEERROR;
            }

            try
            {
                // The supported list is fetched once, before the loop; a null pqList throws in the
                // foreach and ends up in the catch below as E_OTHERERROR.
                var supportedPQList = PrinterHandler.GetSupportedPQList();
                foreach (var pq in pqList)
                {
                    Log.Msg(LogLevel.Verbose, "Queue supported by the system");
                    // The version property is read before the support check, so it is also
                    // requested for queues that are then rejected; a null or empty value falls
                    // back to "1.0".
                    var version = PrinterHandler.LoadFromPrinter(pq, "PDCUVersionSupported") ;
                    if (string.IsNullOrEmpty(version))
                        version = "1.0";
                    if (supportedPQList.Contains(pq))
                    {
                        Log.Msg(LogLevel.Verbose, "queue is valid:" + pq);
                        if (PrinterHandler.WriteToPrinter(pq, version ))
                        {
                            Log.Msg(LogLevel.Verbose, "QPB updated for:" + pq);
                            CmdErrorHandler.DisplayResult(ErrorCode.E_SUCCESS, pq);
                            // A feature mismatch is shown after the success line but does not
                            // change functionReturn, so the command can still return E_SUCCESS.
                            if (PrinterHandler.GetMismatchFeatureList().Count > 0)
                            {
                                CmdErrorHandler.DisplayResult(ErrorCode.E_VERSIONMISMATCH, pq);
                            }
                        }
                        else
                        {
                            Log.Msg(LogLevel.Info, "Failed to update QPB for:" + pq);
                            CmdErrorHandler.DisplayResult(ErrorCode.E_OTHERERROR, pq);
                            functionReturn = ErrorCode.E_OTHERERROR;
                        }
                    }
                    else
                    {
                        Log.Msg(LogLevel.Info, "Invalid queue:" + pq);
                        CmdErrorHandler.DisplayResult(ErrorCode.E_INVALIDQUEUE, pq);
                        functionReturn = ErrorCode.E_INVALIDQUEUE;
                    }
                }
            }
            catch (Exception e)
            {
                // An exception here stops the remaining queues; results already displayed for
                // earlier queues stand.
                Log.Msg(LogLevel.Error, e.Message);
                CmdErrorHandler.DisplayResult(ErrorCode.E_OTHERERROR, "");
                functionReturn = ErrorCode.E_OTHERERROR;
            }
            Log.Exit("return = " + functionReturn);
            return functionReturn;
        }
        /// <summary>
        /// Writes the queue's stored configuration, merged with its current print ticket and
        /// property values, to every file in configFiles. Unlike Push, the validation result is not
        /// checked, so whatever survives validation is written even if empty.
        /// </summary>
        public ErrorCode Pull(string pqName, List<string> configFiles)
        {
            Log.Enter("printer = '{0}'", new object[] { pqName });

            ErrorCode functionReturn = ErrorCode.E_SUCCESS;

            if (configFiles == null || configFiles.Count == 0)
            {
                Log.Msg(LogLevel.Error, "File path not set");
                CmdErrorHandler.DisplayResult(ErrorCode.E_NOFILEPATH, "");
                return ErrorCode.E_NOFILEPATH;
            }

            try
            {
                // The queue must be in the supported list before anything is read from it.
                if (!PrinterHandler.GetSupportedPQList().Contains(pqName))
                {
                    Log.Msg(LogLevel.Error, "Invalid Queue");
                    CmdErrorHandler.DisplayResult(ErrorCode.E_INVALIDQUEUE, pqName);
                    return ErrorCode.E_INVALIDQUEUE;
                }
                string text = PrinterHandler.LoadFromPrinter(pqName, "Configuration.xml");
                Log.Dump(LogLevel.Verbose, LogDumpFileTag.Configuration, text, "xml");

                // The color/mono handling runs on the raw text, before it is turned into a
                // dictionary.
                text = PrinterHandler.HandleColorMono(text, pqName);

                var configurationDictionary = Utility.ConvertPrintTicketToDictionary(text);
                configurationDictionary = Utility.DecodeDictionaryForSpecialXMLChar(configurationDictionary);
                // Current print-ticket values are merged in first, then the merged dictionary is
                // validated against the option data.
                Utility.MergeCurrentPTandConfig(ref configurationDictionary,pqName);
                Utility.ValidateDictionaryWithOptionXMLData(ref configurationDictionary);

                // Collects every feature name under the Configuration collection of the option XML
                // and reads each one from the printer; a repeated name makes Add throw and sends
                // the command to the outer catch.
                var xmldoc = OptionXMLData.GetXml();
                var xpath = string.Format(
                    "/Collections/Collection[@displayid=\"{0}\"]/Features/Feature/@name",
                    "STR_Configuration");
                var xPathProperties = xmldoc.SelectNodes(xpath);
                var propertyValue = string.Empty;
                var propertiesDictionary = new Dictionary<string, string>();
                foreach (XmlNode xPathProperty in xPathProperties)
                {
                    propertyValue = PrinterHandler.LoadFromPrinter(pqName, xPathProperty.InnerText);
                    propertiesDictionary.Add(xPathProperty.InnerText, propertyValue);
                }

                Utility.MergeCurrentPropertiesConfig(ref configurationDictionary, propertiesDictionary);
                // SchemaCore now holds the merged state, and the output below is built from it,
                // not from configurationDictionary.
                SchemaCore.UpdateConfigurations(configurationDictionary);

                // driver properties are written as "Config:<name>", as the GUI save writes them
                var pulledSettings = SchemaCore.GetXpathAndCurrentOptionsDictionary().ToDictionary(x => x.Key.StartsWith("Config:") ? x.Key.Remove(7, 4) : x.Key, y => y.Value);
                // The XML is built once, and the same string is written to every file.
                string xmlString = Utility.ConvertXpathToPrintTicket(Utility.EncodeDictionaryForSpecialXMLChar(pulledSettings), true);
                Log.Dump(LogLevel.Verbose, LogDumpFileTag.Configuration, xmlString, "xml");
                foreach (string file in configFiles)
                {
                    // Each file has its own try, so one failing path is reported as
                    // E_FILENOTACCESS and the rest are still written.
                    try
                    {
                        Log.Msg(LogLevel.Verbose, "Configuration saving to file:" + file);
                        var dirname = Path.GetDirectoryName(file);
                        // An empty directory name means a bare file name in the current directory,
                        // so there is no folder to create.
                        if (!dirname.Equals(string.Empty) && !Directory.Exists(dirname))
                        {
                            Directory.CreateDirectory(dirname);
                            Log.Msg(LogLevel.Verbose, "Directory created:");
                        }

                        // StreamWriter replaces any existing content of the file.
                        using (var outputWriter = new StreamWriter(file))
                        {
                            outputWriter.Write(xmlString);
                            CmdErrorHandler.DisplayResult(ErrorCode.E_SUCCESS, file);
                        }

                    }
                    catch (Exception e)
                    {
                        CmdErrorHandler.DisplayResult(ErrorCode.E_FILENOTACCESS, file);
                        Log.Exception(LogLevel.Error, e, "Pull failed for file:" + file);
                        functionReturn = ErrorCode.E_FILENOTACCESS;
                    }
                }
            }
            catch (Exception e)
            {
                CmdErrorHandler.DisplayResult(ErrorCode.E_OTHERERROR, "");
                Log.Exception(LogLevel.Error, e, "Pull command failed");
                functionReturn = ErrorCode.E_OTHERERROR;
            }

            Log.Exit("return = " + functionReturn);
            return functionReturn;
        }
        /// <summary>
        /// Makes sure every listed file exists, then opens the configuration window on the list. It
        /// returns early without opening anything if the mutex is already held.
        /// </summary>
        public ErrorCode Save(List<string> configFiles, Mutex mutex)
        {
            Log.Enter();
            ErrorCode functionReturn = ErrorCode.E_SUCCESS;
            if (configFiles == null || configFiles.Count == 0)
            {
                Log.Msg(LogLevel.Error, "File path not set");
                CmdErrorHandler.DisplayResult(ErrorCode.E_NOFILEPATH, "");
                return ErrorCode.E_NOFILEPATH;
            }
             // WaitOne(0) does not wait; if the mutex is held elsewhere the method returns at
             // once, before creating files or showing a window.
             if (!mutex.WaitOne(0))
            {
                return ErrorCode.E_NOFILEPATH;
            }
            try
            {
                foreach (string filePath in configFiles)
                {
                    // GetFullPath resolves relative paths against the current directory, so
                    // GetDirectoryName below gets a rooted path.
                    var tempVariable = Path.GetFullPath(filePath);
                    if (!File.Exists(tempVariable))
                    {
                        var dirPath = Path.GetDirectoryName(tempVariable);
                        if (!Directory.Exists(dirPath))
                        {
                            Log.Msg(LogLevel.Verbose, "Creating folder:" + dirPath);
                            Directory.CreateDirectory(dirPath);
                        }
                        Log.Msg(LogLevel.Verbose, "Creating file:" + tempVariable);
                        // Missing files are created empty and the handle is disposed at once so
                        // the file is not left open; existing files are not touched.
                        File.Create(tempVariable).Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure stops the loop before the window opens; files created for earlier
                // entries remain on disk.
                Log.Exception(LogLevel.Critical, e);
                Log.Exit("return = " + ErrorCode.E_INPUTFILEERROR);
                return ErrorCode.E_INPUTFILEERROR;
            }
            Log.Msg(LogLevel.Info, "New instance of PDCU is getting created");
            // The window receives the list as given, not the resolved full paths.
            var pdcuwindow = new ConfigurationUtilityWindow(configFiles)
            {
                WindowState = WindowState.Normal
            };
            // Show is non-modal and returns immediately, so E_SUCCESS here means the window was
            // opened, not that editing finished.
            pdcuwindow.Show();
            Log.Exit("return = " + functionReturn);
            return functionReturn;
        }
        /// <summary>
        /// Prints one line per queue name: supported, known locally but not supported, or invalid.
        /// It returns E_SUCCESS even when no queue is supported; only an empty list or an exception
        /// gives another code.
        /// </summary>
        public ErrorCode IsSupported(List<string> pqName)
        {
            Log.Enter();
            try
            {
                if (pqName == null || pqName.Count == 0)
                {
                    CmdErrorHandler.DisplayResult(ErrorCode.E_INVALIDQUEUE, "");
                    Log.Exit();
                    return ErrorCode.E_INVALIDQUEUE;
                }

                List<string> supportedPQList = PrinterHandler.GetSupportedPQList();
                List<string> localPrinterList = new List<string>();
                // Names come from the local print server's queues by FullName; each PrintQueue is
                // disposed once its name is read.
                using (var localPrintServer = new LocalPrintServer())
                using (var localPrinterQueueList = localPrintServer.GetPrintQueues())
                {
                    foreach(PrintQueue pq in localPrinterQueueList)
                    {
                        using (pq)
                        {
                            localPrinterList.Add(pq.FullName);
                        }
                    }
                }

                foreach (var pq in pqName)
                {

                    // The supported list is checked first, so a name in both lists is reported as
                    // supported.
                    if (supportedPQList.Contains(pq))
                    {
                        Log.Msg(LogLevel.Verbose, pq + " supported");
                        Console.WriteLine(pq + "  --  " + ResourceSystem.GetString("STR_Supported"));
                    }
                    else if (localPrinterList.Contains(pq))
                    {
                        Log.Msg(LogLevel.Verbose, pq + " not supported");
                        Console.WriteLine(pq + "  --  " + ResourceSystem.GetString("STR_NotSupported"));
                    }
                    else
                    {
                        Log.Msg(LogLevel.Verbose, pq + " not supported");
                        // The resource string is used as a composite format, with the queue name
                        // filling its first placeholder.
                        Console.WriteLine(ResourceSystem.GetString("STR_InvalidQueue"), pq);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Msg(LogLevel.Error, e.Message);
                CmdErrorHandler.DisplayResult(ErrorCode.E_OTHERERROR, "");
                return ErrorCode.E_OTHERERROR;
            }

            Log.Exit();
            return ErrorCode.E_SUCCESS;
        }
        /// <summary>
        /// Builds the help text from localized resource strings in sections: description, command
        /// format, commands, parameters and examples. Each command, parameter and example line is
        /// tab-indented, and sections are separated by a blank line.
        /// </summary>
        public ErrorCode Help()
        {
            Log.Enter();
            var helpText = string.Empty;
            var helpDescription = ResourceSystem.GetString("STR_HelpDescription");
            var helpCmdFormat = ResourceSystem.GetString("STR_HelpCmdFormat");
            var helpCmd = ResourceSystem.GetString("STR_HelpCmd");
            var helpPush = ResourceSystem.GetString("STR_HelpPushCmd");
            var helpPull = ResourceSystem.GetString("STR_HelpPullCmd");
            var helpIsSupported = ResourceSystem.GetString("STR_HelpIsSupportedCmd");
            var helpSave = ResourceSystem.GetString("STR_HelpSaveCmd");
            var helpparams = ResourceSystem.GetString("STR_Helpparams");
            var helpXdc = ResourceSystem.GetString("STR_HelpparamsXDC");
            var helpPo = ResourceSystem.GetString("STR_HelpparamsPo");
            var helpExample = ResourceSystem.GetString("STR_HelpExample");
            var helpExamplePush = ResourceSystem.GetString("STR_HelpExamplePush");
            var helpExamplePull = ResourceSystem.GetString("STR_HelpExamplePull");
            var helpExampleIsSupported = ResourceSystem.GetString("STR_HelpExampleIsSupported");
            var helpExampleSave = ResourceSystem.GetString("STR_HelpExampleSave");
            
            helpText = "\n" +
                helpDescription + "\n" +
                "\n" +
                helpCmdFormat + "\n" +
                "\n" +
                helpCmd + "\n" +
                "\t" + helpPush + "\n" +
                "\t" + helpPull + "\n" +
                "\t" + helpIsSupported + "\n" +
                "\t" + helpSave + "\n" +
                "\n" +
                helpparams +"\n" +
                "\t" + helpXdc + "\n" +
                "\t" + helpPo + "\n" +
                "\n" +
                helpExample + "\n" +
                "\t" + helpExamplePush + "\n" +
                "\t" + helpExamplePull + "\n" +
                "\t" + helpExampleIsSupported + "\n" +
                "\t" + helpExampleSave;
                   
            Console.WriteLine(helpText);
            Log.Exit();
            return ErrorCode.E_SUCCESS;
        }
    }
}
