/*
 * The logging contract: levels, the logger itself and two small file-access interfaces
 * (ILoggerFileIo writes one log file, IDiagFileIo reads the diagnostics configuration).
 */
using System;

namespace Tortadex.Common.Diagnostics
{
    /// <summary>
    /// The levels a message is logged at. The code names several levels under more than one
    /// spelling; each spelling is an alias with the value of its level, so the settings switch
    /// all spellings of a level together.
    /// </summary>
    public enum LogLevel
    {
        Critical,
        External,
        Info,
        Error,
        Warning,
        EntryExit,
        Debug,
        Verbose,
        Performance,

        Fatal = Critical,
        ERROR = Error,
        Err = Error,
        WARNING = Warning,
        WARN = Warning,
        Warn = Warning,
        Minor = Warning,
        INFO = Info,
        Inform = Info,
        Msg = Info,
        MESSAGE = Info,
        MSG_RELEASE = Info,
        Normal = Info,
        DEBUG = Debug,
        debug = Debug,
        Detail = Debug,
        Optional = Debug,
        VERBOSE = Verbose,
        verbose = Verbose,
        DevVerbose = Verbose,
        TRACE = Verbose,
        Trace = Verbose
    }

    /// <summary>
    /// The logger behind Log. Caller member, file and line are passed explicitly.
    /// </summary>
    public interface ILogger
    {
        void WriteHeader();

        void Enter(string format, object[] objs, string member, string fileName, int lineNum);

        void Exit(string format, object[] objs, string member, string fileName, int lineNum);

        void Msg(LogLevel level, string format, object[] objs, string member, string fileName, int lineNum);

        void Exception(LogLevel level, Exception ex, string format, object[] objs, string member, string fileName, int lineNum);

        bool IsLoggerOn(LogLevel level);
    }

    public interface ILoggerFileIo
    {
        bool Open(string fn, bool autoFlush = true);
        bool Write(string data);
        void Close();
    }

    public interface IDiagFileIo
    {
        /// <summary>
        /// Reads a configuration and returns it whole as one string.
        /// </summary>
        string ReadConfig();
    }
}
