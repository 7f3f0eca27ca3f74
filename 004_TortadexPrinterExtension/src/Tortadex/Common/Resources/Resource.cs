/*
 * Resolves a XAML {res:Resource Key} to its localized text: when the loader calls ProvideValue,
 * Key is passed to ResourceSystem.GetString.
 */
using System;
using System.Windows.Markup;

namespace Tortadex.Common.Resources
{
    /// <summary>
    /// XAML markup extension for a localized string: {res:Resource Key}.
    /// </summary>
    [MarkupExtensionReturnType(typeof(string))]
    public class Resource : MarkupExtension
    {
        public Resource()
        {
        }

        public Resource(string key)
        {
            Key = key;
        }

        /// <summary>
        /// Maps the constructor's key parameter to this property, so XAML can give the key
        /// positionally.
        /// </summary>
        [ConstructorArgument("key")]
        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return ResourceSystem.GetString(Key);
        }
    }
}
