using System;
using Stubs.PrinterExtensionHost;
using Tortadex.Common;
using Tortadex.Common.COMAdapter;
using Tortadex.PrinterExtension;
using Xunit;

namespace PrinterExtension.Tests
{
    /// <summary>
    /// The start's argument check (Startup.Start): the print system passes the driver's id and one
    /// more argument; anything else quits before registering for driver events. The driver's event
    /// becomes the context the program works on; the timer and the window that follow are WPF.
    /// </summary>
    public class StartupTests
    {
        private class RecordingManager : PrinterExtensionManager
        {
            public Guid? EnabledFor;

            public override void EnableEvents(Guid printerDriverId)
            {
                EnabledFor = printerDriverId;
            }

            public void Raise(IPrinterExtensionEventArgs e)
            {
                RaiseDriverEvent(e);
            }
        }

        private class TestStartup : Startup
        {
            public readonly RecordingManager Manager = new RecordingManager();
            public int Quits;

            public override PrinterExtensionManager CreatePrinterExtensionManager()
            {
                return Manager;
            }

            public override void QuitApp()
            {
                Quits++;
            }
        }

        [Fact]
        public void DriverIdAndOneMoreArgumentRegisterForTheDriversEventsWhoseContextTheProgramWorksOn()
        {
            var startup = new TestStartup();
            Guid driverId = Guid.NewGuid();

            startup.Start(new[] { driverId.ToString(), "queue" });
            Assert.Equal(driverId, startup.Manager.EnabledFor);

            var fromHost = new MemoryPrinterExtensionContext("Queue of the event") { ReasonId = PrinterExtensionReason.PrintPreferences };
            startup.Manager.Raise(fromHost);
            Assert.Same(fromHost, AppSpecificFactory.Make<IPrinterExtensionContext>());
        }

        [Fact]
        public void WrongArgumentCountOrANonGuidQuits()
        {
            var noArgs = new TestStartup();
            noArgs.Start(new string[0]);

            var notAGuid = new TestStartup();
            notAGuid.Start(new[] { "not-a-guid", "queue" });

            Assert.Equal(1, noArgs.Quits);
            Assert.Null(noArgs.Manager.EnabledFor);
            Assert.Equal(1, notAGuid.Quits);
            Assert.Null(notAGuid.Manager.EnabledFor);
        }
    }
}
