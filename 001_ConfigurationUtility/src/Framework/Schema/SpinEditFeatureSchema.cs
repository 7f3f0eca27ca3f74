/*
 * Supplies a spin-edit feature schema with localized help texts for its increment and decrement
 * buttons. The constructor only passes the feature data to SelectionFeatureSchema and logs. Each
 * property builds an XPath from the feature id, reads the matching element's inner text from the
 * option XML document, and uses that text as the key for ResourceSystem.GetString.
 */
using ConfigurationUtility.LoggingSystem;
using ConfigurationUtility.Resource;
using ConfigurationUtility.XmlData;

namespace ConfigurationUtility.Framework.Schema
{
    /// <summary>
    /// Schema for FeatureSpinEdit
    /// </summary>
    public class SpinEditFeatureSchema : SelectionFeatureSchema
    {
        #region constructor
        public SpinEditFeatureSchema(BaseData featurename)
            : base(featurename)
        {
            Log.Enter("SpinEditFeatureSchema Ctor, featureName: {0}", new object[] { featurename, this });
            Log.Exit("", new object[] { this });
        }

        #endregion

        #region public methods

        /// <summary>
        /// Get the HelpText of Increment Button
        /// </summary>
        public string IncrementButtonHelpText
        {
            get
            {
                // The path selects the first Feature element whose name attribute equals the id.
                // For example, id "Copies" gives
                // /Collections/Collection/Features/Feature[@name="Copies"]/SpinEditHelpText/IncrementButton.
                var path = string.Format("/Collections/Collection/Features/Feature[@name=\"{0}\"]/SpinEditHelpText/IncrementButton", _featureName.Id);
                // The element must exist, because SelectSingleNode returns null when nothing
                // matches. Its inner text is a resource key, not the help text shown to the user.
                return ResourceSystem.GetString(OptionXMLData.GetXml().SelectSingleNode(path).InnerText);
            }
        }

        /// <summary>
        /// Get the HelpText of Decrement Button
        /// </summary>
        public string DecrementButtonHelpText
        {
            get
            {
                // This is the same lookup as the increment text, but it reads the DecrementButton
                // element of the same feature.
                var path = string.Format("/Collections/Collection/Features/Feature[@name=\"{0}\"]/SpinEditHelpText/DecrementButton", _featureName.Id);
                return ResourceSystem.GetString(OptionXMLData.GetXml().SelectSingleNode(path).InnerText);
            }
        }

        #endregion
    }
}
