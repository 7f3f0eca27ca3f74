/*
 * Starts the application by choosing a text direction, building a named mutex, and then either
 * running a command-line operation or opening the main window. InitializeFactory runs in the
 * constructor, so its registrations exist before the Startup handler runs. The mutex name also
 * names a 256-byte memory-mapped block. The first instance writes its process ID into that block,
 * and a later instance reads the ID to restore the existing window before shutting down.
 * CreateMutexId must run before OpenConfigurationUtility or Command.Save, because both use the
 * mutex field it sets.
 */
using System;
using System.Threading;
using System.Windows;
using System.Diagnostics;
using ConfigurationUtility.LoggingSystem;
using ConfigurationUtility.XmlData;
using ConfigurationUtility.PrinterHandlerSystem;
using ConfigurationUtility.Resource;
using System.Xml;
using ConfigurationUtility.CmdFramework;
using System.IO;
using ConfigurationUtility.SchemaCoreData;
using ConfigurationUtility.Utils;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;
using System.Globalization;
using System.Reflection;

namespace ConfigurationUtility
{
    public partial class App : Application, IDisposable
    {
        /// <summary>
        /// Base name shared by the mutex and the memory-mapped block. CreateMutexId may append the
        /// manufacturer prefix to it, so both names carry the same suffix as long as that method
        /// runs first.
        /// </summary>
        private static string appMutexId = "c0a76b5a-12ab-45c5-b9d9-d693faa6e7b7";
        private static string manufacturePrefix;

        private Mutex mutex;
        private MemoryMappedFile mmf;
        /// <summary>
        /// Holds the process ID written to or read from the shared block by whichever branch of
        /// OpenConfigurationUtility last ran.
        /// </summary>
        private static int pID;

        private App()
        {
            // Registers the implementations before Startup fires, so later AppSpecificFactory.Make
            // calls for these interfaces find a creator.
            InitializeFactory();
        }

        private void ConfigurationUtility_Startup(object sender, StartupEventArgs e)
        {
            #region Code to Break and attach Debugger
            // When the diagnostic setting asks for it, offers to attach a debugger at startup
            // unless one is already attached.
            if (DiagSettings.IsWaitForDebuggerOn && !Debugger.IsAttached)
            {
                Debugger.Launch();
            }
            #endregion

            Log.Enter("");
            // Takes the culture name chosen by GetAppLocalization. A right-to-left culture such as
            // ar gives RightToLeft, and the fallback en gives LeftToRight.
            FlowDirection appFlowDirection = (new System.Globalization.CultureInfo(GetAppLocalization())).TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            if (Application.Current!=null)
                Application.Current.Resources["defaultFlowDirection"] = appFlowDirection;

            // Get FileType for Commandline
            string commandLineFileType = "xdc";
            // Each FileType attribute found overwrites the default, so the last match wins. With
            // no match, the default stays.
            foreach (XmlNode node in OptionXMLData.GetXml().SelectNodes("/Collections/@FileType"))
                commandLineFileType = node.InnerText;

            // Must come before the branches below, because the Save command and the window path
            // both use the mutex it creates.
            CreateMutexId();

            // With the default extension, an argument list whose first item is config.xdc skips
            // this branch. Any other non-empty first argument is treated as a command.
            if (e.Args.Length != 0 && !e.Args[0].EndsWith("." + commandLineFileType)) //Command Line
            {
                ErrorCode ErrCode = CmdArgumentParser.SetArgumentParser(e.Args);
                if (ErrCode == ErrorCode.E_SUCCESS)
                {
                    List<string> PQList = CmdArgumentParser.PQList();
                    List<string> FilePath = CmdArgumentParser.FilePath();

                    // Flags are checked in this order, so if several are set, Help wins over Push,
                    // Push over Pull, and so on.
                    if (CmdArgumentParser.CmdHelp)
                    {
                        ErrCode = Command.Help();
                    }
                    else if (CmdArgumentParser.CmdPush)
                    {
                        // Push gets only the first file path together with every PQList entry.
                        // Pull gets only the first PQList entry together with every path.
                        ErrCode = Command.Push(FilePath[0], PQList);
                    }
                    else if (CmdArgumentParser.CmdPull)
                    {
                        ErrCode = Command.Pull(PQList[0], FilePath);
                    }
                    else if (CmdArgumentParser.CmdSupport)
                    {
                        ErrCode = Command.IsSupported(PQList);
                    }
                    else if (CmdArgumentParser.CmdSave)
                    {
                        // Save is the only command that receives the mutex.
                        ErrCode = Command.Save(FilePath, mutex);
                    }
                    else
                    {
                        Log.Msg(LogLevel.Error, "Command missing");
                        CmdErrorHandler.DisplayResult(ErrorCode.E_INVALIDCMD);
                        ErrCode = ErrorCode.E_INVALIDCMD;
                    }
                }
                else
                {
                    Log.Msg(LogLevel.Verbose, "Error code :" + ErrCode);
                    // On a parse failure the help text is shown, and ErrCode keeps the parser's
                    // failure code for the exit below.
                    Command.Help();
                }

                // Every command except a successful Save ends the application with its code as the
                // exit code. A successful Save leaves the application running.
                if (!CmdArgumentParser.CmdSave || ErrCode != ErrorCode.E_SUCCESS)
                {
                    ExitFromApplication(ErrCode);
                }
            }
            else if (e.Args.Length == 1 && File.Exists(e.Args[0]))
            {
                Log.Msg(LogLevel.Info, "Store Config file path in app property :" + e.Args[0]);
                // A single existing file is stored under the key XDC_FILE_PATH before the UI
                // opens.
                this.Properties["XDC_FILE_PATH"] = e.Args[0];
                OpenConfigurationUtility();
            }
            else if (e.Args.Length == 1 && !File.Exists(e.Args[0]))
            {
                Log.Msg(LogLevel.Info, "Exiting PDCU");
                // A single path that does not exist ends the application with E_INVALIDPATH
                // instead of opening the UI.
                ExitFromApplication(ErrorCode.E_INVALIDPATH);
            }
            else
            {
                // Reached with no arguments, or with several arguments where the first ends in the
                // data file extension. In both cases the UI opens without a stored file path.
                OpenConfigurationUtility();
            }
            Log.Exit("");
        }

