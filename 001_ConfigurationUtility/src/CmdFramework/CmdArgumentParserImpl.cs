/*
 * Parses the argument array into a command flag, the /? and /s switches and per-option value
 * lists, then validates the combination and returns the first ErrorCode that applies.
 * SetArgumentParser scans left to right and stops at the first token it cannot place, recording it
 * as an invalid command or argument. CommandInputParamPostValidation then checks those records and
 * the option lists in a fixed order, printing the matching message through CmdErrorHandler.
 */
using ConfigurationUtility.Resource;
using ConfigurationUtility.Utils;
using ConfigurationUtility.XmlData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ConfigurationUtility.CmdFramework
{
    public class CmdArgumentParserImpl : ICmdArgumentParser
    {
        /// <summary>
        /// Command words are matched by exact, case-sensitive comparison with these names, so
        /// 'Push' is not a command.
        /// </summary>
        public enum Command
        {
            push = 0,
            pull,
            issupported,
            save
        };

        /// <summary>
        /// Option names follow a '/' on the command line and are matched ignoring case via
        /// Enum.TryParse.
        /// </summary>
        public enum CommandParams
        {
            po = 0,
            xdc,
            s

        };

        /// <summary>
        /// Passed to NativeMethods.AttachConsole; for the Win32 AttachConsole call, -1 means the
        /// console of the parent process.
        /// </summary>
        const int _ProcessID = -1;
        public ErrorCode SetArgumentParser(string[] CommandLineArgs)
        {
            /*Log entering module */
            ConfigurationUtility.LoggingSystem.Log.Enter();
            // Cleared on every call so errors from an earlier parse are not reported again.
            _InvalidArgs = new List<string>();
            _InvalidCommand = new List<string>();
            _Help = false;
             
            int CmdCounter = 0;

            ConfigurationUtility.LoggingSystem.Log.Msg(LoggingSystem.LogLevel.Info, "Total argument " + CommandLineArgs.Length);
            foreach (string str in CommandLineArgs)
            {
                ConfigurationUtility.LoggingSystem.Log.Msg(LoggingSystem.LogLevel.Info, "Argument: " + str);
            }

            _GetParams = new Dictionary<CommandParams, List<string>>();

            // The index also advances inside the loop when an option consumes its value, so each
            // value token is skipped rather than parsed as a command.
            for (int i = 0; i < CommandLineArgs.Length; i++)
            {
                if (CommandLineArgs[i].Equals(Command.push.ToString()))
                {
                    ConfigurationUtility.LoggingSystem.Log.Msg(LoggingSystem.LogLevel.Info, "{0} command added to parser" + CommandLineArgs[i]);
                    CmdCounter++;
                    _Push = true;
                }
                else if (CommandLineArgs[i].Equals((Command.pull.ToString())))
                {
                    ConfigurationUtility.LoggingSystem.Log.Msg(LoggingSystem.LogLevel.Info, "{0} command added to parser" + CommandLineArgs[i]);
                    CmdCounter++;
                    _Pull = true;
                }
                else if (CommandLineArgs[i].Equals((Command.issupported.ToString())))
                {
                    ConfigurationUtility.LoggingSystem.Log.Msg(LoggingSystem.LogLevel.Info, "{0} command added to parser" + CommandLineArgs[i]);
                    CmdCounter++;
                    _Supported = true;
                }
                else if (CommandLineArgs[i].Equals((Command.save.ToString())))
                {
                    ConfigurationUtility.LoggingSystem.Log.Msg(LoggingSystem.LogLevel.Info, "{0} command added to parser" + CommandLineArgs[i]);
                    CmdCounter++;
                    _Save = true;
                }
                else
                {
                    // Reached only for a non-command token after two or more commands. Example:
                    // 'push pull /po Q1' reaches here at i = 2, and --i records 'pull' as an
                    // invalid argument. The check after the loop then adds 'push' as an invalid
                    // command, which validation reports first.
                    if (CmdCounter > 1)
                    {
                        //log multiple cmd
                        LoggingSystem.Log.Msg(LoggingSystem.LogLevel.Error, "Multiple command");
                        AddInvalidArgs(CommandLineArgs[--i]);
                        break;
                    }
                    else if (CommandLineArgs[i].StartsWith("/"))              
                    {
                        // Removes the leading slashes, then any dashes, so '/po', '//po' and
                        // '/-po' all give 'po'.
                        string paramName = CommandLineArgs[i].Trim().TrimStart('/').TrimStart('-');

                        // '/?' ends parsing at once and arguments after it are never looked at.
                        // Validation returns E_SUCCESS for help unless the silent or issupported
                        // checks fail first.
                        if (paramName.Equals("?", StringComparison.OrdinalIgnoreCase))
                        {
                            ConfigurationUtility.LoggingSystem.Log.Msg(LoggingSystem.LogLevel.Info, "Parser in Help mode");

                            _Help = true;

                            break;
                        }
                        else if (paramName.Equals("s", StringComparison.OrdinalIgnoreCase))
                        {
                            LoggingSystem.Log.Msg(LoggingSystem.LogLevel.Info, "Parser in Help mode");

                            _Silent = true;

                            continue;
                        }
                        else
                        {
                            CommandParams CommandParamName;

                            // TryParse also accepts numeric text, so '/1' is read as xdc, while
                            // unknown names such as '/x' fail and fall to the invalid-argument
                            // branch.
                            bool isValidParam = Enum.TryParse(paramName, true, out CommandParamName);

                            // An option must be followed by a value, so a trailing '/po' with
                            // nothing after it is recorded as an invalid argument. Any next token
                            // becomes the value, even one starting with '/'.
                            if (isValidParam && i < (CommandLineArgs.Length - 1))
                            {
                                ConfigurationUtility.LoggingSystem.Log.Msg(LoggingSystem.LogLevel.Info, "Add {0} option to parser" + CommandParamName.ToString());
                                List<string> value = new List<string>();
                                // Repeated options accumulate: '/po Q1 /po Q2' stores [Q1, Q2]
                                // under po.
                                if (!_GetParams.ContainsKey((CommandParams)CommandParamName))
                                {
                                    value.Add(CommandLineArgs[++i]);
                                    _GetParams.Add((CommandParams)CommandParamName, value);
                                }
                                else
                                {
                                    ConfigurationUtility.LoggingSystem.Log.Msg(LoggingSystem.LogLevel.Info, "Multiple option value for option" + CommandParamName.ToString());
                                    _GetParams.TryGetValue((CommandParams)CommandParamName, out value);
                                    value.Add(CommandLineArgs[++i]);
                                    _GetParams[(CommandParams)CommandParamName] = value;
                                }
                            }
                            else
                            {
                                ConfigurationUtility.LoggingSystem.Log.Msg(LoggingSystem.LogLevel.Error, "Invalid argument" + CommandLineArgs[i]);
                                AddInvalidArgs(CommandLineArgs[i]);
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Any other bare word, such as a misspelt command or a value with no
                        // option before it, stops parsing and is kept as an invalid command.
                        ConfigurationUtility.LoggingSystem.Log.Msg(LoggingSystem.LogLevel.Error, "Invalid command" + CommandLineArgs[i]);
                        AddInvalidCommand(CommandLineArgs[i]);
                        break;
                    }


                }
            }
            //multiple command
            if (CmdCounter > 1)
            {
                LoggingSystem.Log.Msg(LoggingSystem.LogLevel.Error, "Multiple command");
                // Covers commands with nothing after them, such as 'push pull', which never reach
                // the in-loop check; the first argument is what gets reported.
                if (CommandLineArgs.Length >= 1)
                {
                    AddInvalidCommand(CommandLineArgs[0]);
                }
            }            
            ConfigurationUtility.LoggingSystem.Log.Exit();
            // Validation reads the option lists through PQList and FilePath, which return null for
            // an option never given.
            return CommandInputParamPostValidation(PQList(), FilePath());
        }

        private void AddInvalidArgs(string arg)
        {
            _InvalidArgs.Add(arg);
        }

        private List<string> _InvalidArgs { get; set; }
        private List<string> _InvalidCommand { get; set; }
        private bool _Help { get; set; }
        private bool _Silent { get; set; }
        private bool _Push { get; set; }
        private bool _Save { get; set; }
        private bool _Pull { get; set; }
        private bool _Supported { get; set; }

        private void AddInvalidCommand(string arg)
        {
            _InvalidCommand.Add(arg);
        }

        public List<string> InvalidCommand() { return _InvalidCommand; }
        public List<string> InvalidArgs() { return _InvalidArgs; }
       
       
        /// <summary>
        /// Option values keyed by option, in command-line order. The dictionary is created anew by
        /// each SetArgumentParser call, and PQList and FilePath need that call to have run.
        /// </summary>
        private Dictionary<CommandParams, List<string>> _GetParams { get; set; }
        

        public bool CmdHelp { get { return _Help; } set { _Help = value; } }

        public bool CmdSilent { get { return _Silent; } set { _Silent = value; } }

        public bool CmdPush { get { return _Push; } set { _Push = value; } }

        public bool CmdSave { get { return _Save; } set { _Save = value; } }

        /// <summary>
        /// Checks run in this order and the first failure wins: silent without options, issupported
        /// with a file path, help, invalid commands, invalid arguments, the print-queue rules, the
        /// file-path rule, then the file extension. Each failure prints its message via
        /// CmdErrorHandler before returning.
        /// </summary>
        private ErrorCode CommandInputParamPostValidation(List<string> pqList, List<string> configfile)
        {
            ConfigurationUtility.LoggingSystem.Log.Enter();
            string Extension = string.Empty;

            if (_Silent == false)
            {
                NativeMethods.AttachConsole(_ProcessID);
            }

            Console.WriteLine(ResourceSystem.GetString("STR_CmdExecuting"));

            // Silent mode needs at least one option, so '/s' alone gives E_INVALIDCMD.
            if (_Silent == true && _GetParams.Count == 0)
            {
                CmdErrorHandler.DisplayResult(ErrorCode.E_INVALIDCMD);
                ConfigurationUtility.LoggingSystem.Log.Exit("With Exit code E_INVALIDCMD");
                return ErrorCode.E_INVALIDCMD;
            }

            // issupported takes no file path; the first /xdc value is echoed in the error.
            if (_Supported == true && configfile != null)
            {
                CmdErrorHandler.DisplayResult(ErrorCode.E_INVALIDPARAM, configfile[0]);
                ConfigurationUtility.LoggingSystem.Log.Exit("With Exit code E_INVALIDPARAM");
                return ErrorCode.E_INVALIDPARAM;
            }

            if (_Help == true)
            {
                ConfigurationUtility.LoggingSystem.Log.Exit("With Exit code E_SUCCESS");
                return ErrorCode.E_SUCCESS;
            }

            //CommandLine argument checking done here so that project dependency issues are eliminated                      
            if ((_InvalidCommand != null && _InvalidCommand.Count > 0))
            {                
                CmdErrorHandler.DisplayResult(ErrorCode.E_INVALIDCMD, _InvalidCommand[0]);
                ConfigurationUtility.LoggingSystem.Log.Exit("With Exit code E_INVALIDCMD");
                return ErrorCode.E_INVALIDCMD;
            }

            if ((_InvalidArgs != null && _InvalidArgs.Count > 0))
            {                
                CmdErrorHandler.DisplayResult(ErrorCode.E_INVALIDPARAM, _InvalidArgs[0]);
                ConfigurationUtility.LoggingSystem.Log.Exit("With Exit code E_INVALIDPARAM");
                return ErrorCode.E_INVALIDPARAM;
            }

            // Every command except save needs /po, and save must not have one. Example: 'save /xdc
            // a.xdc' passes, while 'save /po Q1' fails with Q1 shown.
            if (_Save != true && pqList == null)
            {                
                CmdErrorHandler.DisplayResult(ErrorCode.E_NOPRINTQUEUE);
                ConfigurationUtility.LoggingSystem.Log.Exit("With Exit code E_NOPRINTQUEUE");
                return ErrorCode.E_NOPRINTQUEUE;
            }
            else if(_Save == true && pqList != null)
            {
                CmdErrorHandler.DisplayResult(ErrorCode.E_INVALIDPARAM, pqList[0]);
                ConfigurationUtility.LoggingSystem.Log.Exit("With Exit code E_INVALIDPARAM");
                return ErrorCode.E_INVALIDPARAM;
            }

            if(_Supported != true && configfile == null )
            {                
                CmdErrorHandler.DisplayResult(ErrorCode.E_NOFILEPATH);
                ConfigurationUtility.LoggingSystem.Log.Exit("With Exit code E_NOFILEPATH");
                return ErrorCode.E_NOFILEPATH;
            }
            // Only a single file path is checked; with two or more values the extension test is
            // skipped.
            if (configfile != null && configfile.Count == 1)
            {
                try
                {
                    // Reads the FileType attribute of the root Collections element. If several
                    // nodes match, the last one wins. Failures here reach the outer catch and are
                    // reported as E_INVALIDPATH.
                    foreach (System.Xml.XmlNode Node in OptionXMLData.GetXml().SelectNodes("/Collections/@FileType"))
                    {
                        Extension = Node.InnerText;
                    }
                    try
                    {
                        // Rejects names with an extra dot and extensions that differ from FileType
                        // by case-sensitive comparison. With FileType 'xdc', 'a.xdc' passes, while
                        // 'a.b.xdc' and 'a.XDC' fail. A name with no extension makes Remove throw,
                        // giving E_INVALIDFILEEXTENSION.
                        if (Path.GetFileNameWithoutExtension(configfile[0]).Contains(".") || !(Path.GetExtension(configfile[0]).Remove(0, 1).Equals(Extension)))
                        {
                            ConfigurationUtility.LoggingSystem.Log.Msg(LoggingSystem.LogLevel.Info, "Invalid extension:" + configfile[0]);
                            CmdErrorHandler.DisplayResult(ErrorCode.E_INVALIDFILEEXTENSION, Path.GetFileName(configfile[0]));
                            return ErrorCode.E_INVALIDFILEEXTENSION;
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggingSystem.Log.Exception(LoggingSystem.LogLevel.Error, ex);
                        CmdErrorHandler.DisplayResult(ErrorCode.E_INVALIDFILEEXTENSION);
                        return ErrorCode.E_INVALIDFILEEXTENSION;
                    }
                }
                catch (Exception ex)
                {
                    LoggingSystem.Log.Exception(LoggingSystem.LogLevel.Error, ex);                    
                    CmdErrorHandler.DisplayResult(ErrorCode.E_INVALIDPATH, configfile[0]);
                    return ErrorCode.E_INVALIDPATH;
                }
            }            
            ConfigurationUtility.LoggingSystem.Log.Exit();

            return ErrorCode.E_SUCCESS;
        }

        public bool CmdPull
        {
            get
            {
                return _Pull;
            }
            set
            {
                _Pull = value;
            }
        }

        public bool CmdSupport
        {
            get
            {
                return _Supported;
            }
            set
            {
                _Supported = value;
            }
        }

        /// <summary>
        /// TryGetValue overwrites the new list with null when /po was never given, so callers get
        /// null rather than an empty list.
        /// </summary>
        public List<string> PQList()
        {
            List<string> pqNs = new List<string>();
            _GetParams.TryGetValue(CommandParams.po, out pqNs);
            return pqNs;
        }
        

        /// <summary>
        /// Same lookup for /xdc: null when the option is absent, otherwise every value in
        /// command-line order.
        /// </summary>
        public List<string> FilePath()
        {
            List<string> configFiles = new List<string>();
            _GetParams.TryGetValue(CommandParams.xdc, out configFiles);
            return configFiles;
        }        
    }
}
