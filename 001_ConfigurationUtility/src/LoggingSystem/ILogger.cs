/*
 * Defines the logging contract: levels, tags that name dumped debug files, the logger itself and
 * two small file-access interfaces. Every logging call passes the calling member, source file and
 * line number explicitly. Each message call comes in two forms, plain text or a format string plus
 * arguments. Msg, Exception and Dump take a LogLevel, but Enter and Exit take none. ILoggerFileIo
 * covers opening, writing and closing one log file, and IDiagFileIo reads a configuration back as
 * a single string.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using ConfigurationUtility.CmdFramework;


namespace ConfigurationUtility.LoggingSystem
{
    /// <summary>
    /// The members have no initializers, so they count up in declaration order from Critical at 0
    /// to Performance at 6. If levels are compared by value, as the Msg notes on equal-or-larger
    /// levels suggest, inserting or moving a member changes which messages pass a given setting.
    /// </summary>
    public enum LogLevel
    {
        Critical,
        External, 
        Info,
        Error,
        EntryExit, 
        Verbose,
        Performance
    }

    /// <summary>
    /// These also count from 0 in declaration order, with BidiResponse at 0 and Configuration at
    /// 17. The Dump note says the tag goes into the file name as an int, so reordering the members
    /// would change the numbers in dump file names.
    /// </summary>
    public enum LogDumpFileTag
    {
        BidiResponse,
        Capabilities,
        Constraints,
        FeatureStackRevInfo,
        InputPrintTicket,
        OutputPrintTicket,
        PrinterModels,
        Resolutions,
        WatermarkDriver,
        WatermarkQueue,
        WatermarkUser,
        PresetsDriver,
        PresetsQueue,
        PresetsUser,
        JobAccountingUserId,
        JobAccountingAccountCode,
        JobAccountingDeptCode,
        Configuration
    }

    /// <summary>
    /// Every method takes member, fileName and lineNum as ordinary arguments with no defaults, so
    /// callers must supply all three on each call. The format overloads take object[] rather than
    /// params, so the arguments must be packed into an array.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// For logging system. To write header for log file. 
        /// </summary>
        void WriteHeader();

        /// <summary>
        /// For logging system. To write an entering message to log file. 
        /// </summary>
        /// <param name="msg">Message to log</param>
        /// <param name="member">the name of the method in this instance of a stack trace.</param>
        /// <param name="fileName">the name of the file in this instance of a stack trace.</param>
        /// <param name="lineNum">the line number in this instance of a stack trace.</param>
        void Enter(string msg, string member, string fileName, int lineNum);

        /// <summary>
        /// For logging system. To write an entering message to log file. 
        /// </summary>
        /// <param name="format">Format of message to log. i.e.: "{0} {1} {2}",3,2,somePossibleParam</param>
        void Enter(string format, object[] objs, string member, string fileName, int lineNum);

        
        /// <summary>
        /// For logging system. To write an exit message to log file. 
        /// </summary>
        /// <param name="msg">Message to log</param>
        /// <param name="member">the name of the method in this instance of a stack trace.</param>
        /// <param name="fileName">the name of the file in this instance of a stack trace.</param>
        /// <param name="lineNum">the line number in this instance of a stack trace.</param>
        void Exit(string msg, string member, string fileName, int lineNum);

        /// <summary>
        /// For logging system. To write an exit message to log file. 
        /// </summary>
        /// <param name="format">Format of message to log. i.e.: "{0} {1} {2}",3,2,somePossibleParam</param>
        void Exit(string format, object[] objs, string member, string fileName, int lineNum);

        /// <summary>
        /// For logging system. To write a message to log file. 
        /// </summary>
        /// <param name="level">Log level. Only log would be written to log file if input log level is equal or larger than current log level setting.</param>
        /// <param name="msg">Message to log</param>
        /// <param name="member">the name of the method in this instance of a stack trace.</param>
        /// <param name="fileName">the name of the file in this instance of a stack trace.</param>
        /// <param name="lineNum">the line number in this instance of a stack trace.</param>
        void Msg(LogLevel level, string msg, string member, string fileName, int lineNum);

        /// <summary>
        /// For logging system. To write a message to log file. 
        /// </summary>
        /// <param name="level">Log level. Only log would be written to log file if input log level is equal or larger than current log level setting.</param>
        /// <param name="format">Format of message to log. i.e.: "{0} {1} {2}",3,2,somePossibleParam</param>
        void Msg(LogLevel level, string format, object[] objs, string member, string fileName, int lineNum);

        /// <summary>
        /// For logging system. To write an exception message to log file. 
        /// </summary>
        /// <param name="level">Log level. Only log would be written to log file if input log level is equal or larger than current log level setting.</param>
        /// <param name="ex">System exception.</param>
        /// <param name="msg">Message to log</param>
        /// <param name="member">the name of the method in this instance of a stack trace.</param>
        /// <param name="fileName">the name of the file in this instance of a stack trace.</param>
        /// <param name="lineNum">the line number in this instance of a stack trace.</param>
        void Exception(LogLevel level, Exception ex, string msg, string member, string fileName, int lineNum);

        /// <summary>
        /// For logging system. To write an excetion message to log file. 
        /// </summary>
        /// <param name="level">Log level. Only log would be written to log file if input log level is equal or larger than current log level setting.</param>
        /// <param name="ex">System exception.</param>
        /// <param name="format">Format of message to log. i.e.: "{0} {1} {2}",3,2,somePossibleParam</param>
        void Exception(LogLevel level, Exception ex, string format, object[] objs, string member, string fileName, int lineNum);

        /// <summary>
        /// For logging system. To dump a debug file to log folder. 
        /// </summary>
        /// <param name="level">Log level. Only log would be dumped to folder if input log level is equal or larger than current log level setting.</param>
        /// <param name="fileTag">Filename tagger. This tag would be added to file name. int format. ex: tag 156: 0001.001.156.xXX</param>
        /// <param name="content">Contents to dump to debug file.</param>
        /// <param name="extension">file name extension.</param>
        /// <param name="member">the name of the method in this instance of a stack trace.</param>
        /// <param name="fileName">the name of the file in this instance of a stack trace.</param>
        /// <param name="lineNum">the line number in this instance of a stack trace.</param>
        void Dump(LogLevel level, LogDumpFileTag fileTag, string content, string extension, string member, string fileName, int lineNum);

        /// <summary>
        /// Reports whether the logger is on for one level; it is the only member that queries level
        /// state instead of writing.
        /// </summary>
        bool IsLoggerOn(LogLevel level);
    }

    /// <summary>
    /// The default for autoFlush is bound at the call site from the type the call goes through, so
    /// calls made via this interface pass true even if an implementation declares a different
    /// default.
    /// </summary>
    public interface ILoggerFileIo
    {
        bool Open(string fn, bool autoFlush = true);
        bool Write(string data);
        /// <summary>
        /// Open and Write report success as a bool, but Close returns nothing, so a failed close
        /// cannot reach the caller through this interface.
        /// </summary>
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
