namespace ConfigurationUtility.LoggingSystem
{
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Static class for passing trace off to logging service instance.
    /// </summary>
    public static class Log
    {
        // Lazy loading object of the logger instance.
        private static SessionBoundLazy<ILogger> _logger = new SessionBoundLazy<ILogger>(CreateLogger);

        /// <summary>
        /// Log an entry trace.
        /// </summary>        
        /// <param name="msg">The message to log.</param>
        /// <param name="member">Automatically inserts the caller (method) name.</param>
        /// <param name="fileName">Automatically inserts the caller (file) name.</param>
        /// <param name="lineNum">Automatically inserts the caller (line number) in file.</param>
        public static void Enter(string msg = "", [CallerMemberName] string member = "", [CallerFilePath] string fileName = "", [CallerLineNumber] int lineNum = 0)
        {
            _logger.Instance.Enter(msg, member, fileName, lineNum);
        }

        /// <summary>
        /// Log an entry with a message that uses {0}, {1}, etc. where the indicated object
        /// value will be replaced.
        /// </summary>        
        /// <param name="format">The message to log with embedded {0} replacment symbols.</param>
        /// <param name="objs">The collection of objects to use for replacing {0}, {1}, {2}, etc.</param>
        /// <param name="member">Automatically inserts the caller (method) name.</param>
        /// <param name="fileName">Automatically inserts the caller (file) name.</param>
        /// <param name="lineNum">Automatically inserts the caller (line number) in file.</param>
        public static void Enter(string format, object[] objs, [CallerMemberName] string member = "", [CallerFilePath] string fileName = "", [CallerLineNumber] int lineNum = 0)
        {
            _logger.Instance.Enter(format, objs, member, fileName, lineNum);
        }

        /// <summary>
        /// Log an exit trace.
        /// </summary>        
        /// <param name="msg">The message to log.</param>
        /// <param name="member">Automatically inserts the caller (method) name.</param>
        /// <param name="fileName">Automatically inserts the caller (file) name.</param>
        /// <param name="lineNum">Automatically inserts the caller (line number) in file.</param>
        public static void Exit(string msg = "", [CallerMemberName] string member = "", [CallerFilePath] string fileName = "", [CallerLineNumber] int lineNum = 0)
        {
            _logger.Instance.Exit(msg, member, fileName, lineNum);
        }

        /// <summary>
        /// Log an exit with a message that uses {0}, {1}, etc. where the indicated object
        /// value will be replaced.
        /// </summary>        
        /// <param name="format">The message to log with embedded {0} replacment symbols.</param>
        /// <param name="objs">The collection of objects to use for replacing {0}, {1}, {2}, etc.</param>
        /// <param name="member">Automatically inserts the caller (method) name.</param>
        /// <param name="fileName">Automatically inserts the caller (file) name.</param>
        /// <param name="lineNum">Automatically inserts the caller (line number) in file.</param>
        public static void Exit(string format, object[] objs, [CallerMemberName] string member = "", [CallerFilePath] string fileName = "", [CallerLineNumber] int lineNum = 0)
        {
            _logger.Instance.Exit(format, objs, member, fileName, lineNum);
        }

        /// <summary>
        /// Log a simple message.
        /// </summary>
        /// <param name="level">The log level of this message.</param>
        /// <param name="msg">The message to log.</param>
        /// <param name="member">Automatically inserts the caller (method) name.</param>
        /// <param name="fileName">Automatically inserts the caller (file) name.</param>
        /// <param name="lineNum">Automatically inserts the caller (line number) in file.</param>
        public static void Msg(
            LogLevel level, 
            string msg, 
            [CallerMemberName] string member = "", 
            [CallerFilePath] string fileName = "", 
            [CallerLineNumber] int lineNum = 0)
        {
            _logger.Instance.Msg(level, msg, member, fileName, lineNum);
        }

        /// <summary>
        /// Log a simple parameterized message.  This message uses {0}, {1}, etc. where the indicated
        /// object value will be replaced.
        /// </summary>
        /// <param name="level">The log level of this message.</param>
        /// <param name="format">The message to log with {0} replacement symbols.</param>
        /// <param name="objs">The collection of objects to use when replacing {0}, {1}, {2}, etc.</param>
        /// <param name="member">Automatically inserts the caller (method) name.</param>
        /// <param name="fileName">Automatically inserts the caller (file) name.</param>
        /// <param name="lineNum">Automatically inserts the caller (line number) in file.</param>
        public static void Msg(
            LogLevel level, 
            string format, 
            object[] objs, 
            [CallerMemberName] string member = "", 
            [CallerFilePath] string fileName = "", 
            [CallerLineNumber] int lineNum = 0)
        {
            _logger.Instance.Msg(level, format, objs, member, fileName, lineNum);
        }

