namespace ConfigurationUtility.LoggingSystem
{
    /// <summary>
    /// Implementation of diagnostic logging null file service.
    /// </summary>
    public class LoggerFileIoNull : ILoggerFileIo
    {
        /// <summary>
        /// Open a file for write.
        /// </summary>
        /// <param name="fn">The file's name.</param>
        /// <param name="autoFlush">Show each write as it goes.</param>
        /// <returns>Success or failure of the open.</returns>
        public bool Open(string fn, bool autoFlush)
        {
            return false;
        }

        /// <summary>
        /// Write a line to the file.
        /// </summary>
        /// <param name="data">The line to write, a callee must add each line's end of line terminator.</param>
        /// <returns>true or false for success or failure in the Write call.</returns>
        public bool Write(string data)
        {
            return false;
        }

        /// <summary>
        /// Close the file.
        /// </summary>
        public void Close()
        {
        }
    }
}
