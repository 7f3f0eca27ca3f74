/*
 * Loads a native BIDI library from a folder beside the working directory, binds its exported C
 * functions to managed delegates, and exposes them as static queries about the attached printer's
 * model, options, capabilities and toner. AskPrinter must run first and succeed. It frees any
 * earlier instance and module, loads the first *bj.dll it finds, binds every export through
 * CreateBidiInterface, and stores the instance handle that each query passes back to the library.
 * The delegates, the module and instance handles, the toner dictionary and the print-and-hold flag
 * are process-wide static state shared by all callers, with no locking. Single-value queries
 * return the native answer directly. Helper methods turn one native call per enum member, or one
 * bitmask, into name-keyed dictionaries, and GetPrinterProperties merges all of these into a
 * single map.
 */
using Tortadex.Common;
using System.Collections.Generic;
using System.ComponentModel;
using Tortadex.Common.BidiAdapter;
using Tortadex.Common.COMAdapter;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Properties;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Tortadex.PrinterExtension.AskPrinter
{
    /// <summary>
    /// Every member is static, so the process holds one loaded module and one instance handle. A
    /// second AskPrinter call replaces both rather than adding another.
    /// </summary>
    public static class BidiInterface
    {

        /// <summary>
        /// These are the export names handed to GetProcAddress in CreateBidiInterface.
        /// GetProcAddress matches names exactly, including case, so each string must equal the
        /// library's export name. If any one export cannot be found, the whole binding fails and
        /// AskPrinter reports false.
        /// </summary>
        private const string GET_BIDI_INSTANCE_FUNCT = "GetBidiInstance";
        private const string FREE_BIDI_INSTANCE_FUNCT = "FreeBidiInstance";

        private const string GET_PRINTER_MODEL_FUNCT = "GetPrinterModel";
        private const string GET_PRINTER_SERIES_FUNCT = "GetPrinterSeries";
        private const string IS_COLOR_PRINTER_FUNCT = "IsColorPrinter";
        private const string IS_DUPLEX_PRINTER_FUNCT = "IsDuplexPrinter";
        private const string IS_PRINTER_OFFLINE_FUNCT = "IsPrinterOffline";
        private const string IS_BIDI_AVAILABLE_FUNCT = "IsBidiAvailable";
        private const string IS_INPUT_TRAY_INSTALLED_FUNCT = "IsInputTrayInstalled";
        private const string IS_OUTPUT_BIN_INSTALLED_FUNCT = "IsOutputBinInstalled";
        private const string IS_FINISHER_INSTALLED_FUNCT = "IsFinisherInstalled";
        private const string IS_FLASH_INSTALLED_FUNCT = "IsFlashInstalled";
        private const string IS_DISK_INSTALLED_FUNCT = "IsDiskInstalled";
        private const string IS_A4_WIDE_FUNCT = "IsA4Wide";
        private const string GET_MEDIA_TYPE_NAME_FUNCT = "GetMediaTypeName";
        private const string GET_OUTPUT_BIN_NAME_FUNCT = "GetOutputBinName";
        private const string GET_LOCATION_NAME_FUNCT = "GetLocationName";
        private const string IS_RFID_CAPABLE_FUNCT = "IsRFIDCapable";
        private const string IS_RFID_INSTALLED_FUNCT = "IsRFIDInstalled";
        private const string GET_TPS_EQN_CONSTANTS_FUNCT = "GetTPSEqnConstants";
        private const string GET_IP_ADDRESS_DWORD_FUNCT = "GetIPAddressDWORD";
        private const string GET_PRINTER_SPEED_PPM_FUNCT = "GetPrinterSpeedPPM";
        private const string IS_A3_ENGINE_FUNCT = "IsA3Engine";
        private const string IS_FAX_BIDI_SUPPORTED_FUNCT = "IsFaxBidiSupported";
        private const string IS_EXPRESSMODE_INSTALLED_FUNCT = "IsExpressModeInstalled";
        private const string IS_FAX_INSTALLED_FUNCT = "IsFaxInstalled";
        private const string GET_TONER_TYPE_FUNCT = "GetTonerType";
        private const string GET_SUPPORTED_PAPER_TYPES_FUNCT = "GetSupportedPaperTypes";
        private const string IS_TRIFOLD_SUPPORTED_FUNCT = "IsTrifoldSupported";
        private const string GET_SUPPORTED_HOLE_PUNCH_OPTS_FUNCT = "GetSupportedHolePunchOptions";
        private const string GET_SUPPORTED_STAPLE_OPTS_FUNCT = "GetSupportedStapleOptions";
        private const string GET_SUPPORTED_RESOLUTIONS_FUNCT = "GetSupportedResolutions";
        private const string GET_TONER_LEVELS_FUNCT = "GetTonerLevels";
        private const string GET_TONER_CAPACITIES_FUNCT = "GetTonerCapacities";

        #region Inner Type Definitions

        //! New Custom Media Types for OEM devices
        public enum BIDI_MEDIATYPE_NAME
        {
            /// <summary>
            /// The underlying values 0 to 5 go to the native GetMediaTypeName as plain integers, so
            /// the member order decides which custom type is asked for. GetMediaTypeNames queries
            /// all six and keys its result by these members.
            /// </summary>
            BIDI_CUSTOM_TYPE_1,
            BIDI_CUSTOM_TYPE_2,
            BIDI_CUSTOM_TYPE_3,
            BIDI_CUSTOM_TYPE_4,
            BIDI_CUSTOM_TYPE_5,
            BIDI_CUSTOM_TYPE_6
        }

        //! Output Bin Types Enum
        public enum BIDI_OUTPUT_BIN_NAME
        {
            /// <summary>
            /// There are twenty-one members, numbered 0 for the standard bin up to 20. Each value
            /// is sent unchanged to GetOutputBinName, and GetOutputBinNames makes one native call
            /// per member, so adding a member adds a call.
            /// </summary>
            BIDI_OUTPUT_BIN_STANDARD,
            BIDI_OUTPUT_BIN_1,
            BIDI_OUTPUT_BIN_2,
            BIDI_OUTPUT_BIN_3,
            BIDI_OUTPUT_BIN_4,
            BIDI_OUTPUT_BIN_5,
            BIDI_OUTPUT_BIN_6,
            BIDI_OUTPUT_BIN_7,
            BIDI_OUTPUT_BIN_8,
            BIDI_OUTPUT_BIN_9,
            BIDI_OUTPUT_BIN_10,
            BIDI_OUTPUT_BIN_11,
            BIDI_OUTPUT_BIN_12,
            BIDI_OUTPUT_BIN_13,
            BIDI_OUTPUT_BIN_14,
            BIDI_OUTPUT_BIN_15,
            BIDI_OUTPUT_BIN_16,
            BIDI_OUTPUT_BIN_17,
            BIDI_OUTPUT_BIN_18,
            BIDI_OUTPUT_BIN_19,
            BIDI_OUTPUT_BIN_20,
        }

        //! TPS Resolution settings
        public enum BIDI_TPS_RESOLUTION
        {
            /// <summary>
            /// Only GetTPSEqnConstants uses this enum. It queries BIDI_600_DPI (value 1) first and
            /// then BIDI_1200_DPI (value 0); the library receives the integer, not the name.
            /// </summary>
            BIDI_1200_DPI,
            BIDI_600_DPI
        }

        //! Types of Finishers
        public enum BIDI_FINISHER
        {
            /// <summary>
            /// IsFinisherInstalled matches these names by case-insensitive substring, so the words
            /// inside each name decide which features it counts toward. For example,
            /// BIDI_OFFSET_STAPLE_FOLD_FINISHER counts for Offset, Staple and Fold but not
            /// HolePunch. Each of those four words appears in eight of the fifteen names. The value
            /// sent to the library is the member's position, 0 to 14.
            /// </summary>
            BIDI_OFFSET_FINISHER,
            BIDI_OFFSET_STAPLE_FINISHER,
            BIDI_OFFSET_STAPLE_HOLEPUNCH_FINISHER,
            BIDI_OFFSET_STAPLE_HOLEPUNCH_FOLD_FINISHER,
            BIDI_OFFSET_STAPLE_FOLD_FINISHER,
            BIDI_OFFSET_HOLEPUNCH_FOLD_FINISHER,
            BIDI_OFFSET_HOLEPUNCH_FINISHER,
            BIDI_OFFSET_FOLD_FINISHER,
            BIDI_STAPLE_HOLEPUNCH_FOLD_FINISHER,
            BIDI_STAPLE_HOLEPUNCH_FINISHER,
            BIDI_STAPLE_FOLD_FINISHER,
            BIDI_STAPLE_FINISHER,
            BIDI_HOLEPUNCH_FOLD_FINISHER,
            BIDI_HOLEPUNCH_FINISHER,
            BIDI_FOLD_FINISHER
        }

        /// <summary>
        /// GetPrinterProperties turns these member names into dictionary keys through Enum.GetName,
        /// so renaming a member changes the key callers see. Several of them are inserted with Add,
        /// which throws if another merged enum already supplied the same name.
        /// </summary>
        public enum PrinterProperty
        {
            ColorPrinter,
            Duplexer,
            Flash,
            HardDisk,
            Memory,
            Resolution600DPI,
            Resolution1200DPI,
            Resolution1200IQ,
            Resolution2400IQ,
            Resolution4800CQ,
            A3Printer,
            TriFoldOption,
            PrintAndHold
        }

        /// <summary>
        /// Numbering starts at 1, so GetSupportedResolutions tests bits 1 to 5 of the native mask
        /// and never bit 0. Resolution600DPI tests 1 &lt;&lt; 1 = 2 and Resolution2400IQ tests 1
        /// &lt;&lt; 5 = 32. Reordering or renumbering members changes which bit each name reads.
        /// </summary>
        public enum PrinterPropertyResolution
        {
            Resolution600DPI = 1,
            Resolution1200IQ,
            Resolution1200DPI,
            Resolution4800CQ,
            Resolution2400IQ
        }

        //! Supported Staple Types
        public enum PrinterPropertyStapleOption
        {
            /// <summary>
            /// With value 0 this member is read from bit 0 (mask 1) of the native staple bitmask.
            /// It is the enum's only member, so GetSupportedStapleOptions reads only that bit.
            /// </summary>
            StapleDual // 2 staples using EVEN_AVOID or ODD_AVOID
        }

        /// <summary>
        /// Each name here is lower-cased and searched for inside the BIDI_FINISHER names, so it
        /// must spell a word that appears there. The four Is...Installed wrappers and
        /// GetFinisherInstalled each pass one of these names.
        /// </summary>
        public enum PrinterPropertyFinisher
        {
            Fold,
            Offset,
            HolePunch,
            Staple
        }

        //! Supported punch options
        public enum PrinterPropertyHolePunchOption
        {
            /// <summary>
            /// Member values double as bit positions in the mask from GetSupportedHolePunchOptions:
            /// HolePunch2 reads mask 1, HolePunch3 mask 2 and HolePunch4 mask 4. A mask of 5
            /// therefore reports HolePunch2 and HolePunch4 as supported and HolePunch3 as not.
            /// </summary>
            HolePunch2 = 0,   //! _Punch.Pos2_2 n-Up (Punch Position),
            HolePunch3,   //! _Punch.Pos2_3 n-Up (Punch Position)
            HolePunch4   //! _Punch.Pos2_4 n-Up (Punch Position)
        }

        //! MediaType Printer Properties
        public enum PrinterPropertyMediaType
        {
            /// <summary>
            /// Each member value is the bit position tested in the supported-paper mask, from 0 for
            /// Plain up to 22 for CustomType6, so all 23 shifts fit in a 32-bit int. For example, a
            /// mask of 17 (binary 10001) marks Plain and Labels. Envelope shares its name with an
            /// input tray, and GetPrinterProperties keeps the tray's value for that key.
            /// </summary>
            Plain,
            Colored,
            Transparency,
            Cardstock,
            Labels,
            Letterhead,
            Preprinted,
            Bond,
            Envelope,
            Glossy,
            Vinyl,
            Light,
            Heavy,
            Rough,
            Recycled,
            RoughEnvelope,
            HeavyGlossy,
            CustomType1,
            CustomType2,
            CustomType3,
            CustomType4,
            CustomType5,
            CustomType6
        }

        //! Output Bins
        public enum PrinterPropertyOutputBin
        {
            /// <summary>
            /// Values 0 to 22 are passed to IsOutputBinInstalled as integers. The names become
            /// dictionary keys in GetOutputBinsStatus and GetPrinterProperties.
            /// </summary>
            OutputExpander_1,
            OutputExpander_2,
            OutputExpander_3,
            OutputExpander_4,
            OutputExpander_5,
            OutputExpander_6,
            OutputExpander_7,
            OutputExpander_8,
            OutputExpander_9,
            OutputExpander_10,
            OutputExpander_11,
            OutputExpander_12,
            OutputExpander_13,
            OutputExpander_14,
            OutputExpander_15,
            OutputExpander_16,
            OutputExpander_17,
            OutputExpander_18,
            OutputExpander_19,
            OutputExpander_20,
            BIDI_TOP_BIN,
            BIDI_REAR_BIN,
            BIDI_SIDE_BIN
        };

        //! Input Trays
        public enum PrinterPropertyInputTray
        {
            /// <summary>
            /// IsInputTrayInstalled receives these by value, so Tray6 is 8 and Tray7 is 9 because
            /// they come after Manual. Inserting a member shifts every later value sent to the
            /// library. The names become keys, and Envelope also exists in
            /// PrinterPropertyMediaType.
            /// </summary>
            Tray2,
            Tray3,
            Tray4,
            Tray5,
            Envelope,
            Multipurpose,
            ManualEnv,
            Manual,
            Tray6,
            Tray7,
        }

        #endregion

        /// BOOL BIDI::FreeBidiInstance (HANDLE	hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate void DFreeBidiInstance(IntPtr hBidiInstance);
        /// <summary>
        /// Every delegate field stays null until CreateBidiInterface binds it, and invoking one
        /// earlier throws NullReferenceException. The Cdecl attribute on each delegate type makes
        /// the marshaller use the caller-cleans-stack convention when calling the export.
        /// </summary>
        private static DFreeBidiInstance fnFreeBidiInstance = null;

        /// HANDLE BIDI::GetBidiInstance (HANDLE hPrinter, BSTR pXMLString)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate IntPtr DGetBidiInstance(IntPtr hPrinter, IntPtr pXMLString);
        /// <summary>
        /// AskPrinter passes the queue handle and IntPtr.Zero for the string argument. A zero
        /// return means no instance was created and is reported as failure.
        /// </summary>
        private static DGetBidiInstance fnGetBidiInstance = null;

        /// int BIDI::GetIPAddressDWORD (HANDLE hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate int DGetIPAddressDWORD(IntPtr hBidiInstance);
        private static DGetIPAddressDWORD fnGetIPAddressDWORD = null;

        /// string BIDI::GetLocationName (HANDLE hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate IntPtr DGetLocationName(IntPtr hBidiInstance);
        /// <summary>
        /// The string exports are declared as returning IntPtr, so the marshaller neither copies
        /// nor frees the native buffer. The wrapper methods copy it with PtrToStringUni, which
        /// reads UTF-16 characters up to the first null.
        /// </summary>
        private static DGetLocationName fnGetLocationName = null;

        /// string BIDI::GetMediaTypeName (HANDLE hBidiInstance, BIDI_MEDIATYPE_NAME eMediaType)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate IntPtr DGetMediaTypeName(IntPtr hBidiInstance, BidiInterface.BIDI_MEDIATYPE_NAME eMediaType);
        /// <summary>
        /// The enum argument is marshalled as its underlying int, so the member's numeric value,
        /// not its name, selects the media type.
        /// </summary>
        private static DGetMediaTypeName fnGetMediaTypeName = null;

        /// string BIDI::GetOutputBinName (HANDLE	hBidiInstance, BIDI_OUTPUT_BIN_NAME	eOutputBin)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate IntPtr DGetOutputBinName(IntPtr hBidiInstance, BidiInterface.BIDI_OUTPUT_BIN_NAME eOutputBin);
        private static DGetOutputBinName fnGetOutputBinName = null;

        /// string BIDI::GetPrinterModel (HANDLE hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate IntPtr DGetPrinterModel(IntPtr hBidiInstance);
        private static DGetPrinterModel fnGetPrinterModel = null;

        /// string BIDI::GetPrinterSeries (HANDLE hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate IntPtr DGetPrinterSeries(IntPtr hBidiInstance);
        private static DGetPrinterSeries fnGetPrinterSeries = null;

        /// int BIDI::GetPrinterSpeedPPM (HANDLE	hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate int DGetPrinterSpeedPPM(IntPtr hBidiInstance);
        private static DGetPrinterSpeedPPM fnGetPrinterSpeedPPM = null;

        /// int BIDI::GetSupportedHolePunchOptions (HANDLE	hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate int DGetSupportedHolePunchOptions(IntPtr hBidiInstance);
        /// <summary>
        /// Each of the four GetSupported... exports returns an int bitmask. The matching wrapper
        /// expands it bit by bit, using the member values of its own enum as bit positions.
        /// </summary>
        private static DGetSupportedHolePunchOptions fnGetSupportedHolePunchOptions = null;

        /// int BIDI::GetSupportedPaperTypes (HANDLE hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate int DGetSupportedPaperTypes(IntPtr hBidiInstance);
        private static DGetSupportedPaperTypes fnGetSupportedPaperTypes = null;

        /// int BIDI::GetSupportedResolutions (HANDLE	hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate int DGetSupportedResolutions(IntPtr hBidiInstance);
        private static DGetSupportedResolutions fnGetSupportedResolutions = null;

        /// int BIDI::GetSupportedStapleOptions (HANDLE	hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate int DGetSupportedStapleOptions(IntPtr hBidiInstance);
        private static DGetSupportedStapleOptions fnGetSupportedStapleOptions = null;

        /// BOOL BIDI::GetTPSEqnConstants (HANDLE hBidiInstance, LONG *pOutput, DWORD *pdwCount, BIDI_TPS_RESOLUTION eTPSResolution)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate bool DGetTPSEqnConstants(IntPtr hBidiInstance, IntPtr pOutput, IntPtr pdwCount, BIDI_TPS_RESOLUTION eTPSResolution);
        /// <summary>
        /// pOutput and pdwCount are raw pointers to unmanaged memory that the caller allocates. A
        /// bool return in a delegate signature is marshalled as a 4-byte BOOL by default.
        /// </summary>
        private static DGetTPSEqnConstants fnGetTPSEqnConstants = null;

        /// void BIDI::GetTonerCapacities (HANDLE hBidiInstance, int *pCyanLevelCapacity, int *pMagentaLevelCapacity, int *pYellowLevelCapacity, int *pBlackLevelCapacity)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate void DGetTonerCapacities(IntPtr hBidiInstance, IntPtr pCyanLevelCapacity, IntPtr pMagentaLevelCapacity, IntPtr pYellowLevelCapacity, IntPtr pBlackLevelCapacity);
        /// <summary>
        /// Each IntPtr argument must point to at least four writable bytes. GetTonerLevelValues
        /// supplies separate four-byte blocks for the four capacities and, through the next
        /// delegate, for the four levels.
        /// </summary>
        private static DGetTonerCapacities fnGetTonerCapacities = null;

        /// void BIDI::GetTonerLevels (HANDLE hBidiInstance, int *pCyanLevel, int *pMagentaLevel, int *pYellowLevel, int *pBlackLevel)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate void DGetTonerLevels(IntPtr hBidiInstance, IntPtr pCyanLevel, IntPtr pMagentaLevel, IntPtr pYellowLevel, IntPtr pBlackLevel);
        private static DGetTonerLevels fnGetTonerLevels = null;

        /// int BIDI::GetTonerType (HANDLE hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate int DGetTonerType(IntPtr hBidiInstance);
        private static DGetTonerType fnGetTonerType = null;

        /// BOOL BIDI::IsA3Engine (HANDLE hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate bool DIsA3Engine(IntPtr hBidiInstance);
        private static DIsA3Engine fnIsA3Engine = null;

        /// BOOL BIDI::IsA4Wide (HANDLE hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate bool DIsA4Wide(IntPtr hBidiInstance);
        private static DIsA4Wide fnIsA4Wide = null;

        /// BOOL BIDI::IsBidiAvailable (HANDLE hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate bool DIsBidiAvailable(IntPtr hBidiInstance);
        private static DIsBidiAvailable fnIsBidiAvailable = null;

        /// BOOL BIDI::IsColorPrinter (HANDLE hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate bool DIsColorPrinter(IntPtr hBidiInstance);
        private static DIsColorPrinter fnIsColorPrinter = null;

        /// BOOL BIDI::IsDiskInstalled (HANDLE hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate bool DIsDiskInstalled(IntPtr hBidiInstance);
        private static DIsDiskInstalled fnIsDiskInstalled = null;

        /// BOOL BIDI::IsDuplexPrinter (HANDLE hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate bool DIsDuplexPrinter(IntPtr hBidiInstance);
        private static DIsDuplexPrinter fnIsDuplexPrinter = null;

        /// BOOL BIDI::IsExpressModeInstalled (HANDLE hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate bool DIsExpressModeInstalled(IntPtr hBidiInstance);
        private static DIsExpressModeInstalled fnIsExpressModeInstalled = null;

        /// BOOL BIDI::IsFaxBidiSupported (HANDLE hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate bool DIsFaxBidiSupported(IntPtr hBidiInstance);
        private static DIsFaxBidiSupported fnIsFaxBidiSupported = null;

        /// BOOL BIDI::IsFaxInstalled (HANDLE hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate bool DIsFaxInstalled(IntPtr hBidiInstance);
        private static DIsFaxInstalled fnIsFaxInstalled = null;

        /// BOOL BIDI::IsFinisherInstalled (HANDLE hBidiInstance, BIDI_FINISHER eFinisher)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate bool DIsFinisherInstalled(IntPtr hBidiInstance, BidiInterface.BIDI_FINISHER eFinisher);
        /// <summary>
        /// The finisher argument is a BIDI_FINISHER position from 0 to 14. IsFinisherInstalled is
        /// the only caller and may call it once for each matching name.
        /// </summary>
        private static DIsFinisherInstalled fnIsFinisherInstalled = null;

        /// BOOL BIDI::IsFlashInstalled (HANDLE hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate bool DIsFlashInstalled(IntPtr hBidiInstance);
        private static DIsFlashInstalled fnIsFlashInstalled = null;

        /// BOOL BIDI::IsInputTrayInstalled (HANDLE hBidiInstance, PrinterPropertyInputTray eInputTray)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate bool DIsInputTrayInstalled(IntPtr hBidiInstance, PrinterPropertyInputTray eInputTray);
        private static DIsInputTrayInstalled fnIsInputTrayInstalled = null;

        /// BOOL BIDI::IsOutputBinInstalled (HANDLE	hBidiInstance, PrinterPropertyOutputBin	eOutputBin)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate bool DIsOutputBinInstalled(IntPtr hBidiInstance, PrinterPropertyOutputBin eOutputBin);
        private static DIsOutputBinInstalled fnIsOutputBinInstalled = null;

        /// BOOL BIDI::IsPrinterOffline (HANDLE hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate bool DIsPrinterOffline(IntPtr hBidiInstance);
        private static DIsPrinterOffline fnIsPrinterOffline = null;

        /// BOOL BIDI::IsRFIDCapable (HANDLE hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate bool DIsRFIDCapable(IntPtr hBidiInstance);
        private static DIsRFIDCapable fnIsRFIDCapable = null;

        /// BOOL BIDI::IsRFIDInstalled (HANDLE hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate bool DIsRFIDInstalled(IntPtr hBidiInstance);
        private static DIsRFIDInstalled fnIsRFIDInstalled = null;

        /// BOOL BIDI::IsTrifoldSupported (HANDLE hBidiInstance)
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate bool DIsTrifoldSupported(IntPtr hBidiInstance);
        private static DIsTrifoldSupported fnIsTrifoldSupported = null;

        /// <summary>
        /// This is the shared result buffer for GetTonerLevelValues. It is cleared at the start of
        /// every call and the same instance is returned, so a caller that keeps the reference sees
        /// it refilled by the next call.
        /// </summary>
        private static Dictionary<TonerType, int> m_dicTonerValues = new Dictionary<TonerType, int>();
        /// <summary>
        /// Holds the print-and-hold answer from the last GetPrintAndHoldOptions run. It starts as
        /// true, so until that method runs it reads as supported.
        /// </summary>
        public static bool m_bPrinterAndHold = true;

        #region Interop variable declaration

        /// <summary>
        /// Module handle returned by LoadLibrary. AskPrinter keeps it so it can release the module
        /// with FreeLibrary before loading again; zero means nothing is loaded.
        /// </summary>
        private static IntPtr m_dllModule = IntPtr.Zero;
        /// <summary>
        /// Native instance handle passed as the first argument to every export except
        /// GetBidiInstance. It stays zero until AskPrinter succeeds and is released through
        /// FreeBidiInstance before a reload.
        /// </summary>
        private static IntPtr m_bidiInstance = IntPtr.Zero;

        #endregion

        /// <summary>
        /// Loads the BIDI library and creates the BIDI instance for the printer queue
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">Result is set to true when the BIDI instance was created</param>
        public static void AskPrinter(object sender, DoWorkEventArgs e)
        {
            Log.Enter();

            // The order of tear-down matters. The instance is freed through the library's own
            // FreeBidiInstance before the module is unloaded below, because that function pointer
            // lives inside the module. A non-zero handle only exists after a successful binding,
            // so fnFreeBidiInstance is set here.
            if (m_bidiInstance != IntPtr.Zero)
            {
                // Though, one instance per process is what BIDI requires, ensure it is cleaned up in case previous exit was dirty
                fnFreeBidiInstance(m_bidiInstance);
                m_bidiInstance = IntPtr.Zero;
            }

            // After this unload, delegates left from the previous binding point into a released
            // module until CreateBidiInterface rebinds them. No query may run between here and a
            // successful rebind.
            if (m_dllModule != IntPtr.Zero)
            {
                NativeMethods.FreeLibrary(m_dllModule);
                m_dllModule = IntPtr.Zero;
            }

            // Only Queue.Handle of this context is used, as the printer handle in the
            // GetBidiInstance call below.
            IPrinterExtensionContext printerExtensionContext = AppSpecificFactory.Make<IPrinterExtensionContext>();

            // Workaround to load BIDI dll when running under the host printing process
            string bidiLibDir = string.Empty;
            // The folder depends on the operating system's bitness, not the process's, and is
            // resolved against the current working directory. For example, a working directory of
            // C:\Host\bin gives C:\Host\bin\..\amd64 on a 64-bit system.
            if (Environment.Is64BitOperatingSystem)
            {
                // 64-bit OS
                bidiLibDir = System.IO.Directory.GetCurrentDirectory() + @"\..\amd64";
            }
            else
            {
                // 32-bit OS
                bidiLibDir = System.IO.Directory.GetCurrentDirectory() + @"\..\i386";
            }

            string libPath = string.Empty;

            // Each failure before the instance exists sets e.Result to false and returns early,
            // leaving m_bidiInstance at zero.
            if (System.IO.Directory.Exists(bidiLibDir))
            {
                // Takes the first file whose name ends in bj.dll; when several match, the first
                // one in the array GetFiles returns is used. No match counts as failure.
                var files = System.IO.Directory.GetFiles(bidiLibDir, "*bj.dll");
                if (files.Length > 0)
                {
                    libPath = files[0];
                }
                else
                {
                    e.Result = false;
                    Log.Exit();
                    return;
                }
            }
            else
            {
                e.Result = false;
                Log.Exit();
                return;
            }

            // LoadLibrary returns zero on failure, for example when the DLL's architecture differs
            // from the process's, and that is reported as false.
            m_dllModule = NativeMethods.LoadLibrary(libPath);
            if (m_dllModule == IntPtr.Zero)
            {
                e.Result = false;
                Log.Exit();
                return;
            }

            // If binding fails, the module stays loaded in m_dllModule and is released on the next
            // AskPrinter call.
            bool result = CreateBidiInterface(m_dllModule);
            if (!result)
            {
                e.Result = false;
                Log.Exit();
                return;
            }

            // IntPtr.Zero is passed as the string argument. Only a non-zero handle makes e.Result
            // true. On zero, the module stays loaded and the bound delegates remain set, but every
            // query would pass a zero handle.
            m_bidiInstance = fnGetBidiInstance(printerExtensionContext.Queue.Handle, IntPtr.Zero);
            if (m_bidiInstance == IntPtr.Zero)
            {
                e.Result = false;
            }
            else
            {
                e.Result = true;
            }

            Log.Exit();
        }

        /// <summary>
        /// Calls the bound export with the stored instance and copies the returned UTF-16 string. A
        /// zero pointer from the library gives null rather than an empty string. AskPrinter must
        /// have succeeded first, because the delegate is null before binding.
        /// </summary>
        public static string GetPrinterModel()
        {
            Log.Enter();

            IntPtr pResult = IntPtr.Zero;
            string strResult = string.Empty;

            pResult = fnGetPrinterModel(m_bidiInstance);
            strResult = System.Runtime.InteropServices.Marshal.PtrToStringUni(pResult);
            Log.Exit();

            return strResult;
        }

        /// <summary>
        /// Works the same way as GetPrinterModel: one native call, then the returned UTF-16 string
        /// is copied, with null for a zero pointer.
        /// </summary>
        public static string GetPrinterSeries()
        {
            Log.Enter();

            IntPtr pResult = IntPtr.Zero;
            string strResult = string.Empty;

            pResult = fnGetPrinterSeries(m_bidiInstance);
            strResult = System.Runtime.InteropServices.Marshal.PtrToStringUni(pResult);
            Log.Exit();
            return strResult;
        }

        /// <summary>
        /// The boolean queries below all follow this pattern: one native call with the stored
        /// instance handle, the 4-byte BOOL turned into bool, and no caching, so every call goes to
        /// the library again.
        /// </summary>
        public static bool IsColorPrinter()
        {
            Log.Enter();
            bool bResult = false;

            bResult = fnIsColorPrinter(m_bidiInstance);
            Log.Exit();
            return bResult;
        }

        public static bool IsDuplexPrinter()
        {
            Log.Enter();
            bool bResult = false;

            bResult = fnIsDuplexPrinter(m_bidiInstance);
            Log.Exit();
            return bResult;
        }

        public static bool IsPrinterOffline()
        {
            Log.Enter();
            bool bResult = false;

            bResult = fnIsPrinterOffline(m_bidiInstance);
            Log.Exit();
            return bResult;
        }

        /// <summary>
        /// Like the other queries, this one needs a bound delegate, so it cannot be used to check
        /// whether AskPrinter has run.
        /// </summary>
        public static bool IsBidiAvailable()
        {
            Log.Enter();
            bool bResult = false;

            bResult = fnIsBidiAvailable(m_bidiInstance);
            Log.Exit();
            return bResult;
        }

        /// <summary>
        /// The library receives the tray's integer value, from 0 for Tray2 to 9 for Tray7.
        /// </summary>
        public static bool IsInputTrayInstalled(PrinterPropertyInputTray inputBin)
        {
            Log.Enter();
            bool bResult = false;

            bResult = fnIsInputTrayInstalled(m_bidiInstance, inputBin);
            Log.Exit();
            return bResult;
        }

        /// <summary>
        /// Makes one native call for each of the ten tray members, in the order Enum.GetValues
        /// returns them, which is ascending by value. Names are unique within the enum, so Add
        /// never meets a duplicate key.
        /// </summary>
        public static Dictionary<string, bool> GetInputTraysStatus()
        {
            Log.Enter();
            bool bResult = false;
            string enumName = string.Empty;
            var dicBidiInputTrays = new Dictionary<string, bool>();
            foreach (PrinterPropertyInputTray enumVal in Enum.GetValues(typeof(PrinterPropertyInputTray)))
            {
                bResult = IsInputTrayInstalled(enumVal);
                enumName = Enum.GetName(typeof(PrinterPropertyInputTray), enumVal);
                dicBidiInputTrays.Add(enumName, bResult);
            }
            Log.Exit();

            return dicBidiInputTrays;
        }

        public static bool IsOutputBinInstalled(PrinterPropertyOutputBin outputBin)
        {
            Log.Enter();
            bool bResult = false;

            bResult = fnIsOutputBinInstalled(m_bidiInstance, outputBin);
            Log.Exit();
            return bResult;
        }

        /// <summary>
        /// Makes 23 native calls, one per output-bin member, and keys each answer by the member
        /// name.
        /// </summary>
        public static Dictionary<string, bool> GetOutputBinsStatus()
        {
            Log.Enter();
            bool bResult = false;
            string enumName = string.Empty;
            var dicBidiOutputBin = new Dictionary<string, bool>();
            foreach (PrinterPropertyOutputBin enumVal in Enum.GetValues(typeof(PrinterPropertyOutputBin)))
            {
                bResult = IsOutputBinInstalled(enumVal);
                enumName = Enum.GetName(typeof(PrinterPropertyOutputBin), enumVal);
                dicBidiOutputBin.Add(enumName, bResult);
            }
            Log.Exit();

            return dicBidiOutputBin;
        }

        /// <summary>
        /// Lower-cases both sides and tests each BIDI_FINISHER name for containment. It calls the
        /// library only for names that match and stops at the first finisher reported as installed.
        /// For example, "HolePunch" becomes "holepunch": BIDI_OFFSET_FINISHER does not match and is
        /// skipped, while BIDI_OFFSET_STAPLE_HOLEPUNCH_FINISHER matches and is queried. An empty
        /// string matches every name, so all fifteen are queried; null throws at ToLower.
        /// </summary>
        public static bool IsFinisherInstalled(string propertyName)
        {
            Log.Enter();
            bool bResult = false;
            string enumName = string.Empty;

            foreach (BIDI_FINISHER enumVal in Enum.GetValues(typeof(BIDI_FINISHER)))
            {
                enumName = Enum.GetName(typeof(BIDI_FINISHER), enumVal);
                // Because the match is by substring, any BIDI_FINISHER name added later that
                // contains the word is counted as well.
                if (enumName.ToLower().Contains(propertyName.ToLower()))
                {
                    bResult = fnIsFinisherInstalled(m_bidiInstance, enumVal);
                    if (bResult)
                    {
                        Log.Exit();
                        return true;
                    }
                }
            }

            Log.Exit();
            return false;
        }


        /// <summary>
        /// The Fold, Offset, HolePunch and Staple wrappers each pass their PrinterPropertyFinisher
        /// name. Each reports true when any of the eight finisher variants containing that word is
        /// installed.
        /// </summary>
        public static bool IsFoldInstalled()
        {
            Log.Enter();
            var name = Enum.GetName(typeof(PrinterPropertyFinisher), PrinterPropertyFinisher.Fold);
            var result = IsFinisherInstalled(name);
            Log.Exit();
            return result;
        }

        public static bool IsOffsetInstalled()
        {
            Log.Enter();
            var name = Enum.GetName(typeof(PrinterPropertyFinisher), PrinterPropertyFinisher.Offset);
            var result = IsFinisherInstalled(name);
            Log.Exit();
            return result;
        }

        public static bool IsHolePunchInstalled()
        {
            Log.Enter();
            var name = Enum.GetName(typeof(PrinterPropertyFinisher), PrinterPropertyFinisher.HolePunch);
            var result = IsFinisherInstalled(name);
            Log.Exit();
            return result;
        }

        public static bool IsStapleInstalled()
        {
            Log.Enter();
            var name = Enum.GetName(typeof(PrinterPropertyFinisher), PrinterPropertyFinisher.Staple);
            var result = IsFinisherInstalled(name);
            Log.Exit();
            return result;
        }

        /// <summary>
        /// Runs IsFinisherInstalled for all four features. When nothing is installed this comes to
        /// 32 native calls, eight matching names per feature.
        /// </summary>
        public static Dictionary<string, bool> GetFinisherInstalled()
        {
            Log.Enter();
            var dicFinisher = new Dictionary<string, bool>();
            foreach (PrinterPropertyFinisher enumVal in Enum.GetValues(typeof(PrinterPropertyFinisher)))
            {
                string name = Enum.GetName(typeof(PrinterPropertyFinisher), enumVal);
                bool value = IsFinisherInstalled(name);
                dicFinisher.Add(name, value);
            }
            Log.Exit();

            return dicFinisher;
        }

        public static bool IsFlashInstalled()
        {
            Log.Enter();
            bool bResult = false;

            bResult = fnIsFlashInstalled(m_bidiInstance);
            Log.Exit();
            return bResult;
        }

        public static bool IsDiskInstalled()
        {
            Log.Enter();
            bool bResult = false;

            bResult = fnIsDiskInstalled(m_bidiInstance);
            Log.Exit();
            return bResult;
        }

        public static bool IsA4Wide()
        {
            Log.Enter();
            bool bResult = false;

            bResult = fnIsA4Wide(m_bidiInstance);
            Log.Exit();
            return bResult;
        }

        /// <summary>
        /// The media type's integer value is sent to the library, and a zero return pointer becomes
        /// null.
        /// </summary>
        public static string GetMediaTypeName(BIDI_MEDIATYPE_NAME mediaType)
        {
            Log.Enter();
            string strResult = string.Empty;
            IntPtr pResult = IntPtr.Zero;

            pResult = fnGetMediaTypeName(m_bidiInstance, mediaType);
            strResult = System.Runtime.InteropServices.Marshal.PtrToStringUni(pResult);
            Log.Exit();

            return strResult;
        }

        /// <summary>
        /// Makes six native calls, one per custom type. A value in the dictionary can be null if
        /// the library returns no string.
        /// </summary>
        public static Dictionary<BIDI_MEDIATYPE_NAME, string> GetMediaTypeNames()
        {
            Log.Enter();
            IntPtr pResult = IntPtr.Zero;
            string strResult = string.Empty;
            var dicMediaTypes = new Dictionary<BIDI_MEDIATYPE_NAME, string>();
            foreach (BIDI_MEDIATYPE_NAME enumVal in Enum.GetValues(typeof(BIDI_MEDIATYPE_NAME)))
            {
                strResult = GetMediaTypeName(enumVal);
                dicMediaTypes.Add(enumVal, strResult);
            }
            Log.Exit();

            return dicMediaTypes;
        }

        public static string GetOutputBinName(BIDI_OUTPUT_BIN_NAME outputBin)
        {
            Log.Enter();
            IntPtr pResult = IntPtr.Zero;
            string strResult = string.Empty;

            pResult = fnGetOutputBinName(m_bidiInstance, outputBin);
            strResult = System.Runtime.InteropServices.Marshal.PtrToStringUni(pResult);
            Log.Exit();

            return strResult;
        }

        /// <summary>
        /// Makes twenty-one native calls and keys each answer by its BIDI_OUTPUT_BIN_NAME member.
        /// </summary>
        public static Dictionary<BIDI_OUTPUT_BIN_NAME, string> GetOutputBinNames()
        {
            Log.Enter();
            string strResult = string.Empty;
            var dicMediaTypes = new Dictionary<BIDI_OUTPUT_BIN_NAME, string>();
            foreach (BIDI_OUTPUT_BIN_NAME enumVal in Enum.GetValues(typeof(BIDI_OUTPUT_BIN_NAME)))
            {
                strResult = GetOutputBinName(enumVal);
                dicMediaTypes.Add(enumVal, strResult);
            }
            Log.Exit();

            return dicMediaTypes;
        }

        public static string GetLocationName()
        {
            Log.Enter();
            IntPtr pResult = IntPtr.Zero;
            string strResult = string.Empty;

            pResult = fnGetLocationName(m_bidiInstance);
            strResult = System.Runtime.InteropServices.Marshal.PtrToStringUni(pResult);
            Log.Exit();

            return strResult;
        }

        public static bool IsRFIDCapable()
        {
            Log.Enter();
            var bResult = false;
            var targetEnumVal = string.Empty;
            bResult = fnIsRFIDCapable(m_bidiInstance);

            Log.Exit();
            return bResult;
        }

        public static bool IsRFIDInstalled()
        {
            Log.Enter();
            var bResult = false;
            var targetEnumVal = string.Empty;
            bResult = fnIsRFIDInstalled(m_bidiInstance);

            Log.Exit();
            return bResult;
        }

        /// <summary>
        /// Queries the constants twice, first at 600 DPI and then at 1200 DPI. Each query uses
        /// freshly allocated unmanaged buffers that are released before the method ends; the method
        /// itself returns nothing.
        /// </summary>
        public static void GetTPSEqnConstants()
        {
            Log.Enter();

            var targetEnumVal = string.Empty;

            // A 4-byte cell holds the count that is passed by pointer. It is set to 1000 and read
            // back to size the output block, which is therefore 1000 bytes. The library can
            // overwrite the count through the pointer.
            IntPtr pdwResult = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
            System.Runtime.InteropServices.Marshal.WriteInt32(pdwResult, 1000);
            IntPtr pResult = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.ReadInt32(pdwResult));
            // Both buffers are freed right after the call. The second query below starts again
            // from a count of 1000, not from any value the first call wrote.
            fnGetTPSEqnConstants(m_bidiInstance, pResult, pdwResult, BIDI_TPS_RESOLUTION.BIDI_600_DPI);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pdwResult);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pResult);

            pdwResult = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
            System.Runtime.InteropServices.Marshal.WriteInt32(pdwResult, 1000);
            pResult = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.ReadInt32(pdwResult));
            fnGetTPSEqnConstants(m_bidiInstance, pResult, pdwResult, BIDI_TPS_RESOLUTION.BIDI_1200_DPI);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pdwResult);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pResult);

            Log.Exit();
        }

        /// <summary>
        /// Returns the library's int unchanged. Its byte order is whatever the library uses, and
        /// nothing here turns it into text or an address object.
        /// </summary>
        public static int GetIPAddressDWORD()
        {
            Log.Enter();
            var result = 0;
            result = fnGetIPAddressDWORD(m_bidiInstance);

            Log.Exit();
            return result;
        }

        /// <summary>
        /// This is the only query here that checks the instance handle; with no instance it returns
        /// 0 without calling the library.
        /// </summary>
        public static int GetPrinterSpeedPPM()
        {
            Log.Enter();

            if (m_bidiInstance == IntPtr.Zero)
            {
                return 0;
            }

            var result = 0;

            result = fnGetPrinterSpeedPPM(m_bidiInstance);
            Log.Exit();
            return (result);
        }

        public static bool IsA3Engine()
        {
            Log.Enter();
            bool bResult = false;

            bResult = fnIsA3Engine(m_bidiInstance);
            Log.Exit();
            return bResult;
        }

        public static bool IsFaxBidiSupported()
        {
            Log.Enter();
            bool bResult = false;
            bResult = fnIsFaxBidiSupported(m_bidiInstance);
            Log.Exit();
            return bResult;
        }

        public static bool IsFaxInstalled()
        {
            Log.Enter();
            bool bResult = false;

            bResult = fnIsFaxInstalled(m_bidiInstance);
            Log.Exit();
            return bResult;
        }

        /// <summary>
        /// Returns the int as is; nothing in this class maps it to TonerType.
        /// </summary>
        public static int GetTonerType()
        {
            Log.Enter();
            int result = 0;
            result = fnGetTonerType(m_bidiInstance);
            Log.Exit();
            return result;
        }

        public static bool IsExpressModeInstalled()
        {
            Log.Enter();
            bool bResult = false;
            var targetEnumVal = string.Empty;
            bResult = fnIsExpressModeInstalled(m_bidiInstance);

            Log.Exit();
            return bResult;
        }

        /// <summary>
        /// Fetches the mask again on every call and tests bit (int)index. For example, Labels is 4,
        /// so the test is mask &amp; 16; with a mask of 20 (binary 10100), both Labels and
        /// Transparency (bit 2) report true.
        /// </summary>
        public static bool IsPaperTypeSupported(PrinterPropertyMediaType index)
        {
            Log.Enter();
            bool result = false;
            int mediaTypes = 0;

            mediaTypes = fnGetSupportedPaperTypes(m_bidiInstance);

            result = ((mediaTypes & (1 << (int)index)) == 0) ? false : true;

            Log.Exit();

            return result;
        }

        /// <summary>
        /// Reads the mask once and tests all 23 members against it. That is one native call, where
        /// calling IsPaperTypeSupported for each member would take 23.
        /// </summary>
        public static Dictionary<string, bool> GetSupportedPaperTypes()
        {
            Log.Enter();
            var result = 0;
            var strMediaType = string.Empty;
            var dicSupportedPaperTypes = new Dictionary<string, bool>();

            result = fnGetSupportedPaperTypes(m_bidiInstance);
            foreach (PrinterPropertyMediaType enumVal in Enum.GetValues(typeof(PrinterPropertyMediaType)))
            {
                bool bSupported = ((result & (1 << (int)enumVal)) == 0) ? false : true;
                strMediaType = Enum.GetName(typeof(PrinterPropertyMediaType), enumVal);
                dicSupportedPaperTypes.Add(strMediaType, bSupported);
            }

            Log.Exit();

            return dicSupportedPaperTypes;
        }

        public static bool IsTrifoldSupported()
        {
            Log.Enter();
            bool bResult = false;

            bResult = fnIsTrifoldSupported(m_bidiInstance);
            Log.Exit();
            return bResult;
        }

        /// <summary>
        /// Uses the same single-call bitmask expansion and yields three entries, one per punch
        /// option.
        /// </summary>
        public static Dictionary<string, bool> GetSupportedHolePunchOptions()
        {
            Log.Enter();
            int result = 0;
            var strHolePunchOption = string.Empty;
            var dicSupportedHolePunchOption = new Dictionary<string, bool>();

            result = fnGetSupportedHolePunchOptions(m_bidiInstance);
            foreach (PrinterPropertyHolePunchOption enumVal in Enum.GetValues(typeof(PrinterPropertyHolePunchOption)))
            {
                bool bSupported = ((result & (1 << (int)enumVal)) == 0) ? false : true;
                strHolePunchOption = Enum.GetName(typeof(PrinterPropertyHolePunchOption), enumVal);
                dicSupportedHolePunchOption.Add(strHolePunchOption, bSupported);
            }

            Log.Exit();

            return dicSupportedHolePunchOption;
        }

        public static Dictionary<string, bool> GetSupportedStapleOptions()
        {
            Log.Enter();
            int result = 0;
            var strStapleOption = string.Empty;
            var dicSupportedStapleOption = new Dictionary<string, bool>();

            result = fnGetSupportedStapleOptions(m_bidiInstance);
            foreach (PrinterPropertyStapleOption enumVal in Enum.GetValues(typeof(PrinterPropertyStapleOption)))
            {
                bool bSupported = ((result & (1 << (int)enumVal)) == 0) ? false : true;
                strStapleOption = Enum.GetName(typeof(PrinterPropertyStapleOption), enumVal);
                dicSupportedStapleOption.Add(strStapleOption, bSupported);
            }

            Log.Exit();

            return dicSupportedStapleOption;
        }

        /// <summary>
        /// Resolution bits start at position 1 because the enum does. A mask of 6 (binary 110)
        /// reports Resolution600DPI and Resolution1200IQ as true and the other three as false.
        /// </summary>
        public static Dictionary<string, bool> GetSupportedResolutions()
        {
            Log.Enter();
            var result = 0;
            var strResolution = string.Empty;
            var dicSupportedResolution = new Dictionary<string, bool>();

            result = fnGetSupportedResolutions(m_bidiInstance);
            foreach (PrinterPropertyResolution enumVal in Enum.GetValues(typeof(PrinterPropertyResolution)))
            {
                bool bSupported = ((result & (1 << (int)enumVal)) == 0) ? false : true;
                strResolution = Enum.GetName(typeof(PrinterPropertyResolution), enumVal);
                dicSupportedResolution.Add(strResolution, bSupported);
            }

            Log.Exit();

            return dicSupportedResolution;
        }

        /// <summary>
        /// Computes each toner's remaining percentage as level / capacity * 100, rounded by
        /// Convert.ToInt32, which sends halves to the nearest even number. Level 750 with capacity
        /// 1000 gives 75; level 1 with capacity 8 gives 12.5, which becomes 12. A colour is left
        /// out when its capacity is not positive or its level is negative. Values above 100 are not
        /// clamped.
        /// </summary>
        public static Dictionary<TonerType, int> GetTonerLevelValues()
        {
            Log.Enter();

            #region Pointer allocations and initializations

            var targetEnumVal = string.Empty;
            // The dictionary is cleared before it is refilled, and this shared instance is what
            // the method returns, so earlier references see the new contents.
            m_dicTonerValues.Clear();
            // Allocates eight separate 4-byte blocks, one for each int the two native calls write
            // through their pointer arguments. All eight are released together at the end.
            IntPtr pCyanLevel = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
            IntPtr pMagentaLevel = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
            IntPtr pYellowLevel = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
            IntPtr pBlackLevel = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
            IntPtr pCyanLevelCapacity = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
            IntPtr pMagentaLevelCapacity = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
            IntPtr pYellowLevelCapacity = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
            IntPtr pBlackLevelCapacity = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);

            #endregion

            // The colour answer is fetched before the toner calls and decides which blocks are
            // read. Both native calls fill all four colours either way, but a mono printer only
            // reads black.
            bool bResult = IsColorPrinter();
            fnGetTonerLevels(m_bidiInstance, pCyanLevel, pMagentaLevel, pYellowLevel, pBlackLevel);
            fnGetTonerCapacities(m_bidiInstance, pCyanLevelCapacity, pMagentaLevelCapacity, pYellowLevelCapacity, pBlackLevelCapacity);

            if (bResult)
            {
                // to is the remaining level and tn the capacity, both read as 32-bit ints from the
                // blocks filled above.
                int to = System.Runtime.InteropServices.Marshal.ReadInt32(pCyanLevel);
                int tn = System.Runtime.InteropServices.Marshal.ReadInt32(pCyanLevelCapacity);
                // Guards the division: an entry is added only when the capacity is positive and
                // the level is not negative.
                if (tn > 0 && to >= 0)
                {
                    // The division is done in double because integer division would give 0 for any
                    // level below capacity, for example 750 / 1000.
                    to = Convert.ToInt32((Convert.ToDouble(to) / Convert.ToDouble(tn)) * 100);
                    // Add is safe here because the Clear above guarantees the key is new within
                    // this call.
                    m_dicTonerValues.Add(TonerType.Cyan, to);
                }

                to = System.Runtime.InteropServices.Marshal.ReadInt32(pMagentaLevel);
                tn = System.Runtime.InteropServices.Marshal.ReadInt32(pMagentaLevelCapacity);
                if (tn > 0 && to >= 0)
                {
                    to = Convert.ToInt32((Convert.ToDouble(to) / Convert.ToDouble(tn)) * 100);
                    m_dicTonerValues.Add(TonerType.Magenta, to);
                }

                to = System.Runtime.InteropServices.Marshal.ReadInt32(pYellowLevel);
                tn = System.Runtime.InteropServices.Marshal.ReadInt32(pYellowLevelCapacity);
                if (tn > 0 && to >= 0)
                {
                    to = Convert.ToInt32((Convert.ToDouble(to) / Convert.ToDouble(tn)) * 100);
                    m_dicTonerValues.Add(TonerType.Yellow, to);
                }

                to = System.Runtime.InteropServices.Marshal.ReadInt32(pBlackLevel);
                tn = System.Runtime.InteropServices.Marshal.ReadInt32(pBlackLevelCapacity);
                if (tn > 0 && to >= 0)
                {
                    to = Convert.ToInt32((Convert.ToDouble(to) / Convert.ToDouble(tn)) * 100);
                    m_dicTonerValues.Add(TonerType.Black, to);
                }
            }
            else
            {
                // On the mono path, the cyan, magenta and yellow values the library wrote are
                // ignored, so the dictionary holds Black at most.
                int to = System.Runtime.InteropServices.Marshal.ReadInt32(pBlackLevel);

                int tn = System.Runtime.InteropServices.Marshal.ReadInt32(pBlackLevelCapacity);
                if (tn > 0 && to >= 0)
                {
                    to = Convert.ToInt32((Convert.ToDouble(to) / Convert.ToDouble(tn)) * 100);
                    m_dicTonerValues.Add(TonerType.Black, to);
                }
            }

            #region Free allocated memory

            // The blocks are freed only after every read, because reading a block after
            // FreeHGlobal would touch released memory.
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pCyanLevel);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pMagentaLevel);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pYellowLevel);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pBlackLevel);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pCyanLevelCapacity);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pMagentaLevelCapacity);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pYellowLevelCapacity);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pBlackLevelCapacity);

            #endregion

            Log.Exit();

            return m_dicTonerValues;
        }

        /// <summary>
        /// Builds one name-to-bool map from every query. Single values are inserted with Add, which
        /// throws ArgumentException on a duplicate key, while merged dictionaries use the indexer,
        /// which overwrites. The order therefore decides which value wins for a shared name such as
        /// Envelope.
        /// </summary>
        public static Dictionary<string, bool> GetPrinterProperties()
        {
            Log.Enter();

            var targetEnumVal = string.Empty;
            Dictionary<string, bool> printerProperties = new Dictionary<string, bool>();

            //Color Printing
            targetEnumVal = Enum.GetName(typeof(PrinterProperty), PrinterProperty.ColorPrinter);
            printerProperties.Add(targetEnumVal, IsColorPrinter());

            //Duplexer
            targetEnumVal = Enum.GetName(typeof(PrinterProperty), PrinterProperty.Duplexer);
            printerProperties.Add(targetEnumVal, IsDuplexPrinter());

            //Input trays
            Dictionary<string, bool> inputTrays = GetInputTraysStatus();
            inputTrays.ToList().ForEach(x => printerProperties[x.Key] = x.Value);

            //Output bins
            Dictionary<string, bool> outputbins = GetOutputBinsStatus();
            outputbins.ToList().ForEach(x => printerProperties[x.Key] = x.Value);

            //Finisher
            Dictionary<string, bool> dicFinisher = GetFinisherInstalled();
            // Finisher keys are the four PrinterPropertyFinisher names, and this step alone can
            // cost up to 32 native calls.
            dicFinisher.ToList().ForEach(x => printerProperties[x.Key] = x.Value);

            //Flash
            targetEnumVal = Enum.GetName(typeof(PrinterProperty), PrinterProperty.Flash);
            // Flash, HardDisk, A3Printer and TriFoldOption are inserted with Add; none of the
            // merged enums uses these names, so they do not collide.
            printerProperties.Add(targetEnumVal, IsFlashInstalled());

            //Hard disk
            targetEnumVal = Enum.GetName(typeof(PrinterProperty), PrinterProperty.HardDisk);
            printerProperties.Add(targetEnumVal, IsDiskInstalled());

            //A3Engine
            targetEnumVal = Enum.GetName(typeof(PrinterProperty), PrinterProperty.A3Printer);
            printerProperties.Add(targetEnumVal, IsA3Engine());

            //Media Type
            Dictionary<string, bool> dicSupportedMediaTypes = GetSupportedPaperTypes();
            // This is the only merge that checks ContainsKey. PrinterPropertyMediaType shares the
            // name Envelope with PrinterPropertyInputTray, and the check keeps the tray's value,
            // which was written earlier. Without it, the media-type answer would replace the
            // tray's.
            dicSupportedMediaTypes.ToList().ForEach(x => { if (!printerProperties.ContainsKey(x.Key)) printerProperties[x.Key] = x.Value; });

            //Tri fold
            targetEnumVal = Enum.GetName(typeof(PrinterProperty), PrinterProperty.TriFoldOption);
            printerProperties.Add(targetEnumVal, IsTrifoldSupported());

            //Resolutions
            Dictionary<string, bool> dicSupportedResolutions = GetSupportedResolutions();
            // The resolution, hole-punch and staple keys below are all written with the indexer,
            // so a later step would overwrite an earlier one with the same name.
            dicSupportedResolutions.ToList().ForEach(x => printerProperties[x.Key] = x.Value);

            //Hole Punch
            Dictionary<string, bool> dicHolePunch = GetSupportedHolePunchOptions();
            dicHolePunch.ToList().ForEach(x => printerProperties[x.Key] = x.Value);

            //Staple
            Dictionary<string, bool> dicStaple = GetSupportedStapleOptions();
            dicStaple.ToList().ForEach(x => printerProperties[x.Key] = x.Value);

            // Print And Hold printing
            Dictionary<string, bool> printAndHold = GetPrintAndHoldOptions();
            // This call has side effects: GetPrintAndHoldOptions stores the model in
            // PropertyBag.m_PrinterModel and sets m_bPrinterAndHold.
            printAndHold.ToList().ForEach(x => printerProperties[x.Key] = x.Value);

            Log.Exit();

            return printerProperties;
        }

        /// <summary>
        /// Reads all the function exports from BIDI library and assigns them to delegates
        /// </summary>
        /// <param name="dllModule"></param>
        /// <returns></returns>
        private static bool CreateBidiInterface(IntPtr dllModule)
        {
            Log.Enter();

            // A zero module handle cannot hold exports, so binding is refused at once.
            if (dllModule == IntPtr.Zero)
            {
                return false;
            }

            try
            {
                // Exports are resolved in the order below, and the method returns false at the
                // first one GetProcAddress cannot find. Delegates bound before that point keep
                // their new values and later ones keep what they held before, so after a false
                // return the fields are a mix and must not be called.
                IntPtr pProc = NativeMethods.GetProcAddress(dllModule, GET_BIDI_INSTANCE_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                // GetDelegateForFunctionPointer wraps the raw address in the delegate type, which
                // carries the Cdecl convention and the parameter marshalling. The native signature
                // is not checked at this point; a mismatch only shows when the delegate is called.
                fnGetBidiInstance = (DGetBidiInstance)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DGetBidiInstance));

                pProc = NativeMethods.GetProcAddress(dllModule, FREE_BIDI_INSTANCE_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                // AskPrinter relies on this delegate to release the instance before the next load.
                fnFreeBidiInstance = (DFreeBidiInstance)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DFreeBidiInstance));

                pProc = NativeMethods.GetProcAddress(dllModule, GET_PRINTER_MODEL_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnGetPrinterModel = (DGetPrinterModel)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DGetPrinterModel));

                pProc = NativeMethods.GetProcAddress(dllModule, GET_PRINTER_SERIES_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnGetPrinterSeries = (DGetPrinterSeries)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DGetPrinterSeries));

                pProc = NativeMethods.GetProcAddress(dllModule, IS_COLOR_PRINTER_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnIsColorPrinter = (DIsColorPrinter)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DIsColorPrinter));

                pProc = NativeMethods.GetProcAddress(dllModule, IS_DUPLEX_PRINTER_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnIsDuplexPrinter = (DIsDuplexPrinter)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DIsDuplexPrinter));

                pProc = NativeMethods.GetProcAddress(dllModule, IS_PRINTER_OFFLINE_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnIsPrinterOffline = (DIsPrinterOffline)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DIsPrinterOffline));

                pProc = NativeMethods.GetProcAddress(dllModule, IS_BIDI_AVAILABLE_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnIsBidiAvailable = (DIsBidiAvailable)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DIsBidiAvailable));

                pProc = NativeMethods.GetProcAddress(dllModule, IS_INPUT_TRAY_INSTALLED_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnIsInputTrayInstalled = (DIsInputTrayInstalled)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DIsInputTrayInstalled));

                pProc = NativeMethods.GetProcAddress(dllModule, IS_OUTPUT_BIN_INSTALLED_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnIsOutputBinInstalled = (DIsOutputBinInstalled)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DIsOutputBinInstalled));

                pProc = NativeMethods.GetProcAddress(dllModule, IS_FINISHER_INSTALLED_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnIsFinisherInstalled = (DIsFinisherInstalled)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DIsFinisherInstalled));

                pProc = NativeMethods.GetProcAddress(dllModule, IS_FLASH_INSTALLED_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnIsFlashInstalled = (DIsFlashInstalled)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DIsFlashInstalled));

                pProc = NativeMethods.GetProcAddress(dllModule, IS_DISK_INSTALLED_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnIsDiskInstalled = (DIsDiskInstalled)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DIsDiskInstalled));

                pProc = NativeMethods.GetProcAddress(dllModule, IS_A4_WIDE_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnIsA4Wide = (DIsA4Wide)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DIsA4Wide));

                pProc = NativeMethods.GetProcAddress(dllModule, GET_MEDIA_TYPE_NAME_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnGetMediaTypeName = (DGetMediaTypeName)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DGetMediaTypeName));

                pProc = NativeMethods.GetProcAddress(dllModule, GET_OUTPUT_BIN_NAME_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnGetOutputBinName = (DGetOutputBinName)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DGetOutputBinName));

                pProc = NativeMethods.GetProcAddress(dllModule, GET_LOCATION_NAME_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnGetLocationName = (DGetLocationName)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DGetLocationName));

                pProc = NativeMethods.GetProcAddress(dllModule, IS_RFID_CAPABLE_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnIsRFIDCapable = (DIsRFIDCapable)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DIsRFIDCapable));

                pProc = NativeMethods.GetProcAddress(dllModule, IS_RFID_INSTALLED_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnIsRFIDInstalled = (DIsRFIDInstalled)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DIsRFIDInstalled));

                pProc = NativeMethods.GetProcAddress(dllModule, GET_TPS_EQN_CONSTANTS_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnGetTPSEqnConstants = (DGetTPSEqnConstants)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DGetTPSEqnConstants));

                pProc = NativeMethods.GetProcAddress(dllModule, GET_IP_ADDRESS_DWORD_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnGetIPAddressDWORD = (DGetIPAddressDWORD)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DGetIPAddressDWORD));

                pProc = NativeMethods.GetProcAddress(dllModule, GET_PRINTER_SPEED_PPM_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnGetPrinterSpeedPPM = (DGetPrinterSpeedPPM)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DGetPrinterSpeedPPM));

                pProc = NativeMethods.GetProcAddress(dllModule, IS_A3_ENGINE_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnIsA3Engine = (DIsA3Engine)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DIsA3Engine));

                pProc = NativeMethods.GetProcAddress(dllModule, IS_FAX_BIDI_SUPPORTED_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnIsFaxBidiSupported = (DIsFaxBidiSupported)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DIsFaxBidiSupported));

                pProc = NativeMethods.GetProcAddress(dllModule, IS_FAX_INSTALLED_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnIsFaxInstalled = (DIsFaxInstalled)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DIsFaxInstalled));

                pProc = NativeMethods.GetProcAddress(dllModule, GET_TONER_TYPE_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnGetTonerType = (DGetTonerType)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DGetTonerType));

                pProc = NativeMethods.GetProcAddress(dllModule, IS_EXPRESSMODE_INSTALLED_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnIsExpressModeInstalled = (DIsExpressModeInstalled)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DIsExpressModeInstalled));

                pProc = NativeMethods.GetProcAddress(dllModule, GET_SUPPORTED_PAPER_TYPES_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnGetSupportedPaperTypes = (DGetSupportedPaperTypes)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DGetSupportedPaperTypes));

                pProc = NativeMethods.GetProcAddress(dllModule, IS_TRIFOLD_SUPPORTED_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnIsTrifoldSupported = (DIsTrifoldSupported)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DIsTrifoldSupported));

                pProc = NativeMethods.GetProcAddress(dllModule, GET_SUPPORTED_HOLE_PUNCH_OPTS_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnGetSupportedHolePunchOptions = (DGetSupportedHolePunchOptions)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DGetSupportedHolePunchOptions));

                pProc = NativeMethods.GetProcAddress(dllModule, GET_SUPPORTED_STAPLE_OPTS_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnGetSupportedStapleOptions = (DGetSupportedStapleOptions)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DGetSupportedStapleOptions));

                pProc = NativeMethods.GetProcAddress(dllModule, GET_SUPPORTED_RESOLUTIONS_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnGetSupportedResolutions = (DGetSupportedResolutions)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DGetSupportedResolutions));

                pProc = NativeMethods.GetProcAddress(dllModule, GET_TONER_LEVELS_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnGetTonerLevels = (DGetTonerLevels)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DGetTonerLevels));

                pProc = NativeMethods.GetProcAddress(dllModule, GET_TONER_CAPACITIES_FUNCT);
                if (pProc == IntPtr.Zero)
                {
                    return false;
                }
                fnGetTonerCapacities = (DGetTonerCapacities)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pProc, typeof(DGetTonerCapacities));
            }
            catch (Exception ex)
            {
                // Any exception from a lookup or from delegate creation is passed to Log.Exit with
                // its message and turned into false, so AskPrinter sees the same result as when an
                // export cannot be found.
                Log.Exit(ex.Message);
                return false;
            }

            // Reaching this point means all 34 exports were found and bound.
            Log.Exit();
            return true;
        }

        /// <summary>
        /// Treats print-and-hold as supported unless the current model appears inside an entry of
        /// PropertyBag.NoPrintAndHoldModelList. The test is item.Contains(model), a case-sensitive
        /// substring check on the entry, so model "X100" is matched by an entry "X100 Plus" as well
        /// as by "X100". An empty or null model skips the check and leaves the answer true.
        /// </summary>
        public static Dictionary<string, bool> GetPrintAndHoldOptions()
        {
            Log.Enter();
            var result = true;
            var dicFinisher = new Dictionary<string, bool>();
            var noPrintAndHoldSupportedPrinters = PropertyBag.NoPrintAndHoldModelList;
            // Fetches the model from the library on every call and writes it into shared
            // PropertyBag state as a side effect.
            PropertyBag.m_PrinterModel = GetPrinterModel();
            if (!string.IsNullOrEmpty(PropertyBag.m_PrinterModel))
            {
                foreach (var item in noPrintAndHoldSupportedPrinters)
                {
                    if (item.Contains(PropertyBag.m_PrinterModel))
                    {
                        result = false;
                        break;
                    }
                }
            }
            // The key is the PrintAndHold member name. The same value goes into m_bPrinterAndHold
            // for callers that read the flag instead of the dictionary.
            dicFinisher.Add(Enum.GetName(typeof(PrinterProperty), PrinterProperty.PrintAndHold), result);
            m_bPrinterAndHold = result;

            Log.Exit();
            return dicFinisher;
        }
    }
}
