/*
 * Ask Printer and the toner levels through BidiInterface. The printer is answered by the managed
 * stand-in of the vendor bidi library (stubs/BidiDevice), bound to BidiInterface's export slots the
 * way a successful AskPrinter leaves them (LoadLibrary of the native library is Windows-only).
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Tortadex.Common;
using Tortadex.Common.BidiAdapter;
using Tortadex.Common.COMAdapter;
using Tortadex.Common.Properties;
using Tortadex.PrinterExtension.AskPrinter;
using Stubs.BidiDevice;
using Stubs.PrinterExtensionHost;
using Xunit;

namespace PrinterExtension.Tests
{
    public class BidiInterfaceTests : IDisposable
    {
        private readonly StandInBidiDevice _device = new StandInBidiDevice();
        /// <summary>
        /// An in-memory queue and driver property bag, named like a real queue.
        /// </summary>
        private readonly MemoryPrinterExtensionContext _context = new MemoryPrinterExtensionContext("Office printer");

        public BidiInterfaceTests()
        {
            ((MemoryPrinterQueue)_context.Queue).Handle = new IntPtr(42);
            // Every request for the extension context gets this test's context, so BidiInterface
            // reads this queue's handle and driver properties.
            AppSpecificFactory.SetFactory<IPrinterExtensionContext>(() => _context);
        }

        public void Dispose()
        {
            _device.Dispose();
        }

        [Fact]
        public void AskPrinter_StoresWhatThePrinterReportsInTheQueueBag_AndSeesNothingNewTheSecondTime()
        {
            _device.Model = "X700";
            _device.Color = true;
            _device.Disk = true;
            _device.InputTrays.Add(BidiInterface.PrinterPropertyInputTray.Tray2);
            _device.InputTrays.Add(BidiInterface.PrinterPropertyInputTray.Multipurpose);
            _device.InputTrays.Add(BidiInterface.PrinterPropertyInputTray.Envelope);   // a tray, though no envelope paper type is reported
            _device.OutputBins.Add(BidiInterface.PrinterPropertyOutputBin.OutputExpander_2);
            // The device is bound to whatever handle the queue holds, set in the constructor.
            _device.Connect(_context.Queue.Handle);

            // Each listed tray and bin reads true and the others false. Envelope counts as a tray
            // without any envelope paper type being reported.
            Dictionary<string, bool> properties = BidiInterface.GetPrinterProperties();

            Assert.True(properties["ColorPrinter"]);
            Assert.False(properties["Duplexer"]);
            Assert.True(properties["HardDisk"]);
            Assert.False(properties["Flash"]);
            Assert.True(properties["Tray2"]);
            Assert.False(properties["Tray3"]);
            Assert.True(properties["Multipurpose"]);
            Assert.True(properties["Envelope"]);
            Assert.True(properties["OutputExpander_2"]);
            Assert.False(properties["OutputExpander_1"]);
            // PrintAndHold is expected on here, with no list of excluded models set in the driver
            // properties.
            Assert.True(properties["PrintAndHold"]);
            // As a side effect, the model reported by the device is stored in PropertyBag.
            Assert.Equal("X700", PropertyBag.m_PrinterModel);

            // What AskPrinterButton does with the answer: store it (new), then again (nothing new).
            Assert.True(PropertyBag.SetPrinterProperties(properties));
            Assert.True(PropertyBag.IsColor());
            // The same answer stored a second time reports nothing new.
            Assert.False(PropertyBag.SetPrinterProperties(BidiInterface.GetPrinterProperties()));
        }

        [Fact]
        public void PrintAndHold_IsOffForAModelInTheDriversList()
        {
            ((MemoryPropertyBag)_context.DriverProperties).SetString("NoPrintAndHoldModelList", "X500;X700 MFP");
            _device.Model = "X700";
            _device.Connect(_context.Queue.Handle);

            Dictionary<string, bool> printAndHold = BidiInterface.GetPrintAndHoldOptions();

            Assert.False(printAndHold["PrintAndHold"]);
            Assert.False(BidiInterface.m_bPrinterAndHold);

            // The model is changed without reconnecting, and the next call picks it up. The static
            // m_bPrinterAndHold follows the latest answer.
            _device.Model = "X900";
            Assert.True(BidiInterface.GetPrintAndHoldOptions()["PrintAndHold"]);
            Assert.True(BidiInterface.m_bPrinterAndHold);
        }

        [Fact]
        public void Finishers_AreMatchedByTheirPartsInTheFinisherNames()
        {
            // One combined finisher answers for each of its parts.
            _device.Finishers.Add(BidiInterface.BIDI_FINISHER.BIDI_STAPLE_HOLEPUNCH_FINISHER);
            _device.Connect(_context.Queue.Handle);

            // The single staple and hole-punch finisher makes both parts read true, while fold and
            // offset stay false.
            Dictionary<string, bool> finishers = BidiInterface.GetFinisherInstalled();

            Assert.True(finishers["Staple"]);
            Assert.True(finishers["HolePunch"]);
            Assert.False(finishers["Fold"]);
            Assert.False(finishers["Offset"]);
        }

        [Fact]
        public void OptionBitmasks_SetBitNForTheOptionWithValueN()
        {
            _device.PaperTypesMask = (1 << 0) | (1 << 8) | (1 << 22);   // Plain, Envelope, CustomType6
            _device.ResolutionsMask = (1 << 1) | (1 << 3);               // values 1 and 3
            _device.HolePunchMask = 1 << 1;                              // HolePunch3
            _device.StapleMask = 1;                                      // StapleDual
            _device.Connect(_context.Queue.Handle);

            // Bit n of a mask marks the option whose value is n. For example, 1 << 22 marks
            // CustomType6.
            Dictionary<string, bool> paper = BidiInterface.GetSupportedPaperTypes();
            Dictionary<string, bool> resolutions = BidiInterface.GetSupportedResolutions();
            Dictionary<string, bool> punch = BidiInterface.GetSupportedHolePunchOptions();

            Assert.True(paper["Plain"]);
            Assert.False(paper["Colored"]);
            Assert.True(paper["Envelope"]);
            Assert.True(paper["CustomType6"]);
            // Single lookups read the same bit as the dictionary does.
            Assert.True(BidiInterface.IsPaperTypeSupported(BidiInterface.PrinterPropertyMediaType.Envelope));
            Assert.False(BidiInterface.IsPaperTypeSupported(BidiInterface.PrinterPropertyMediaType.Glossy));
            // Bits 1 and 3 give Resolution600DPI and Resolution1200DPI. The IQ entries stay false.
            Assert.True(resolutions["Resolution600DPI"]);
            Assert.False(resolutions["Resolution1200IQ"]);
            Assert.True(resolutions["Resolution1200DPI"]);
            Assert.False(resolutions["Resolution2400IQ"]);
            Assert.False(punch["HolePunch2"]);
            Assert.True(punch["HolePunch3"]);
            // A mask of 1 is bit 0, which is StapleDual.
            Assert.True(BidiInterface.GetSupportedStapleOptions()["StapleDual"]);
        }

        [Fact]
        public void TonerLevels_ArePercentagesOfTheCapacity_AllFourOnAColourPrinter_AnEmptyCartridgeToo()
        {
            _device.Color = true;
            // Each level is level × 100 / capacity: 0/200 gives 0, 150/300 gives 50, 333/1000
            // (33.3) gives 33, and 1000/1000 gives 100.
            SetToner(cyan: 0, magenta: 150, yellow: 333, black: 1000, capacity: new[] { 200, 300, 1000, 1000 });
            _device.Connect(_context.Queue.Handle);

            Dictionary<TonerType, int> levels = BidiInterface.GetTonerLevelValues();

            // A colour printer reports all four toners, and an empty cyan cartridge still gives an
            // entry with the value 0.
            Assert.Equal(4, levels.Count);
            Assert.Equal(0, levels[TonerType.Cyan]);
            Assert.Equal(50, levels[TonerType.Magenta]);
            Assert.Equal(33, levels[TonerType.Yellow]);
            Assert.Equal(100, levels[TonerType.Black]);
        }

        [Fact]
        public void TonerLevels_OfAMonoPrinter_AreBlackOnly()
        {
            _device.Color = false;
            // The cyan, magenta and yellow values are set but must not be reported. Black is
            // 750/1000, or 75.
            SetToner(cyan: 50, magenta: 50, yellow: 50, black: 750, capacity: new[] { 100, 100, 100, 1000 });
            _device.Connect(_context.Queue.Handle);

            Dictionary<TonerType, int> levels = BidiInterface.GetTonerLevelValues();

            Assert.Single(levels);
            Assert.Equal(75, levels[TonerType.Black]);
        }

        [Fact]
        public void TonerLevels_OfTheWindowsBidiInterface_AreTakenFromTonerEntriesOnly()
        {
            // \Printer.Consumables as GetAll answers it: an imaging unit listed before the black toner
            var values = new Dictionary<string, object>
            {
                { @"\Printer.Consumables.ImagingUnit:Type", "Other" },
                { @"\Printer.Consumables.ImagingUnit:Color", "Black" },
                { @"\Printer.Consumables.ImagingUnit:Level", 90 },
                { @"\Printer.Consumables.BlackToner:Type", "Toner" },
                { @"\Printer.Consumables.BlackToner:Color", "Black" },
                { @"\Printer.Consumables.BlackToner:Level", 20 },
            };
            // A non-public static method of BidiSplAdapter, found in the assembly that holds Bidi.
            MethodInfo toTonerLevels = typeof(Bidi).Assembly.GetType("Tortadex.Common.BidiAdapter.BidiSplAdapter")
                .GetMethod("ToTonerLevels", BindingFlags.NonPublic | BindingFlags.Static);

            var levels = (Dictionary<TonerType, int>)toTonerLevels.Invoke(null, new object[] { values });

            // Only entries whose Type is Toner count. The black imaging unit at 90, listed first,
            // is ignored, so Black is 20.
            Assert.Equal(new Dictionary<TonerType, int> { { TonerType.Black, 20 } }, levels);
        }

        /// <summary>
        /// Indexes 0 to 3 are cyan, magenta, yellow and black. The capacities are copied in the
        /// same order, and exactly four are copied, so the array must hold at least four.
        /// </summary>
        private void SetToner(int cyan, int magenta, int yellow, int black, int[] capacity)
        {
            _device.TonerLevels[0] = cyan;
            _device.TonerLevels[1] = magenta;
            _device.TonerLevels[2] = yellow;
            _device.TonerLevels[3] = black;
            Array.Copy(capacity, _device.TonerCapacities, 4);
        }
    }
}
