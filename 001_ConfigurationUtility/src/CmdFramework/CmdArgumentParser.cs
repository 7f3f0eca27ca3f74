/*
 * Static front for command-line parsing that forwards every call to one ICmdArgumentParser
 * instance obtained from AppSpecificFactory. SetArgumentParser must run first, because the flags
 * and lists the getters return are built by that call and held on the same shared instance.
 */
using ConfigurationUtility.LoggingSystem;
using System.Collections.Generic;

namespace ConfigurationUtility.CmdFramework
{
    public static class CmdArgumentParser
    {
        /// <summary>
        /// Created once by the static initializer, so all callers in the process share one parser
        /// and its state.
        /// </summary>
        private static ICmdArgumentParser _system = CreatArgumentParser();
        public static ErrorCode  SetArgumentParser(string[] CommandLineArgs)
        {
            return _system.SetArgumentParser(CommandLineArgs);
        }

        public static bool CmdHelp
        {
            get { return _system.CmdHelp; }
        }

        public static bool CmdSilent
        {
            get { return _system.CmdSilent; }
        }

        public static bool CmdPush
        {
            get { return _system.CmdPush; }
        }
       
        public static bool CmdPull
        {
            get { return _system.CmdPull; }
        }

        public static bool CmdSupport
        {
            get { return _system.CmdSupport; }
        }

        public static bool CmdSave
        {
            get { return _system.CmdSave; }
        }

        public static List<string> InvalidCommand()
        {
            return _system.InvalidCommand();
        }

       
        public static List<string> InvalidArgs()
        {
            return _system.InvalidArgs();
        }
        

        /// <summary>
        /// Returns null, not an empty list, when no /po value was parsed.
        /// </summary>
        public static List<string> PQList()
        {
            return _system.PQList();
        }
        

         public static List<string> FilePath()
        {
            return _system.FilePath();
        }
       

        private static ICmdArgumentParser  CreatArgumentParser()
        {
            return AppSpecificFactory.Make<ICmdArgumentParser>();
        }
    }
}
