/*
 * Writes diagnostic trace lines to one log file. The constructor gets an ILoggerFileIo from
 * AppSpecificFactory, opens a file named by time and a random number, and starts a stopwatch. Each
 * public call first checks DiagSettings.Levels for its level, expands the format with its
 * arguments and hands the text to Write. Write builds one line from the time, elapsed
 * milliseconds, optional thread id, file, line, indentation and member name. Enter and Exit raise
 * and lower a nesting count kept by IndentationLevel, which each written line turns into leading
 * spaces, and an Error message resets it. If the file cannot be opened, the calls still run but
 * write nothing.
 */
namespace Tortadex.Common.Diagnostics
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;

    /// <summary>
    /// Implementation of diagnostic logging service: writes one line per call to the log file
    /// opened through the application's ILoggerFileIo.
    /// </summary>
    public sealed class Logger : ILogger
    {
        /// <summary>
        /// Track the level of indentation per thread (or common across threads).
        /// </summary>
        private sealed class IndentationLevel
        {
            /// <summary>
            /// Nesting depth keyed by thread id, where a missing key means depth zero. When
            /// IndentPerThread is off, every thread uses key 1 and so all threads share one count.
            /// </summary>
            private Dictionary<int, int> _threadIndents = new Dictionary<int, int>();

            /// <summary>
            /// Every read and write of the dictionary takes this lock, so concurrent Enter and Exit
            /// calls do not corrupt it.
            /// </summary>
            private object _lockobj = new object();

            public bool IndentPerThread { get; set; }

            public void Increment()
            {
                lock (_lockobj)
                {
                    int threadId = CurrThreadId;
                    int indent;
                    _threadIndents.TryGetValue(threadId, out indent);
                    // TryGetValue leaves indent at 0 for a thread not seen before, so that
                    // thread's first Enter stores 1.
                    _threadIndents[threadId] = indent + 1;
                }
            }

            public void Decrement()
            {
                lock (_lockobj)
                {
                    int threadId = CurrThreadId;
                    int indent;
                    // Depth never goes below zero: an Exit without a matching Enter, or one after
                    // a Reset, leaves the count unchanged.
                    if (_threadIndents.TryGetValue(threadId, out indent) && indent > 0)
                    {
                        _threadIndents[threadId] = indent - 1;
                    }
                }
            }

            public void Reset()
            {
                lock (_lockobj)
                {
                    // Removing the key puts this thread back to depth zero, or all threads when
                    // the count is shared.
                    _threadIndents.Remove(CurrThreadId);
                }
            }

            public int IndentLevel
            {
                get
                {
                    lock (_lockobj)
                    {
                        int indent;
                        _threadIndents.TryGetValue(CurrThreadId, out indent);
                        return indent;
                    }
                }
            }

            private int CurrThreadId
            {
                // The fixed key of 1 makes every thread share a single depth.
                get { return IndentPerThread ? Environment.CurrentManagedThreadId : 1; }
            }
        }

        private ILoggerFileIo _fileIo;
        private Stopwatch _startTime;
        private IndentationLevel _indentLevel = new IndentationLevel();

        private readonly string _enterPrefix = "+ ";
        private readonly string _exitPrefix = "- ";
        /// <summary>
        /// Columns are the time, elapsed ms right-aligned in 12, thread id left-aligned in 3, file
        /// in 30, line in 4, then indentation, member and message.
        /// </summary>
        private readonly string _formatDefault
            = "{0} {1,12:d} tid={2,-3:d} {3,-30} @{4,-4:d} {5}{6}: {7}\r\n";
        private readonly string _formatHeaderDefault
            = "{0, -13} {1,-12} {2,-7} {3,-30} {4,-5} {5}\r\n";
        /// <summary>
        /// This format skips index 2, so the thread id that Write still passes goes unused;
        /// string.Format accepts unused arguments.
        /// </summary>
        private readonly string _formatWithOutTid
            = "{0} {1,12:d} {3,-30} @{4,-4:d} {5}{6}: {7}\r\n";
        /// <summary>
        /// Like the line format, this header skips index 2, so the "Thread" title is left out to
        /// match lines without a thread id.
        /// </summary>
        private readonly string _formatHeaderWithOutTid
            = "{0, -13} {1,-12} {3,-30} {4,-5} {5}\r\n";

        public Logger()
        {
            _fileIo = AppSpecificFactory.Make<ILoggerFileIo>();
            // The setting is read once here, so a change only affects a logger created later.
            _indentLevel.IndentPerThread = DiagSettings.IsIndentPerThreadOn;

            // If the log file cannot be created nothing is written.
            if (!_fileIo.Open(CreateLogFileName(), true))
            {
                // A null _fileIo is what Write and WriteHeader test to write nothing.
                _fileIo = null;
            }

            // Elapsed times in each line count from here, the logger's creation.
            _startTime = Stopwatch.StartNew();
        }

        ~Logger()
        {
            // Closes the file when the logger is finalized; a logger whose file failed to open has
            // nothing to close.
            if (_fileIo != null)
            {
                _fileIo.Close();
            }
        }

        /// <summary>
        /// Write the levels that are on and the column header.
        /// </summary>
        public void WriteHeader()
        {
            string loggingLevels = "LogLevel: ";

            // Each level that is on adds its name followed by ", ", so the list ends with a
            // trailing comma and space.
            foreach (KeyValuePair<LogLevel, bool> level in DiagSettings.Levels)
            {
                if (level.Value)
                {
                    loggingLevels += DiagSettings.LevelName(level.Key) + ", ";
                }
            }

            // If no level is on, the text still equals its starting value and no header is
            // written.
            if (loggingLevels != "LogLevel: " && _fileIo != null)
            {
                try
                {
                    _fileIo.Write(loggingLevels + "\r\n\r\n");
                    // The header uses the same column widths as the log lines, so each title sits
                    // above its column.
                    string headerFormat = DiagSettings.IsThreadIdOn ? _formatHeaderDefault : _formatHeaderWithOutTid;
                    _fileIo.Write(string.Format(headerFormat, "Time", "Elapsed_Time", "Thread", "File", "Line", "Message"));
                }
                catch (Exception)
                {
                }
            }
        }

        public void Enter(string format, object[] objs, string member, string fileName, int lineNum)
        {
            if (!IsLoggerOn(LogLevel.EntryExit))
            {
                return;
            }

            // Writing before Increment keeps the entry line at the caller's depth; lines up to the
            // matching Exit are indented two spaces more.
            Write(ExpandMsg(format, objs), _enterPrefix + member, fileName, lineNum);
            _indentLevel.Increment();
        }

        public void Exit(string format, object[] objs, string member, string fileName, int lineNum)
        {
            if (!IsLoggerOn(LogLevel.EntryExit))
            {
                return;
            }

            // Decrementing first puts the exit line at the same depth as its Enter line.
            _indentLevel.Decrement();
            Write(ExpandMsg(format, objs), _exitPrefix + member, fileName, lineNum);
        }

        public void Msg(LogLevel level, string format, object[] objs, string member, string fileName, int lineNum)
        {
            if (!IsLoggerOn(level))
            {
                return;
            }

            string msg = ExpandMsg(format, objs);

            // Only Error gets the "ERROR: " prefix; every other level, Critical included, writes
            // the member name alone.
            if (LogLevel.Error == level)
            {
                Write(msg, "ERROR: " + member, fileName, lineNum);

                // Reset the indentation level after error to help with formatting the log file.
                _indentLevel.Reset();
            }
            else
            {
                Write(msg, member, fileName, lineNum);
            }
        }

        public void Exception(LogLevel level, Exception ex, string format, object[] objs, string member, string fileName, int lineNum)
        {
            if (!IsLoggerOn(level))
            {
                return;
            }

            string exceptionString = string.Empty;

            if (ex != null)
            {
                // When there is an inner exception, only its text is logged and the outer
                // exception's text is left out.
                exceptionString = (ex.InnerException != null) ? ex.InnerException.ToString() : ex.ToString();
            }

            if (!string.IsNullOrEmpty(format))
            {
                // Example: format "Open {0}" with argument "a.txt" gives "Open a.txt
                // Exception=<exception text>."; with an empty format only the exception text is
                // written.
                exceptionString = string.Format("{0} Exception={1}.", ExpandMsg(format, objs), exceptionString);
            }

            Write(exceptionString, (LogLevel.Error == level ? "ERROR: " : "") + member, fileName, lineNum);
        }

        public bool IsLoggerOn(LogLevel level)
        {
            bool on;
            // A level absent from DiagSettings.Levels counts as off.
            return DiagSettings.Levels.TryGetValue(level, out on) && on;
        }

        /// <summary>
        /// Expands a log message to include embedded variables; a format that does not fit its
        /// arguments is logged as it is.
        /// </summary>
        private static string ExpandMsg(string format, object[] objs)
        {
            if (format == null)
            {
                return string.Empty;
            }

            if (objs == null || objs.Length == 0)
            {
                return format;
            }

            // Null arguments become the text "null" in a new array, leaving the caller's array
            // unchanged.
            object[] values = new object[objs.Length];
            for (int i = 0; i < objs.Length; i++)
            {
                values[i] = objs[i] ?? "null";
            }

            try
            {
                return string.Format(format, values);
            }
            catch (FormatException)
            {
                // A format with an index beyond the arguments, or a stray brace, throws
                // FormatException, and the unexpanded format is logged instead.
                return format;
            }
        }

        private void Write(string msg, string member, string fileName, int lineNum)
        {
            // Logging never breaks the program: any failure here is swallowed.
            if (_fileIo == null)
            {
                return;
            }

            try
            {
                // Just the file name on its own; the path may be a Windows one.
                fileName = Path.GetFileNameWithoutExtension(fileName.Replace('\\', '/'));

                // Names longer than 30 characters are cut to 30 to fit the file column; for
                // example, a path ending in Ticket.cs becomes Ticket.
                if (fileName.Length > 30)
                {
                    fileName = fileName.Substring(0, 30);
                }

                string formatString = DiagSettings.IsThreadIdOn ? _formatDefault : _formatWithOutTid;

                // Indentation is two spaces per level, so depth 3 puts six spaces between the line
                // number and the member.
                _fileIo.Write(string.Format(
                    formatString,
                    DateTime.Now.ToString("HH:mm:ss.ffff"),
                    _startTime.ElapsedMilliseconds,
                    Environment.CurrentManagedThreadId,
                    fileName,
                    lineNum,
                    new string(' ', 2 * _indentLevel.IndentLevel),
                    member,
                    msg));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Create a unique file name for the diag log.
        /// </summary>
        private static string CreateLogFileName()
        {
            // The name holds the date and the time to the minute, with a semicolon between hours
            // and minutes, plus a random number from 100 to 998, since Next excludes its upper
            // bound.
            return "PrtExt." + DateTime.Now.ToString("yyyy-MM-dd_HH;mm") + "-" + new Random().Next(100, 999) + ".log";
        }
    }
}
