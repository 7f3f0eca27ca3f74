namespace ConfigurationUtility.LoggingSystem
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Implementation of diagnostic logging service.
    /// </summary>
    public sealed class Logger : ILogger
    {
        /// <summary>
        /// Track the level of indentation for a thread.
        /// </summary>
        private sealed class IndentationLevel
        {
            private Dictionary<int, int> _threadIndents = new Dictionary<int, int>();

            private object _lockobj = new object();

            public IndentationLevel()
            {
                IndentPerThread = true;
            }

            /// <summary>
            /// Automatically gets or sets whether this is a per thread tracking (true) or common across threads (false).
            /// </summary>
            public bool IndentPerThread { get; set; }
            
            public void Increment()
            {
                lock (_lockobj)
                {
                    int threadId = CurrThreadId;

                    if (!_threadIndents.ContainsKey(threadId))
                    {
                        _threadIndents.Add(threadId, 0);
                    }

                    _threadIndents[CurrThreadId]++;
                }
            }

            public void Decrement()
            {
                lock (_lockobj)
                {
                    int threadId = CurrThreadId;

                    if (!_threadIndents.ContainsKey(threadId))
                    {
                        return;
                    }

                    if (_threadIndents[threadId] > 0)
                    {
                        _threadIndents[threadId]--;
                    }
                }
            }

            public void Reset()
            {
                lock (_lockobj)
                {
                    int threadId = CurrThreadId;

                    if (!_threadIndents.ContainsKey(threadId))
                    {
                        return;
                    }

                    if (_threadIndents[threadId] > 0)
                    {
                        _threadIndents[threadId] = 0;
                    }
                }
            }

            public int IndentLevel 
            {
                get 
                {
                    lock (_lockobj)
                    {
                        int threadId = CurrThreadId;

                        if (!_threadIndents.ContainsKey(threadId))
                        {
                            return 0;
                        }
                        else
                        {
                            return _threadIndents[threadId];
                        }
                    }
                } 
            }

            private int CurrThreadId 
            {
                get
                {
                    int processThreadId = 1;

                    if (IndentPerThread)
                    {
                        processThreadId = Environment.CurrentManagedThreadId;
                    }

                    return processThreadId;
                }
            }
        }
                
        private ILoggerFileIo _fileIo;      
        private string _logFileName = "";

        private Stopwatch _startTime;

        // Set/Get the indentation level for logging tracing.
        private IndentationLevel _indentLevel = new IndentationLevel();

        private readonly string _enterPrefix = "+ ";
        private readonly string _exitPrefix = "- ";
        private readonly string _formatDefault
            = "{0} {1,12:d} tid={2,-3:d} {3,-30} @{4,-4:d} {5}{6}: {7}\r\n";
        private readonly string _formatHeaderDefault 
            = "{0, -13} {1,-12} {2,-7} {3,-30} {4,-5} {5}\r\n";
        private readonly string _formatWithOutTid
            = "{0} {1,12:d} {3,-30} @{4,-4:d} {5}{6}: {7}\r\n";
        private readonly string _formatHeaderWithOutTid
            = "{0, -13} {1,-12} {3,-30} {4,-5} {5}\r\n";

        /// <summary>
        /// Initializes a new instance of the <see cref="Logger"/> class.
        /// </summary>
        public Logger()
        {
            _fileIo = AppSpecificFactory.Make<ILoggerFileIo>();

            _logFileName = CreateLogFileName();

            if (!DiagSettings.IsIndentPerThreadOn)
            {
                _indentLevel.IndentPerThread = false;
            }

            // If the create of the log file fails then we will flow through to our 
            // Null logger handler the does nothing on all calls to this logging service.
            if (!_fileIo.Open(_logFileName, true))
            {
                _fileIo = new LoggerFileIoNull();
            }

            // Set the start time for displaying elapsed ms in log.
            _startTime = new Stopwatch();
            _startTime.Start();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="Logger"/> class.
        /// </summary>
        ~Logger()
        {
            _fileIo.Close();
        }

        /// <summary>
        /// Write the file header to log.
        /// </summary>
        public void WriteHeader()
        {
            string loggingLevels = "LogLevel: ";

            foreach (LogLevel level in DiagSettings.Levels.Keys)
            {
                if (!DiagSettings.Levels[level])
                {
                    continue;
                }

                switch (level)
                {
                    case LogLevel.Performance:
                        loggingLevels += "Performance, ";
                        break;
                    case LogLevel.Verbose:
                        loggingLevels += "Verbose, ";
                        break;
                    case LogLevel.Error:
                        loggingLevels += "Error, ";
                        break;
                    case LogLevel.EntryExit:
                        loggingLevels += "Entry/Exit, ";
                        break;
                    case LogLevel.Info:
                        loggingLevels += "Info, ";
                        break;
                    case LogLevel.External:
                        loggingLevels += "External, ";
                        break;
                    case LogLevel.Critical:
                        loggingLevels += "Critical, ";
                        break;
                    default:
                        break;
                }
            }

            if (loggingLevels != "LogLevel: ")
            {
                try
                {
                    _fileIo.Write(loggingLevels + "\r\n\r\n");

                    string headerFormat = _formatHeaderDefault;

                    if (!DiagSettings.IsThreadIdOn)
                    {
                        headerFormat = _formatHeaderWithOutTid;
                    }

                    string headerStrings = string.Format(
                        headerFormat,
                        "Time",
                        "Elapsed_Time",
                        "Thread",
                        "File",
                        "Line",
                        "Message");

                    _fileIo.Write(headerStrings);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Log an entry trace.
        /// </summary>        
        /// <param name="msg">The message to log.</param>
        /// <param name="member">Automatically inserts teh caller (method) name.</param>
        /// <param name="fileName">Automatically inserts the caller (file) name.</param>
        /// <param name="lineNum">Automatically inserts the caller (line number) in file.</param>
        public void Enter(string msg = "", [CallerMemberName] string member = "", [CallerFilePath] string fileName = "", [CallerLineNumber] int lineNum = 0)
        {
            if (!IsLoggerOn(LogLevel.EntryExit))
            {
                return;
            }

            Write(msg, _enterPrefix + member, fileName, lineNum);
            _indentLevel.Increment();
        }

        /// <summary>
        /// Log an enter with a message that uses {0}, {1}, etc. where the indicated object
        /// value will be replaced.
        /// </summary>        
        /// <param name="format">The message to log with embedded {0} replacment symbols.</param>
        /// <param name="objs">The collection of objects to use for replacing {0}, {1}, {2}, etc.</param>
        /// <param name="member">Automatically inserts teh caller (method) name.</param>
        /// <param name="fileName">Automatically inserts the caller (file) name.</param>
        /// <param name="lineNum">Automatically inserts the caller (line number) in file.</param>
        public void Enter(string format, object[] objs, [CallerMemberName] string member = "", [CallerFilePath] string fileName = "", [CallerLineNumber] int lineNum = 0)
        {
            if (!IsLoggerOn(LogLevel.EntryExit))
            {
                return;
            }

            string msg = ExpandMsg(format, objs);

            Write(msg, _enterPrefix + member, fileName, lineNum);
            _indentLevel.Increment();
        }

        /// <summary>
        /// Log an exit trace.
        /// </summary>        
        /// <param name="msg">The message to log.</param>
        /// <param name="member">Automatically inserts teh caller (method) name.</param>
        /// <param name="fileName">Automatically inserts the caller (file) name.</param>
        /// <param name="lineNum">Automatically inserts the caller (line number) in file.</param>
        public void Exit(string msg = "", [CallerMemberName] string member = "", [CallerFilePath] string fileName = "", [CallerLineNumber] int lineNum = 0)
        {
            if (!IsLoggerOn(LogLevel.EntryExit))
            {
                return;
            }

            _indentLevel.Decrement();
            Write(msg, _exitPrefix + member, fileName, lineNum);
        }

        /// <summary>
        /// Log an exit with a message that uses {0}, {1}, etc. where the indicated object
        /// value will be replaced.
        /// </summary>        
        /// <param name="format">The message to log with embedded {0} replacment symbols.</param>
        /// <param name="objs">The collection of objects to use for replacing {0}, {1}, {2}, etc.</param>
        /// <param name="member">Automatically inserts teh caller (method) name.</param>
        /// <param name="fileName">Automatically inserts the caller (file) name.</param>
        /// <param name="lineNum">Automatically inserts the caller (line number) in file.</param>
        public void Exit(string format, object[] objs, [CallerMemberName] string member = "", [CallerFilePath] string fileName = "", [CallerLineNumber] int lineNum = 0)
        {
            if (!IsLoggerOn(LogLevel.EntryExit))
            {
                return;
            }

            _indentLevel.Decrement();

            string msg = ExpandMsg(format, objs);

            Write(msg, _exitPrefix + member, fileName, lineNum);
        }

        /// <summary>
        /// Log a simple message.
        /// </summary>
        /// <param name="level">The log level of this message.</param>
        /// <param name="msg">The message to log.</param>
        /// <param name="member">Automatically inserts teh caller (method) name.</param>
        /// <param name="fileName">Automatically inserts the caller (file) name.</param>
        /// <param name="lineNum">Automatically inserts the caller (line number) in file.</param>
        public void Msg(
            LogLevel level, 
            string msg, 
            [CallerMemberName] string member = "", 
            [CallerFilePath] string fileName = "", 
            [CallerLineNumber] int lineNum = 0)
        {
            if (!IsLoggerOn(level))
            {
                return;
            }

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

        /// <summary>
        /// Log a simple parameterized message.  This message uses {0}, {1}, etc. where the indicated
        /// object value will be replaced.
        /// </summary>
        /// <param name="level">The log level of this message.</param>
        /// <param name="format">The message to log with {0} replacement symbols.</param>
        /// <param name="objs">The collection of objects to use when replacing {0}, {1}, {2}, etc.</param>
        /// <param name="member">Automatically inserts teh caller (method) name.</param>
        /// <param name="fileName">Automatically inserts the caller (file) name.</param>
        /// <param name="lineNum">Automatically inserts the caller (line number) in file.</param>
        public void Msg(
            LogLevel level, 
            string format, 
            object[] objs, 
            [CallerMemberName] string member = "", 
            [CallerFilePath] string fileName = "", 
            [CallerLineNumber] int lineNum = 0)
        {
            if (!IsLoggerOn(level))
            {
                return;
            }

            string msg = ExpandMsg(format, objs);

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

        /// <summary>
        /// Log an exception.  
        /// </summary>
        /// <param name="level">The log level of this message.</param>        
        /// <param name="ex">The exception that was thrown.</param>
        /// <param name="msg">A custom message to log with the exception.</param>
        /// <param name="member">Automatically inserts teh caller (method) name.</param>
        /// <param name="fileName">Automatically inserts the caller (file) name.</param>
        /// <param name="lineNum">Automatically inserts the caller (line number) in file.</param>
        public void Exception(
            LogLevel level, 
            Exception ex, 
            string msg = "", 
            [CallerMemberName] string member = "", 
            [CallerFilePath] string fileName = "", 
            [CallerLineNumber] int lineNum = 0)
        {
            if (!IsLoggerOn(level))
            {
                return;
            }

            string exceptionString = string.Empty; 

            if (ex != null)
            {
                if (ex.InnerException != null)
                {
                    exceptionString = ex.InnerException.ToString();
                }
                else
                {
                    exceptionString = ex.ToString();
                }
            }

            if (!string.IsNullOrEmpty(msg))
            {
                exceptionString = string.Format("{0} exception={1}.", msg, exceptionString);
            }

            if (LogLevel.Error == level)
            {
                Write(exceptionString, "ERROR: " + member, fileName, lineNum);
            }
            else
            {
                Write(exceptionString, member, fileName, lineNum);
            }
        }

        /// <summary>
        /// Log an exception.  
        /// </summary>
        /// <param name="level">The log level of this message.</param>        
        /// <param name="ex">The exception that was thrown.</param>
        /// <param name="format">A custom message to log with the exception.</param>
        /// <param name="objs">Replacement objects for {0}, etc. in custom message.</param>
        /// <param name="member">Automatically inserts teh caller (method) name.</param>
        /// <param name="fileName">Automatically inserts the caller (file) name.</param>
        /// <param name="lineNum">Automatically inserts the caller (line number) in file.</param>
        public void Exception(
            LogLevel level, 
            Exception ex, 
            string format,
            object[] objs,
            [CallerMemberName] string member = "",
            [CallerFilePath] string fileName = "",
            [CallerLineNumber] int lineNum = 0)
        {
            if (!IsLoggerOn(level))
            {
                return;
            }

            string exceptionString = string.Empty;

            if (ex != null)
            {
                if (ex.InnerException != null)
                {
                    exceptionString = ex.InnerException.ToString();
                }
                else
                {
                    exceptionString = ex.ToString();
                }
            }

            if (!string.IsNullOrEmpty(format))
            {
                string msg = ((objs != null) && (objs.Length > 0)) ? ExpandMsg(format, objs) : format;

                exceptionString = ExpandMsg("{0} Exception={1}.", msg, exceptionString);
            }

            if (LogLevel.Error == level)
            {
                Write(exceptionString, "ERROR: " + member, fileName, lineNum);
            }
            else
            {
                Write(exceptionString, member, fileName, lineNum);
            }
        }

        /// <summary>
        /// Dump some string content to a new file or at least send it to the log along with its file name where its located.
        /// </summary>
        /// <param name="level">The log level of this message.</param>
        /// <param name="fileTag">An enum of user-defined string descriptions of types of dumps to expect in this file set.</param>
        /// <param name="content">The file's text content to write out.</param>
        /// <param name="extension">The file extension to use for this file.</param>
        /// <param name="member">Automatically inserts teh caller (method) name.</param>
        /// <param name="fileName">Automatically inserts the caller (file) name.</param>
        /// <param name="lineNum">Automatically inserts the caller (line number) in file.</param>
        public void Dump(
            LogLevel level,
            LogDumpFileTag fileTag,
            string content,
            string extension,
            string member,
            string fileName,
            int lineNum)
        {
            if (!IsLoggerOn(level) || !DiagSettings.IsLogDumpFilesOn)
            {
                return;
            }

            ILoggerFileIo dumpFileIo = AppSpecificFactory.Make<ILoggerFileIo>();

            string dumpFileName = string.Format("{0}.{1}.{2}.{3}", _logFileName, fileTag.ToString(), Guid.NewGuid(), extension);

            if (!dumpFileIo.Open(dumpFileName, true))
            {
                return;
            }

            if (!dumpFileIo.Write(content))
            {
                dumpFileIo.Close();
                return;
            }

            dumpFileIo.Close();

            string msg = string.Format("'{0}' dumped to: {1}", fileTag.ToString(), dumpFileName);

            Write(msg, member, fileName, lineNum);
        }

        /// <summary>
        /// Get was logging is on for a given log level?
        /// </summary>
        /// <param name="level">The log level in question.</param>
        /// <returns>A bool value about log level on/off stats.</returns>
        public bool IsLoggerOn(LogLevel level)
        {
            return DiagSettings.Levels[level];
        }
                        
        /// <summary>
        /// Expands a log message to include embedded variables.
        /// </summary>
        /// <param name="format">The message to format.</param>
        /// <param name="objs">The collection of objects to pass to the string.Format call.</param>
        /// <returns>Fully expended message.</returns>
        private string ExpandMsg(string format, params object[] objs)
        {
            string s;

            for (int i = 0; i < objs.Length; i++)
            {
                if (objs[i] == null)
                {
                    objs[i] = "null";
                }
            }

            s = format;

            try
            {
                s = string.Format(format, objs);
            }
            catch (Exception)
            {
            }

            return s;
        }

        /// <summary>
        /// Create the indentation string.
        /// </summary>
        /// <returns>A string with spaces for indentation.</returns>
        private string CreateIndentation()
        {
            return new string(' ', 2 * _indentLevel.IndentLevel);
        }
       
        /// <summary>
        /// Write an entry trace to log.
        /// </summary>
        /// <param name="msg">The message to write to log.</param>
        /// <param name="member">The name of the calling method.</param>
        /// <param name="fileName">The name of the code file for the caller.</param>
        /// <param name="lineNum">The line number of the caller.</param>
        private void Write(string msg, string member, string fileName, int lineNum)
        {
            // All log injections need to exit gracefully because we don't want to create
            // instability or break something because our logging synthesized something
            // unexpected (program making logging calls instead of logging calls causing
            // the program to behave oddly).
            try
            {
                // Get just the file name on its own for display in the log.
                fileName = Path.GetFileNameWithoutExtension(fileName);

                if (fileName.Length > 30)
                {
                    fileName = fileName.Substring(0, 30);
                }

                // Based on setting use the simpler format without the thread ID in the log display.
                string formatString = _formatDefault;

                if (!DiagSettings.IsThreadIdOn)
                {
                    formatString = _formatWithOutTid;
                }

                string msgWithPrefixInfo = string.Format(
                    formatString,
                    DateTime.Now.ToString("HH:mm:ss.ffff"),
                    _startTime.ElapsedMilliseconds,
                    Environment.CurrentManagedThreadId,
                    fileName,
                    lineNum,
                    CreateIndentation(),
                    member,
                    msg);

                _fileIo.Write(msgWithPrefixInfo);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Create a unique file name for the diag log.
        /// </summary>
        /// <returns>A valid file name.</returns>
        private string CreateLogFileName()
        {
            string fileName = "PrtApp.";

            try
            {
                Random randomValueGenerator = new Random();

                int randomNum = randomValueGenerator.Next(100, 999);

                fileName += DateTime.Now.ToString("yyyy-MM-dd_HH;mm") + "-" + randomNum;
            }
            catch (Exception)
            {
            }

            fileName += ".log";

            return fileName;
        }
    }
}
