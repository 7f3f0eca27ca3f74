namespace ConfigurationUtility.LoggingSystem
{
    /// <summary>
    /// Parameters file IO service.
    /// </summary>
    public class DiagFileIoNull : IDiagFileIo
    {
        /// <summary>
        /// Read the application's parameters from a file.
        /// </summary>
        /// <returns>The XML file of parameters.</returns>
        public string ReadConfig()
        {
            return "";
        }
    }
}
