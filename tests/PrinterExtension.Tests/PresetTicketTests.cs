/*
 * Runs presets end to end through the program's own preset and resource implementations instead of
 * a test host. XDG_DATA_HOME is pointed at a fresh temporary folder, so the user preset file lands
 * there, and an in-memory printer extension context holds the host's ticket. PrintSchemaCore is
 * reset after the factories are registered and again on Dispose, so it reads this context's ticket
 * and leaves no cached state behind. The one test saves the current ticket, then loads a shipped
 * and a saved preset into the context, checking options and the factory-default flag.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Stubs.PrinterExtensionHost;
using Tortadex.Common;
using Tortadex.Common.COMAdapter;
using Tortadex.Common.Presets;
using Tortadex.Common.PrintSchema;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension;
using Tortadex.PrinterExtension.Resources;
using Xunit;

namespace PrinterExtension.Tests
{
    /// <summary>
    /// Presets as Startup joins them: PresetManagerImplPE keeps the user's presets under the local
    /// application data folder (XDG_DATA_HOME here), reads the shipped Presets/FactoryPresets.preset
    /// beside the program, and reads and writes the host's print ticket through PrintSchemaCore.
    /// </summary>
    public class PresetTicketTests : IDisposable
    {
        private const string Psf = "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework";

        private readonly string _appData = Path.Combine(Path.GetTempPath(), "pe-presets-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Kept so Dispose can restore it, because environment variables are process-wide. It may
        /// be null, and setting null removes the variable.
        /// </summary>
        private readonly string _oldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        private readonly MemoryPrinterExtensionContext _context = new MemoryPrinterExtensionContext("Office printer");

        public PresetTicketTests()
        {
            Directory.CreateDirectory(_appData);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _appData);
            // Besides two keyword features, the ticket holds a feature in its own "urn:vendor"
            // namespace. The factory-default check relies on it to show that features a preset
            // does not name are left alone.
            _context.Ticket.Xml = "<?xml version='1.0' encoding='UTF-8'?>" +
                "<psf:PrintTicket xmlns:psf='" + Psf + "' xmlns:psk='http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords' xmlns:lps='urn:vendor' version='1'>" +
                "<psf:Feature name='psk:JobDuplexAllDocumentsContiguously'><psf:Option name='psk:TwoSidedShortEdge'/></psf:Feature>" +
                "<psf:Feature name='psk:PageOutputQuality'><psf:Option name='psk:High'/></psf:Feature>" +
                "<psf:Feature name='lps:JobTonerDarkness'><psf:Option name='lps:Level3'/></psf:Feature>" +
                "</psf:PrintTicket>";
            AppSpecificFactory.SetFactory<IPrinterExtensionContext>(() => _context);
            AppSpecificFactory.SetFactory<IResourceSystemImpl>(() => new ResourceSystemImplPE());
            AppSpecificFactory.SetFactory<IPresetManager>(() => new PresetManagerImplPE());
            // Reset comes after the factory registrations so PrintSchemaCore rereads this test's
            // context instead of a ticket cached from an earlier test.
            PrintSchemaCore.Reset();
        }

        public void Dispose()
        {
            // Reset before the variable and folder go away, so nothing cached points at them.
            PrintSchemaCore.Reset();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _oldDataHome);
            Directory.Delete(_appData, true);
        }

        [Fact]
        public void ShippedAndSavedPresetsLoadIntoTheHostsTicket()
        {
            Assert.True(PresetManager.SavePreset("Mine"));
            // The user preset file is expected under PrtExtPresets in the data folder set above.
            Assert.True(File.Exists(Path.Combine(_appData, "PrtExtPresets", PresetManager.UserPresetFileName)));

            var presets = PresetManager.GetPresets(true);
            // The filter keeps the factory default and the user preset. "Factory Defaults" is
            // listed before "Mine".
            Assert.Equal(new[] { "Factory Defaults", "Mine" }, presets.Where(p => p.IsFactoryDefault || p.Source == PresetType.PRESET_USER).Select(p => p.Name));
            // Exactly three presets are expected from the shipped file.
            Assert.Equal(3, presets.Count(p => p.Source == PresetType.PRESET_FACTORY));

            // Loading the factory default sets duplex and quality, leaves the vendor toner feature
            // at Level3, and marks the ticket as factory default.
            Assert.True(PresetManager.LoadPreset(presets.Single(p => p.IsFactoryDefault)));
            Assert.Equal("OneSided", Option("JobDuplexAllDocumentsContiguously"));
            Assert.Equal("Normal", Option("PageOutputQuality"));
            Assert.Equal("Level3", Option("JobTonerDarkness"));
            Assert.True(PrintSchemaCore.IsFactDefault);

            // Loading the saved preset restores the ticket's original duplex and quality and
            // clears the factory-default flag.
            Assert.True(PresetManager.LoadPreset(presets.Single(p => p.Name == "Mine")));
            Assert.Equal("TwoSidedShortEdge", Option("JobDuplexAllDocumentsContiguously"));
            Assert.Equal("High", Option("PageOutputQuality"));
            Assert.False(PrintSchemaCore.IsFactDefault);
        }

        /// <summary>
        /// Reparses the context's ticket on every call, so it reflects the latest load. Features
        /// are matched by the name after the colon, and the option's prefix is dropped.
        /// </summary>
        private string Option(string feature)
        {
            XNamespace psf = Psf;
            XElement match = XElement.Parse(_context.Ticket.Xml).Elements(psf + "Feature")
                .Single(f => ((string)f.Attribute("name")).EndsWith(":" + feature));
            string option = (string)match.Element(psf + "Option").Attribute("name");
            return option.Substring(option.IndexOf(':') + 1);
        }
    }
}
