/*
 * Static entry point for the push, pull, save, issupported and help actions. Each call is
 * forwarded unchanged to a single ICommandImpl made by AppSpecificFactory on first use, and its
 * ErrorCode is returned to the caller.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace ConfigurationUtility.CmdFramework
{
    public static class Command
    {
        static ICommandImpl _system = CreateCommands();
        public static ErrorCode Push(string configfile, List<string> pqList)
        {
            return _system.Push(configfile, pqList);
        }

        public static ErrorCode Pull(string pqName, List<string> configFiles)
        {
            return _system.Pull(pqName, configFiles);
        }

        /// <summary>
        /// The mutex is passed straight through to the implementation.
        /// </summary>
        public static ErrorCode Save(List<string> configFiles, System.Threading.Mutex mutex)
        {
            return _system.Save(configFiles, mutex);
        }

        public static ErrorCode IsSupported(List<string> pqName)
        {
            return _system.IsSupported(pqName);
        }

        public static ErrorCode Help()
        {
            return _system.Help();
        }

        private static ICommandImpl CreateCommands()
        {
            return AppSpecificFactory.Make<ICommandImpl>();
        }
    }
}