        private void OpenConfigurationUtility()
        {
            Log.Enter("Starting PDCU UI"); 
            try
            {
                // A zero timeout tests ownership without blocking. A false result means another
                // instance holds the mutex, so this one restores that window and shuts down.
                if (!mutex.WaitOne(0, false))
                {
                    try
                    {
                        // Reads the first four bytes, which hold the process ID the owning
                        // instance wrote after creating the block.
                        mmf = MemoryMappedFile.OpenExisting(appMutexId, MemoryMappedFileRights.Read);
                        using (MemoryMappedViewStream ViewStream = mmf.CreateViewStream(0, 256, MemoryMappedFileAccess.Read))
                        {
                            pID = new BinaryReader(ViewStream).ReadInt32();
                        }
                        Log.Msg(LogLevel.Info, "PDCU already opened, trying to open the existing window");
                        Process process = Process.GetProcessById(pID);
                        if (process.MainWindowHandle != IntPtr.Zero && process != null)
                        {
                            // Minimizing and then restoring returns the existing window to its
                            // normal state.
                            NativeMethods.ShowWindow(process.MainWindowHandle, NativeMethods.ShowWindowFlag.SW_MINIMIZE);
                            NativeMethods.ShowWindow(process.MainWindowHandle, NativeMethods.ShowWindowFlag.SW_SHOWNORMAL);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure while finding the other instance is only logged, and the
                        // application still shuts down below.
                        Log.Msg(LogLevel.Error, ex.Message);
                    }
                    System.Windows.Application.Current.Shutdown();
                }
                else
                {
                    Log.Msg(LogLevel.Info, "New instance of PDCU is getting created");
                    ConfigurationUtilityWindow m_Window = new ConfigurationUtilityWindow(null);
                    m_Window.WindowState = WindowState.Normal;
                    m_Window.Show();
                    pID = Process.GetCurrentProcess().Id;
                    // The block is created after the window is shown. A second instance starting
                    // in between fails to open it, logs the error and still shuts down.
                    mmf = MemoryMappedFile.CreateNew(appMutexId, 256, MemoryMappedFileAccess.ReadWrite);
                    using (MemoryMappedViewStream ViewStream = mmf.CreateViewStream())
                    {
                        BinaryWriter binWriter = new BinaryWriter(ViewStream);
                        binWriter.Write(pID);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Msg(LogLevel.Error, ex.Message);
                // A failure in either branch, including while creating the window, shuts the
                // application down.
                System.Windows.Application.Current.Shutdown();
            }
            Log.Exit("");
        }

        private void InitializeFactory()
        {
            // Each call replaces any earlier creator for that interface, and each creator builds a
            // new instance per call.
            AppSpecificFactory.SetFactory<ISchemaCore>(() => new SchemaCoreImpl());
            AppSpecificFactory.SetFactory<IOptionXMLDataImpl>(() => new OptionXMLDataImpl());
            AppSpecificFactory.SetFactory<IPrinterHandlerImpl>(() => new PrinterHandlerImpl());
            AppSpecificFactory.SetFactory<ICommandImpl>(() => new CommandImpl());
            AppSpecificFactory.SetFactory<ILoggerFileIo>(() => new LoggerFileIoPdcu());
            AppSpecificFactory.SetFactory<IDiagFileIo>(() => new DiagFileIoPdcu());
            AppSpecificFactory.SetFactory<IResourceSystemImpl>(() => new ResourceSystemImpl());
            AppSpecificFactory.SetFactory<ICmdArgumentParser>(() => new CmdArgumentParserImpl());
        }

        /// <summary>
        /// Walks from the current UI culture up through its parents until a subfolder with that
        /// culture's name exists beside the executable. For example, fr-CA checks fr-CA, then fr,
        /// then reaches the invariant culture and returns en.
        /// </summary>
        private string GetAppLocalization()
        {
            Log.Enter("");
            string strDirName = GetExecutingDirName();

            Log.Msg(LogLevel.Verbose, "Executing Dir = '{0}'.", new object[] { strDirName });
            CultureInfo culture = GetCurrentCulture();

            Log.Msg(LogLevel.Verbose, "Culture name = '{0}'.", new object[] { culture.Name });

            // Every parent chain ends at the invariant culture, which stops the loop.
            while (culture != CultureInfo.InvariantCulture)
            {
                if (Directory.Exists(Path.Combine(strDirName, culture.Name)))
                {
                    Log.Exit("Success! Current localization culture: {0}.", new object[] { culture.Name });
                    return culture.Name;
                }

                culture = culture.Parent;
            }

            Log.Exit("No current localization found! Defaulting to: en.");

            return "en";
        }

        private CultureInfo GetCurrentCulture()
        {
            return Thread.CurrentThread.CurrentUICulture;
        }

        private string GetExecutingDirName()
        {
            FileInfo fileInfo = new FileInfo(Assembly.GetExecutingAssembly().Location);
            return fileInfo.DirectoryName;
        }

        #region Dispose Mutex
        /// <summary>
        /// Appends the ManufacturerPrefix attribute to the base name unless the attribute is absent
        /// or equals LM. It then creates an unowned mutex in the Global namespace so instances in
        /// every session see the same name. Errors are only logged, and in that case the mutex
        /// field stays unset.
        /// </summary>
        private void CreateMutexId()
        {
            try
            {
                XmlNode node = OptionXMLData.GetXml().SelectSingleNode("/Collections/@ManufacturerPrefix");
                if (node != null)
                {
                    manufacturePrefix = node.InnerText;

                    if (manufacturePrefix != "LM")
                    {
                        appMutexId += manufacturePrefix;
                    }
                    Log.Msg(LogLevel.Verbose, "manufacture_prefix={0}", new object[] { manufacturePrefix });
                }
                mutex = new Mutex(false, @"Global\" + appMutexId);
            }
            catch(Exception ex)
            {
                Log.Msg(LogLevel.Error, ex.Message);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool p)
        {
            // The mutex is released before it is disposed, and the memory-mapped block is disposed
            // last.
            mutex.ReleaseMutex();
            mutex.Dispose();
            mmf.Dispose();
        }
        #endregion

        public static void ExitFromApplication(ErrorCode errCode, bool isShutDownNeeded = true)
        {
            Log.Enter("");
            // Unless the silent flag is set, prints the press-enter text and then detaches from
            // the console.
            if (!CmdArgumentParser.CmdSilent)
            {
                Console.WriteLine(ResourceSystem.GetString("STR_PressEnter"));
                NativeMethods.FreeConsole();
            }

            if (isShutDownNeeded == true)
            {
                Log.Msg(LogLevel.Verbose, "Calling Shutdown");
                // The error code becomes the process exit code.
                Current.Shutdown((int)errCode);
            }

            Log.Exit("Returning errCode:" + errCode);
        }
    }
}