        /// <summary>
        /// Dump some string content to a new file or at least send it to the log along with its file name where its located.
        /// </summary>
        /// <param name="level">The log level of this message.</param>
        /// <param name="fileTag">An enum of user-defined string descriptions of types of dumps to expect in this file set.</param>
        /// <param name="content">The file's text content to write out.</param>
        /// <param name="extension">The file extension to use for this file.</param>
        /// <param name="member">Automatically inserts the caller (method) name.</param>
        /// <param name="fileName">Automatically inserts the caller (file) name.</param>
        /// <param name="lineNum">Automatically inserts the caller (line number) in file.</param>
        public static void Dump(
            LogLevel level,
            LogDumpFileTag fileTag,
            string content,
            string extension,
            [CallerMemberName] string member = "",
            [CallerFilePath] string fileName = "",
            [CallerLineNumber] int lineNum = 0)
        {
            _logger.Instance.Dump(level, fileTag, content, extension, member, fileName, lineNum);
        }

        /// <summary>
        /// Log an exception.  
        /// </summary>
        /// <param name="level">The log level of this message.</param>        
        /// <param name="ex">The exception that was thrown.</param>
        /// <param name="msg">A custom message to log with the exception.</param>
        /// <param name="member">Automatically inserts the caller (method) name.</param>
        /// <param name="fileName">Automatically inserts the caller (file) name.</param>
        /// <param name="lineNum">Automatically inserts the caller (line number) in file.</param>
        public static void Exception(
            LogLevel level, 
            Exception ex, 
            string msg = "", 
            [CallerMemberName] string member = "", 
            [CallerFilePath] string fileName = "", 
            [CallerLineNumber] int lineNum = 0)
        {
            _logger.Instance.Exception(level, ex, msg, member, fileName, lineNum);
        }

        /// <summary>
        /// Log an exception.  
        /// </summary>
        /// <param name="level">The log level of this message.</param>        
        /// <param name="ex">The exception that was thrown.</param>
        /// <param name="format">A custom message to log with the exception.</param>
        /// <param name="objs">Replacement objects for {0}, etc. in custom message.</param>
        /// <param name="member">Automatically inserts the caller (method) name.</param>
        /// <param name="fileName">Automatically inserts the caller (file) name.</param>
        /// <param name="lineNum">Automatically inserts the caller (line number) in file.</param>
        public static void Exception(
            LogLevel level, 
            Exception ex, 
            string format, 
            object[] objs, 
            [CallerMemberName] string member = "", 
            [CallerFilePath] string fileName = "", 
            [CallerLineNumber] int lineNum = 0)
        {
            _logger.Instance.Exception(level, ex, format, objs, member, fileName, lineNum);
        }

        /// <summary>
        /// Returns the caller's source file name, for the calls that pass it explicitly.
        /// </summary>
        public static string CurrentFile([CallerFilePath] string fileName = "")
        {
            return fileName;
        }

        /// <summary>
        /// Returns the caller's line number, for the calls that pass it explicitly.
        /// </summary>
        public static int CurrentLine([CallerLineNumber] int lineNum = 0)
        {
            return lineNum;
        }

        /// <summary>
        /// Get was logging is on for a given log level?
        /// </summary>
        /// <param name="level">The log level in question.</param>
        /// <returns>A bool value about log level on/off stats.</returns>
        public static bool IsLoggerOn(LogLevel level)
        {
            return _logger.Instance.IsLoggerOn(level);
        }

        /// <summary>
        /// Create the loger based on the diag settings.
        /// </summary>
        /// <returns>A valid ILogger instance.</returns>
        private static ILogger CreateLogger()
        {
            ILogger logger;

            if (DiagSettings.IsLoggingOn)
            {
                logger = new Logger();
            }
            else
            {
                logger = new LoggerNull();
            }

            logger.WriteHeader();

            return logger;
        }
    }
}
