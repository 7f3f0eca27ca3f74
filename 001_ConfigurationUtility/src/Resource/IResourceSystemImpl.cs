/*
 * Looks up text resources by key and launches the help file, reporting with a bool whether the
 * launch succeeded.
 */
namespace ConfigurationUtility.Resource
{
    public interface IResourceSystemImpl
    {
        /// <summary>
        /// To Obtain base option items from ini file for each printer model feature.
        /// </summary>
        /// <param name="key">To find the value by the key.</param>
        /// <returns>Returns value of the key.</returns>
        string GetString(string key);

        /// <summary>
        /// To Launch Help file
        /// </summary>
        /// <returns>bool to indicate if the help were launched correctly</returns>
        bool LaunchHelp();
    }
}
