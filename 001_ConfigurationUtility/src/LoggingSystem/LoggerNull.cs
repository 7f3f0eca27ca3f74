namespace ConfigurationUtility.LoggingSystem
{
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Diagnostic logger null object implementation.
    /// </summary>
    public class LoggerNull : ILogger
    {
        public LoggerNull()
        {
        }

        /// <summary>
        /// Write the file header to log.
        /// </summary>
        public void WriteHeader()
        {
        }
        
        public void Enter(string msg, string member, string fileName, int lineNum)
        {
        }
        
        public void Enter(string format, object[] objs, string member, string fileName, int lineNum)
        {
        }
        
        public void Exit(string msg, string member, string fileName, int lineNum)
        {
        }
        
        public void Exit(string format, object[] objs, string member, string fileName, int lineNum)
        {
        }
        
        public void Msg(LogLevel level, string msg, string member, string fileName, int lineNum)
        {
        }

        public void Msg(LogLevel level, string format, object[] objs, string member, string fileName, int lineNum)
        {
        }

        public void Exception(LogLevel level, Exception ex, string msg, string member, string fileName, int lineNum)
        {
        }

        public void Exception(LogLevel level, Exception ex, string format, object[] objs, string member, string fileName, int lineNum)
        {
        }

        public void Dump(
            LogLevel level,
            LogDumpFileTag fileTag,
            string content,
            string extension,
            string member,
            string fileName,
            int lineNum)
        {
        }

        /// <summary>
        /// Get was logging is on for a given log level?
        /// </summary>
        /// <param name="level">The log level in question.</param>
        /// <returns>A bool value about log level on/off stats.</returns>
        public bool IsLoggerOn(LogLevel level)
        {
            return false;
        }
    }
}
