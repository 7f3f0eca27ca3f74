using System.Windows;

namespace Tortadex.PrinterExtension
{
    /// <summary>
    /// Extends the default checkbox resource dictionary to handle nullable checkbox values
    /// </summary>
    public class NullCheckboxDictionary : ResourceDictionary
    {
        /// <summary>
        /// Initializes a new instance of the NullCheckboxDictionary class
        /// </summary>
        public NullCheckboxDictionary()
        {
        }
    }
}
