namespace Tortadex.Common.Diagnostics
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Static class for passing trace off to logging service instance. The format arguments are
    /// loose (params), so the caller's member, file and line are taken from the stack.
    /// </summary>
    public static class Log
    {
        // Lazy loading object of the logger instance.
        private static SessionBoundLazy<ILogger> _logger = new SessionBoundLazy<ILogger>(CreateLogger);

        /// <summary>
        /// Log an entry trace; the message may use {0}, {1}, etc. for the arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Enter(string format = "", params object[] args)
        {
            ILogger logger = _logger.Instance;
            if (logger.IsLoggerOn(LogLevel.EntryExit))
            {
                StackFrame frame = new StackFrame(1, true);
                logger.Enter(format, args, MemberOf(frame), FileOf(frame), frame.GetFileLineNumber());
            }
        }

        /// <summary>
        /// Log an exit trace; the message may use {0}, {1}, etc. for the arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Exit(string format = "", params object[] args)
        {
            ILogger logger = _logger.Instance;
            if (logger.IsLoggerOn(LogLevel.EntryExit))
            {
                StackFrame frame = new StackFrame(1, true);
                logger.Exit(format, args, MemberOf(frame), FileOf(frame), frame.GetFileLineNumber());
            }
        }

        /// <summary>
        /// Log a message at a level; the message may use {0}, {1}, etc. for the arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Msg(LogLevel level, string format, params object[] args)
        {
            ILogger logger = _logger.Instance;
            if (logger.IsLoggerOn(level))
            {
                StackFrame frame = new StackFrame(1, true);
                logger.Msg(level, format, args, MemberOf(frame), FileOf(frame), frame.GetFileLineNumber());
            }
        }

        /// <summary>
        /// Log an exception with an optional message that may use {0}, {1}, etc. for the arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Exception(LogLevel level, Exception ex, string format = "", params object[] args)
        {
            ILogger logger = _logger.Instance;
            if (logger.IsLoggerOn(level))
            {
                StackFrame frame = new StackFrame(1, true);
                logger.Exception(level, ex, format, args, MemberOf(frame), FileOf(frame), frame.GetFileLineNumber());
            }
        }

        /// <summary>
        /// Get was logging is on for a given log level?
        /// </summary>
        public static bool IsLoggerOn(LogLevel level)
        {
            return _logger.Instance.IsLoggerOn(level);
        }

        private static string MemberOf(StackFrame frame)
        {
            var method = frame.GetMethod();
            return method == null ? "" : method.Name;
        }

        private static string FileOf(StackFrame frame)
        {
            string file = frame.GetFileName();
            if (!string.IsNullOrEmpty(file))
            {
                return file;
            }

            var method = frame.GetMethod();
            return (method == null || method.DeclaringType == null) ? "" : method.DeclaringType.Name;
        }

        /// <summary>
        /// Create the logger based on the diag settings.
        /// </summary>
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
