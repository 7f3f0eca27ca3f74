namespace Tortadex.Common.Diagnostics
{
    using System;

    /// <summary>
    /// The logger used while logging is off: every level is off, so Log writes nothing.
    /// </summary>
    public sealed class LoggerNull : ILogger
    {
        public void WriteHeader()
        {
            // Nothing is written while logging is off.
        }

        public void Enter(string format, object[] objs, string member, string fileName, int lineNum)
        {
            // Nothing is written while logging is off.
        }

        public void Exit(string format, object[] objs, string member, string fileName, int lineNum)
        {
            // Nothing is written while logging is off.
        }

        public void Msg(LogLevel level, string format, object[] objs, string member, string fileName, int lineNum)
        {
            // Nothing is written while logging is off.
        }

        public void Exception(LogLevel level, Exception ex, string format, object[] objs, string member, string fileName, int lineNum)
        {
            // Nothing is written while logging is off.
        }

        public bool IsLoggerOn(LogLevel level)
        {
            return false;
        }
    }
}
