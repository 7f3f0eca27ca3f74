/*
 * Tests how watermark text tokens are expanded for preview and spelled out for reading, and how
 * the offset model turns unit input into microns. Constructing the test sets the static factories
 * for resources, view utilities and a printer context named "Office printer", which the printer
 * token draws on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Stubs.PrinterExtensionHost;
using Tortadex.Common;
using Tortadex.Common.COMAdapter;
using Tortadex.Common.Resources;
using Tortadex.Common.WatermarkManagement;
using Tortadex.PrinterExtension.Resources;
using Tortadex.PrinterExtension.WatermarkManagement;
using Xunit;

namespace PrinterExtension.Tests
{
    /// <summary>
    /// The dynamic text of a watermark (WatermarkTokens, Tokenizer, with the values of
    /// WatermarkViewUtilsImplPE as Startup registers it) and the units of its offsets
    /// (WatermarkOffsetVM over WatermarkViewUtils).
    /// </summary>
    public class WatermarkTextAndOffsetTests
    {
        public WatermarkTextAndOffsetTests()
        {
            AppSpecificFactory.SetFactory<IResourceSystemImpl>(() => new ResourceSystemImplPE());
            AppSpecificFactory.SetFactory<WatermarkViewUtilsImplBase>(() => new WatermarkViewUtilsImplPE());
            // Supplies the printer name that %printer% resolves to.
            AppSpecificFactory.SetFactory<IPrinterExtensionContext>(() => new MemoryPrinterExtensionContext("Office printer"));
        }

        [Fact]
        public void PreviewTextReplacesTokensAndEscapes()
        {
            string preview = WatermarkTokens.GetPreviewText("%username% on %printer%: 100%% %nosuchtoken%");

            // "%%" becomes a single "%", and an unknown token is left as written.
            Assert.Equal(Environment.UserName + " on Office printer: 100% %nosuchtoken%", preview);
            Assert.Equal("no tokens", WatermarkTokens.GetPreviewText("no tokens"));
        }

        [Fact]
        public void TokenizedTextReadsTokensByTheirNames()
        {
            // The tokenizer gets the full token list and the escape token, so it can read "%%" as
            // a literal percent sign.
            Tokenizer tokenizer = new Tokenizer(WatermarkTokens.AllTokens, WatermarkTokens.EscapeToken);

            // Tokens with instructive text are read by it, the others by their label.
            Assert.Equal("Time in 24-hour format, User name 50%", tokenizer.GetTokenizedText("%timemil%, %username% 50%%"));
        }

        [Fact]
        public void OffsetsAreKeptInMicronsAndShownInTheChosenUnit()
        {
            WatermarkOffsetVM vm = new WatermarkOffsetVM();
            List<string> changed = new List<string>();
            vm.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            vm.FormattedHorizontalOffset = 1.5;
            // 1.5 inches times 25400 microns per inch gives 38100.
            Assert.Equal(38100, vm.HorizontalOffset);
            Assert.Equal(9.0, vm.HorizontalOffsetMax);

            // Switching to millimetres changes only the display: 38100 microns show as 38.1, and
            // the 9-inch limit shows as 228.6.
            vm.IsInches = false;
            Assert.Equal(38.1, vm.FormattedHorizontalOffset, 6);
            Assert.Equal(-228.6, vm.VerticalOffsetMin, 6);
            vm.FormattedVerticalOffset = -12.3456;
            // -12.3456 mm is -12345.6 microns, rounded to -12346.
            Assert.Equal(-12346, vm.VerticalOffset);
            Assert.Contains("FormattedHorizontalOffset", changed);

            // 25400 microns make one inch, which converts to 96 pixels.
            Assert.Equal(96.0, WatermarkViewUtils.ConvertMicronsToPixels(25400), 6);
        }
    }
}
