/*
 * Defines the result codes and the parser contract for command-line runs. A caller passes the raw
 * argument array to SetArgumentParser, which returns an ErrorCode. The Cmd flags then report which
 * commands were recognised, and PQList and FilePath return the queue names and file paths taken
 * from the arguments. InvalidCommand and InvalidArgs supply lines of help text for the two kinds
 * of failure.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace ConfigurationUtility.CmdFramework
{
    /// <summary>
    /// The members have no initializers, so E_SUCCESS is 0 and every failure code is non-zero;
    /// reordering the members changes the number that any cast to int yields.
    /// </summary>
    public enum ErrorCode
    {
        E_SUCCESS,
        E_INVALIDCMD,
        E_INVALIDPARAM,
        E_INVALIDQUEUE,
        E_INVALIDPATH,
        E_ARGMISSING,
        E_INPUTFILEERROR,
        E_FILENOTACCESS,
        E_FILENOTEXIST,
        E_NOPRINTQUEUE,
        E_NOFILEPATH,
        E_INVALIDFILEEXTENSION,
        E_VERSIONMISMATCH,
        /// <summary>
        /// This is the last member, so a code inserted before it shifts its numeric value.
        /// </summary>
        E_OTHERERROR
    }

    /// <summary>
    /// Each flag has a public setter as well as a getter, so anyone holding the interface can
    /// overwrite state parsed from the arguments.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance")]
    public interface ICmdArgumentParser
    {
        /// <summary>
        /// Parser Command Line NetArgument
        /// </summary>
        /// <param name="CommandLineArgs"></param>
        /// <returns></returns>
        ErrorCode SetArgumentParser(string[] CommandLineArgs);

        /// <summary>
        /// Help Info about Invalid Command
        /// </summary>
        /// <returns></returns>
        List<string> InvalidCommand();

        /// <summary>
        /// Help Info for Invalid Arg
        /// </summary>
        /// <returns></returns>
        List<string> InvalidArgs();

        /// <summary>
        /// Help Command
        /// </summary>
        bool CmdHelp { set; get; }

        /// <summary>
        /// Silient Command
        /// </summary>
        bool CmdSilent { set; get; }

        /// <summary>
        /// Push Command
        /// </summary>
        bool CmdPush { set; get; }

        /// <summary>
        /// Pull Command
        /// </summary>
        bool CmdPull { set; get; }

        /// <summary>
        /// IsSupported Command
        /// </summary>
        bool CmdSupport { set; get; }

        /// <summary>
        /// Save Command
        /// </summary>
        bool CmdSave { set; get; }

        /// <summary>
        /// PQ List
        /// </summary>
        /// <returns></returns>
        List<string> PQList();

        /// <summary>
        /// File Path List
        /// </summary>
        /// <returns></returns>
        List<string> FilePath();
    }
}
