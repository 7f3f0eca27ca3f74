using System.Collections.Generic;
using System.Linq;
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
        public void AnUnreportedColourIsUnknownAChangedValueIsStoredAndTheModelListIsSplit()
        {
            var context = new MemoryPrinterExtensionContext("LocalPrinter");
            ((MemoryPropertyBag)context.DriverProperties).SetString("NoPrintAndHoldModelList", "M100; M200;");
            AppSpecificFactory.SetFactory<IPrinterExtensionContext>(() => context);

            Assert.Null(PropertyBag.IsColor());   // not reported yet
            Assert.True(PropertyBag.SetPrinterProperties(new Dictionary<string, bool> { { "ColorPrinter", true }, { "Duplexer", false } }));
            Assert.True(PropertyBag.IsColor());
            Assert.True(PropertyBag.SetPrinterProperties(new Dictionary<string, bool> { { "ColorPrinter", false } }));
            Assert.False(PropertyBag.IsColor());
            Assert.Equal(new[] { "M100", "M200" }, PropertyBag.NoPrintAndHoldModelList.ToArray());
        }
    }
}
