using System;
using System.Linq;
using System.Reflection;
using Stubs.PrinterExtensionHost;
using Tortadex.Common;
using Tortadex.Common.COMAdapter;
using Tortadex.Common.Features;
using Tortadex.Common.PrintSchema;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension;
using Tortadex.PrinterExtension.Hotkeys;
using Tortadex.PrinterExtension.Resources;
using Xunit;

namespace PrinterExtension.Tests
{
    /// <summary>
    /// The print preferences jobs up to where WPF begins: the driver's event reaching the program,
    /// the count a spin edit view is given, the info entries behind the info constraint icon, the
    /// hotkey letters. The views are FeatureModelTests' plain views with 004's view interfaces.
    /// </summary>
    public class PreferencesJobsTests : IDisposable
    {
        private const string Namespaces =
            "xmlns:psf=\"http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework\" " +
            "xmlns:psk=\"http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords\" " +
            "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" " +
            "xmlns:ns0000=\"http://example.invalid/printer/v1\"";

        private const string Capabilities =
            "<psf:PrintCapabilities " + Namespaces + " version=\"1\">" +
            "<psf:Feature name=\"psk:PageOrientation\">" +
            "<psf:Property name=\"ns0000:InfoHelpId\"><psf:Value xsi:type=\"xsd:integer\">7010</psf:Value></psf:Property>" +
            "<psf:Option name=\"psk:Portrait\" /><psf:Option name=\"psk:Landscape\" /></psf:Feature>" +
            "<psf:ParameterDef name=\"psk:JobCopiesAllDocuments\">" +
            "<psf:Property name=\"psf:DataType\"><psf:Value xsi:type=\"xsd:QName\">xsd:integer</psf:Value></psf:Property>" +
            "<psf:Property name=\"psf:MinValue\"><psf:Value xsi:type=\"xsd:integer\">1</psf:Value></psf:Property>" +
            "<psf:Property name=\"psf:MaxValue\"><psf:Value xsi:type=\"xsd:integer\">999</psf:Value></psf:Property>" +
            "</psf:ParameterDef></psf:PrintCapabilities>";

        private static string Ticket(int copies)
        {
            return "<psf:PrintTicket " + Namespaces + " version=\"1\">" +
                   "<psf:Feature name=\"psk:PageOrientation\"><psf:Option name=\"psk:Portrait\" /></psf:Feature>" +
                   "<psf:ParameterInit name=\"psk:JobCopiesAllDocuments\"><psf:Value xsi:type=\"xsd:integer\">" + copies +
                   "</psf:Value></psf:ParameterInit></psf:PrintTicket>";
        }

        private readonly MemoryPrinterExtensionContext _context = new MemoryPrinterExtensionContext("Printer");

        public PreferencesJobsTests()
        {
            ((MemoryPrintSchemaTicket)_context.Ticket).Xml = Ticket(2);
            ((MemoryPrintSchemaTicket)_context.Ticket).CapabilitiesXml = Capabilities;
            AppSpecificFactory.SetFactory<IPrinterExtensionContext>(() => _context);
            AppSpecificFactory.SetFactory<Assembly>(() => typeof(PreferencesJobsTests).Assembly);
            FeatureStackFactory.Clear();
            PrintSchemaCore.Reset();
        }

        public void Dispose()
        {
            FeatureStackFactory.Clear();
            PrintSchemaCore.Reset();
        }

        private class HostManager : PrinterExtensionManager
        {
            public override void EnableEvents(Guid printerDriverId)
            {
            }

            public override void DisableEvents()
            {
            }

            public void Raise(IPrinterExtensionEventArgs e)
            {
                RaiseDriverEvent(e);
            }
        }

        private class HostedStartup : Startup
        {
            public readonly HostManager Manager = new HostManager();

            public override PrinterExtensionManager CreatePrinterExtensionManager()
            {
                return Manager;
            }

            public override void QuitApp()
            {
            }
        }

        [Fact]
        public void TheDriversEventBecomesTheContextTheProgramWorksOn()
        {
            var startup = new HostedStartup();
            startup.Start(new[] { Guid.NewGuid().ToString(), "queue" });
            var fromHost = new MemoryPrinterExtensionContext("Queue of the event") { ReasonId = PrinterExtensionReason.PrintPreferences };

            startup.Manager.Raise(fromHost);

            Assert.Same(fromHost, AppSpecificFactory.Make<IPrinterExtensionContext>());
        }

        [Fact]
        public void TheTicketsCountAndAPresetsCountReachTheSpinEditView()
        {
            var copies = (CopiesTestView)FeatureStackFactory.Make(FeatureStackId.Copies);
            Assert.Equal(2, copies.Count);

            Assert.True(PrintSchemaCore.SetPrintTicketXml(Ticket(7)));

            Assert.Equal(7, copies.Count);
        }

        [Fact]
        public void AFeaturesInfoHelpIdIsAnInfoEntryOfItsView()
        {
            var orientation = (OrientationTestView)FeatureStackFactory.Make(FeatureStackId.PageOrientation);

            Assert.Equal(new long[] { 7010 }, orientation.HelpIds.GetInfos().Select(h => h.Id));
            Assert.Equal(ConstraintHelpType.Info, orientation.HelpIds.GetInfos().Single().HelpType);
            Assert.Empty(orientation.HelpIds.GetRestricteds());
            Assert.Empty(orientation.HelpIds.GetWarnings());
        }

        [Fact]
        public void EveryHotkeyIsOneLetterFromTheResources()
        {
            AppSpecificFactory.SetFactory<IResourceSystemImpl>(() => new ResourceSystemImplPE());

            string[] letters = typeof(HotkeyDefs).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Select(f => (string)f.GetValue(null)).ToArray();

            Assert.True(letters.Length > 100);
            Assert.All(letters, letter => Assert.Equal(1, letter.Length));
        }
    }
}
