/*
 * Maps each ErrorCode to a resource key once, at type initialisation, and prints the localised
 * message for a code to the console. An optional detail, such as the offending argument, fills the
 * message's {0} placeholder.
 */
using ConfigurationUtility.LoggingSystem;
using ConfigurationUtility.Resource;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ConfigurationUtility.CmdFramework
{
    public static class CmdErrorHandler
    {
        static Dictionary<ErrorCode, string> errorMap = Initialize();

        private static Dictionary<ErrorCode, string> Initialize()
        {
            Log.Enter();
            Dictionary<ErrorCode, string> _error = new Dictionary<ErrorCode, string>();
            _error.Add(ErrorCode.E_SUCCESS, "STR_Success");
            _error.Add(ErrorCode.E_INVALIDCMD, "STR_InvalidCommand");
            _error.Add(ErrorCode.E_INVALIDPARAM, "STR_InvalidParam");
            _error.Add(ErrorCode.E_INVALIDQUEUE, "STR_InvalidQueue");
            _error.Add(ErrorCode.E_INVALIDPATH, "STR_InvalidPath");
            _error.Add(ErrorCode.E_ARGMISSING, "STR_ArgumentMissing");
            _error.Add(ErrorCode.E_INPUTFILEERROR, "STR_InputFileError");
            _error.Add(ErrorCode.E_FILENOTACCESS, "STR_FileNotAccess");
            _error.Add(ErrorCode.E_FILENOTEXIST, "STR_FileNotExist");
            _error.Add(ErrorCode.E_NOPRINTQUEUE, "STR_NoPrintQueue");
            _error.Add(ErrorCode.E_NOFILEPATH, "STR_NoFilePath");
            _error.Add(ErrorCode.E_INVALIDFILEEXTENSION, "STR_InValidFileExtension");
            _error.Add(ErrorCode.E_VERSIONMISMATCH, "STR_VersionMismatch");
            _error.Add(ErrorCode.E_OTHERERROR, "STR_OtherError");
            Log.Exit();
            return _error;
        }

        public static void DisplayResult(ErrorCode e, string errorParam = "")
        {
            Log.Enter();
            // The entry is picked by position, using the code's numeric value as an index, not by
            // dictionary key. The Add order in Initialize must therefore match the enum's numeric
            // values, and a code past the last entry makes ElementAt throw.
            string tstr = ResourceSystem.GetString(errorMap.ElementAt((int)e).Value);
            // Writing a newline string with WriteLine leaves two line breaks before the message.
            Console.WriteLine("\n");
            Console.WriteLine(string.Format(tstr, errorParam));
            Log.Exit();

        }
    }
}
