using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Tortadex.Resources.Properties;
using Xunit;

namespace Resources.Tests
{
    public class StringsTests
    {
        // Resources.dll as 001 and 004 read it: through Tortadex.Resources.Properties.Strings.
        [Fact]
        public void StringsComeBackFormattedAsTheirCallersFormatThem()
        {
            // 001 MenuHandlerImpl (About box): GetString("VersionLabel") + ": " + version
            Assert.Equal("Version: 1.0.2", Strings.VersionLabel + ": " + "1.0.2");

            // 001 MessageFormatterExtentions fills PrintHoldPINErrorText with "0" and "9";
            // 004 PrintHoldPINView fills the same two places with the lowest and highest PIN character.
            Assert.Equal("The PIN may contain only the digits 0 to 9.",
                string.Format(Strings.PrintHoldPINErrorText, new List<string> { "0", "9" }.ToArray()));

            // Every key the designer declares resolves to a value.
            var empty = typeof(Strings).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Where(p => p.PropertyType == typeof(string))
                .Where(p => string.IsNullOrEmpty((string)p.GetValue(null)))
                .Select(p => p.Name).ToList();
            Assert.Empty(empty);
        }
    }
}
