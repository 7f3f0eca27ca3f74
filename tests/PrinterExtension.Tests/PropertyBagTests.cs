/*
 * Checks that PropertyBag writes a printer's reported capabilities into the context queue's
 * property bag as "Config:" strings. It also checks that IsColor reads the colour key back,
 * including a value written straight into the bag.
 */
using System.Collections.Generic;
using Stubs.PrinterExtensionHost;
using Tortadex.Common;
using Tortadex.Common.COMAdapter;
using Tortadex.Common.Properties;
using Xunit;

namespace PrinterExtension.Tests
{
    /// <summary>
    /// PropertyBag over the printer extension context's bags (the host stand-in in stubs/PrinterExtensionHost).
    /// </summary>
    public class PropertyBagTests
    {
        [Fact]
        public void AskPrintersAnswersAreStoredAsConfigPropertiesAndReadBackByIsColor()
        {
            var context = new MemoryPrinterExtensionContext("LocalPrinter");
            AppSpecificFactory.SetFactory<IPrinterExtensionContext>(() => context);
            // Cast to the in-memory bag so the raw strings can be read and set directly.
            var bag = (MemoryPropertyBag)context.Queue.GetProperties();

            Assert.Null(PropertyBag.IsColor());   // not reported yet
            // Each true answer is stored as "Installed" and each false as "NotInstalled".
            Assert.True(PropertyBag.SetPrinterProperties(new Dictionary<string, bool> { { "ColorPrinter", true }, { "Duplexer", false } }));
            Assert.Equal("Installed", bag.GetString("Config:ColorPrinter"));
            Assert.Equal("NotInstalled", bag.GetString("Config:Duplexer"));
            Assert.True(PropertyBag.IsColor());

            // as part 001 and the driver set it
            bag.SetString("Config:ColorPrinter", "NotInstalled");
            // IsColor follows the bag's current string rather than a value cached from the earlier
            // call.
            Assert.False(PropertyBag.IsColor());
        }
    }
}
