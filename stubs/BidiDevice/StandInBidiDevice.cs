/*
 * Stand-in for the vendor bidi library (*bj.dll) and the printer behind it, for part 004's
 * BidiInterface. The real library is a native DLL that BidiInterface loads with LoadLibrary from
 * "<cwd>\..\amd64" and binds by GetProcAddress, export by export, to its private static fn*
 * delegate fields; neither the DLL nor that Windows path exists here. This stand-in is a managed
 * device: its public fields hold what the printer would report (raw bitmasks, raw toner counts,
 * installed trays, bins and finishers), each export answers from that state, and Connect binds
 * the exports to BidiInterface by their export names the way CreateBidiInterface does, then opens
 * an instance as AskPrinter does after a successful load.
 * Compiled into tests/PrinterExtension.Tests only.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Tortadex.PrinterExtension.AskPrinter;

namespace Stubs.BidiDevice
{
    public sealed class StandInBidiDevice : IDisposable
    {
        // What the printer reports.
        public string Model = string.Empty;
        public string Series = string.Empty;
        public string Location = string.Empty;
        public bool Color;
        public bool Duplex;
        public bool Offline;
        public bool Flash;
        public bool Disk;
        public bool A4Wide;
        public bool A3Engine;
        public bool Trifold;
        public bool RfidCapable;
        public bool RfidInstalled;
        public bool FaxBidi;
        public bool Fax;
        public bool ExpressMode;
        public int IpAddress;
        public int SpeedPpm;
        public int TonerType;
        public int PaperTypesMask;
        public int ResolutionsMask;
        public int HolePunchMask;
        public int StapleMask;
        public readonly HashSet<BidiInterface.PrinterPropertyInputTray> InputTrays = new HashSet<BidiInterface.PrinterPropertyInputTray>();
        public readonly HashSet<BidiInterface.PrinterPropertyOutputBin> OutputBins = new HashSet<BidiInterface.PrinterPropertyOutputBin>();
        public readonly HashSet<BidiInterface.BIDI_FINISHER> Finishers = new HashSet<BidiInterface.BIDI_FINISHER>();
        public readonly Dictionary<BidiInterface.BIDI_MEDIATYPE_NAME, string> MediaTypeNames = new Dictionary<BidiInterface.BIDI_MEDIATYPE_NAME, string>();
        public readonly Dictionary<BidiInterface.BIDI_OUTPUT_BIN_NAME, string> OutputBinNames = new Dictionary<BidiInterface.BIDI_OUTPUT_BIN_NAME, string>();

        /// <summary>Toner units left, in the order cyan, magenta, yellow, black.</summary>
        public readonly int[] TonerLevels = new int[4];

        /// <summary>Toner units of a full cartridge, in the order cyan, magenta, yellow, black.</summary>
        public readonly int[] TonerCapacities = new int[4];

        private readonly List<IntPtr> _strings = new List<IntPtr>();
        private readonly IntPtr _instance = new IntPtr(0x5157);
        private IntPtr _printer = IntPtr.Zero;
        private bool _open;

        /// <summary>
        /// Binds every export that BidiInterface looks up (its *_FUNCT constants) to this device and
        /// opens an instance for the printer handle, as a successful AskPrinter leaves it.
        /// </summary>
        public void Connect(IntPtr printerHandle)
        {
            Type bidi = typeof(BidiInterface);
            foreach (FieldInfo constant in bidi.GetFields(BindingFlags.NonPublic | BindingFlags.Static))
            {
                if (!constant.IsLiteral || !constant.Name.EndsWith("_FUNCT", StringComparison.Ordinal))
                {
                    continue;
                }

                string export = (string)constant.GetRawConstantValue();
                FieldInfo slot = bidi.GetField("fn" + export, BindingFlags.NonPublic | BindingFlags.Static);
                MethodInfo method = typeof(StandInBidiDevice).GetMethod(export, BindingFlags.NonPublic | BindingFlags.Instance);
                if (slot == null || method == null)
                {
                    throw new MissingMethodException("bidi stand-in", export);
                }

                slot.SetValue(null, Delegate.CreateDelegate(slot.FieldType, this, method));
            }

            bidi.GetField("m_bidiInstance", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, GetBidiInstance(printerHandle, IntPtr.Zero));
        }

        public void Dispose()
        {
            foreach (IntPtr s in _strings)
            {
                Marshal.FreeHGlobal(s);
            }

            _strings.Clear();
        }

        private void CheckInstance(IntPtr hBidiInstance)
        {
            if (!_open || hBidiInstance != _instance)
            {
                throw new InvalidOperationException("bidi stand-in: no open instance " + hBidiInstance);
            }
        }

        private IntPtr Text(IntPtr hBidiInstance, string value)
        {
            CheckInstance(hBidiInstance);
            IntPtr s = Marshal.StringToHGlobalUni(value ?? string.Empty);
            _strings.Add(s);
            return s;
        }

        private bool Flag(IntPtr hBidiInstance, bool value)
        {
            CheckInstance(hBidiInstance);
            return value;
        }

        private int Number(IntPtr hBidiInstance, int value)
        {
            CheckInstance(hBidiInstance);
            return value;
        }

        // The exports, by their names in the library.
        private IntPtr GetBidiInstance(IntPtr hPrinter, IntPtr pXMLString)
        {
            _printer = hPrinter;
            _open = true;
            return _instance;
        }

        private void FreeBidiInstance(IntPtr hBidiInstance)
        {
            CheckInstance(hBidiInstance);
            _open = false;
            _printer = IntPtr.Zero;
        }

        private IntPtr GetPrinterModel(IntPtr h) { return Text(h, Model); }
        private IntPtr GetPrinterSeries(IntPtr h) { return Text(h, Series); }
        private IntPtr GetLocationName(IntPtr h) { return Text(h, Location); }

        private IntPtr GetMediaTypeName(IntPtr h, BidiInterface.BIDI_MEDIATYPE_NAME eMediaType)
        {
            string name;
            return Text(h, MediaTypeNames.TryGetValue(eMediaType, out name) ? name : string.Empty);
        }

        private IntPtr GetOutputBinName(IntPtr h, BidiInterface.BIDI_OUTPUT_BIN_NAME eOutputBin)
        {
            string name;
            return Text(h, OutputBinNames.TryGetValue(eOutputBin, out name) ? name : string.Empty);
        }

        private bool IsColorPrinter(IntPtr h) { return Flag(h, Color); }
        private bool IsDuplexPrinter(IntPtr h) { return Flag(h, Duplex); }
        private bool IsPrinterOffline(IntPtr h) { return Flag(h, Offline); }
        private bool IsBidiAvailable(IntPtr h) { return Flag(h, _printer != IntPtr.Zero && !Offline); }
        private bool IsFlashInstalled(IntPtr h) { return Flag(h, Flash); }
        private bool IsDiskInstalled(IntPtr h) { return Flag(h, Disk); }
        private bool IsA4Wide(IntPtr h) { return Flag(h, A4Wide); }
        private bool IsA3Engine(IntPtr h) { return Flag(h, A3Engine); }
        private bool IsTrifoldSupported(IntPtr h) { return Flag(h, Trifold); }
        private bool IsRFIDCapable(IntPtr h) { return Flag(h, RfidCapable); }
        private bool IsRFIDInstalled(IntPtr h) { return Flag(h, RfidInstalled); }
        private bool IsFaxBidiSupported(IntPtr h) { return Flag(h, FaxBidi); }
        private bool IsFaxInstalled(IntPtr h) { return Flag(h, Fax); }
        private bool IsExpressModeInstalled(IntPtr h) { return Flag(h, ExpressMode); }

        private bool IsInputTrayInstalled(IntPtr h, BidiInterface.PrinterPropertyInputTray eInputTray) { return Flag(h, InputTrays.Contains(eInputTray)); }
        private bool IsOutputBinInstalled(IntPtr h, BidiInterface.PrinterPropertyOutputBin eOutputBin) { return Flag(h, OutputBins.Contains(eOutputBin)); }
        private bool IsFinisherInstalled(IntPtr h, BidiInterface.BIDI_FINISHER eFinisher) { return Flag(h, Finishers.Contains(eFinisher)); }

        private int GetIPAddressDWORD(IntPtr h) { return Number(h, IpAddress); }
        private int GetPrinterSpeedPPM(IntPtr h) { return Number(h, SpeedPpm); }
        private int GetTonerType(IntPtr h) { return Number(h, TonerType); }
        private int GetSupportedPaperTypes(IntPtr h) { return Number(h, PaperTypesMask); }
        private int GetSupportedResolutions(IntPtr h) { return Number(h, ResolutionsMask); }
        private int GetSupportedHolePunchOptions(IntPtr h) { return Number(h, HolePunchMask); }
        private int GetSupportedStapleOptions(IntPtr h) { return Number(h, StapleMask); }

        private bool GetTPSEqnConstants(IntPtr h, IntPtr pOutput, IntPtr pdwCount, BidiInterface.BIDI_TPS_RESOLUTION eTPSResolution)
        {
            CheckInstance(h);
            // No timing constants on this device: report an empty table.
            Marshal.WriteInt32(pdwCount, 0);
            return false;
        }

        private void GetTonerLevels(IntPtr h, IntPtr pCyan, IntPtr pMagenta, IntPtr pYellow, IntPtr pBlack)
        {
            CheckInstance(h);
            WriteFour(TonerLevels, pCyan, pMagenta, pYellow, pBlack);
        }

        private void GetTonerCapacities(IntPtr h, IntPtr pCyan, IntPtr pMagenta, IntPtr pYellow, IntPtr pBlack)
        {
            CheckInstance(h);
            WriteFour(TonerCapacities, pCyan, pMagenta, pYellow, pBlack);
        }

        private static void WriteFour(int[] values, IntPtr pCyan, IntPtr pMagenta, IntPtr pYellow, IntPtr pBlack)
        {
            Marshal.WriteInt32(pCyan, values[0]);
            Marshal.WriteInt32(pMagenta, values[1]);
            Marshal.WriteInt32(pYellow, values[2]);
            Marshal.WriteInt32(pBlack, values[3]);
        }
    }
}
