/*
 * Gathers the localized hotkey strings for the printer extension's settings screens into public
 * static string fields, one per control, grouped by screen or feature. Each field is filled by a
 * ResourceSystem.GetString lookup that the type's static initializer runs in textual order before
 * the first field is read. The class has no other code, so it only caches those lookups. The
 * fields are neither const nor readonly, so any code can overwrite them, and every reader then
 * sees the new value.
 */
using Tortadex.Common.Resources;

namespace Tortadex.PrinterExtension.Hotkeys
{
    /// <summary>
    /// There is no static constructor, so the runtime may run all the initializers below at any
    /// point before the first static field access rather than at a fixed moment. An exception
    /// thrown by any one lookup leaves the whole type unusable, and every later access throws
    /// TypeInitializationException.
    /// </summary>
    public static class HotkeyDefs
    {
        #region Constants

        /// <summary>
        /// Fetched once per application domain, so a resource or culture change made afterwards
        /// does not show here unless the field is assigned again.
        /// </summary>
        public static string AskPrinter = ResourceSystem.GetString("HotKeyAskPrinter");

        #region Toner
        /// <summary>
        /// Looked up under HotKeyTonerMenuString rather than a key built from the field name, as
        /// Presets below also is; go by the field name, not by a guessed key.
        /// </summary>
        public static string Toner = ResourceSystem.GetString("HotKeyTonerMenuString");
        #endregion Toner

        #region Preset Manager

        public static string Presets = ResourceSystem.GetString("HotKeyPresetMenuString");

        #endregion Preset Manager

        #region Watermark
        /// <summary>
        /// WatermarksButton and the Watermark field in the Output group read different keys, so
        /// they can hold different strings even though their names overlap.
        /// </summary>
        public static string WatermarksButton = ResourceSystem.GetString("HotKeyWatermarksButton");
        #endregion Watermark

        #region Layout

        #region Copies

        /// <summary>
        /// These are static fields and not constants, so they cannot appear in attribute arguments
        /// or switch case labels; compare them with ordinary equality at run time instead.
        /// </summary>
        public static string Copies = ResourceSystem.GetString("HotKeyCopies");
        #endregion Copies

        #region Collate

        public static string Collate = ResourceSystem.GetString("HotKeyCollate");
        #endregion Collate

        #region Orientation

        /// <summary>
        /// Orientation, WmkEditorOrientation and WmkPreviewOrientation each have their own key, so
        /// changing one resource leaves the other two untouched.
        /// </summary>
        public static string Orientation = ResourceSystem.GetString("HotKeyOrientation");
        #endregion Orientation

        #region Rotate180

        public static string Rotate180 = ResourceSystem.GetString("HotKeyRotate180");

        #endregion Rotate180

        #region Duplex

        /// <summary>
        /// Nothing in this class ties Duplex to DuplexManualInstructions beyond their place in the
        /// region; each gets whatever its own key returns.
        /// </summary>
        public static string Duplex = ResourceSystem.GetString("HotKeyDuplex");

        public static string DuplexManualInstructions = ResourceSystem.GetString("HotKeyDuplexManualInstructions");

        #endregion Duplex

        #region Nup

        /// <summary>
        /// Regions only group the fields for reading and have no effect on compiled code.
        /// Initialization order follows field order in the file, whatever the nesting of regions.
        /// </summary>
        public static string Nup = ResourceSystem.GetString("HotKeyNup");

        public static string NupBorders = ResourceSystem.GetString("HotKeyNupBorders");

        public static string NupZOrder = ResourceSystem.GetString("HotKeyNupZOrder");

        #endregion Nup

        #region Advanced Layout
        /// <summary>
        /// AdvancedLayout stands alone in its region and is a single lookup, like every other field
        /// here.
        /// </summary>
        public static string AdvancedLayout = ResourceSystem.GetString("HotKeyAdvancedLayout");
        #endregion Advanced Layout

        #region Booklet

        /// <summary>
        /// The Booklet fields run from BookletBindingEdge to BookletMaintain. Adding one means
        /// adding a matching entry under its key in the resources the lookup reads, since nothing
        /// in this class supplies a fallback value.
        /// </summary>
        public static string BookletBindingEdge = ResourceSystem.GetString("HotKeyBookletBindingEdge");

        public static string BookletSheetsPerBundle = ResourceSystem.GetString("HotKeyBookletSheetsPerBundle");

        public static string BookletFoldmark = ResourceSystem.GetString("HotKeyBookletFoldmark");

        public static string BookletCover = ResourceSystem.GetString("HotKeyBookletCover");

        public static string BookletCoverPaperType = ResourceSystem.GetString("HotKeyBookletCoverPaperType");

        public static string BookletCoverPaperSource = ResourceSystem.GetString("HotKeyBookletCoverPaperSource");

        public static string BookletInsideFrontCover = ResourceSystem.GetString("HotKeyBookletInsideFrontCover");

        public static string BookletInsideBackCover = ResourceSystem.GetString("HotKeyBookletInsideBackCover");

        public static string BookletOutsideFrontCover = ResourceSystem.GetString("HotKeyBookletOutsideFrontCover");

        public static string BookletOutsideBackCover = ResourceSystem.GetString("HotKeyBookletOutsideBackCover");

        public static string BookletMaintain = ResourceSystem.GetString("HotKeyBookletMaintain");

        #endregion Booklet

        #region Poster

        /// <summary>
        /// Poster, PosterCropMarks and PosterOverlap use the usual key pattern: the field name with
        /// a HotKey prefix.
        /// </summary>
        public static string Poster = ResourceSystem.GetString("HotKeyPoster");

        public static string PosterCropMarks = ResourceSystem.GetString("HotKeyPosterCropMarks");

        public static string PosterOverlap = ResourceSystem.GetString("HotKeyPosterOverlap");

        #endregion Poster

        #region Document Reading Order

        /// <summary>
        /// DocumentReadingOrder is the last field inside the Layout region; everything from
        /// PaperSize onward sits in Output.
        /// </summary>
        public static string DocumentReadingOrder = ResourceSystem.GetString("HotKeyDocumentReadingOrder");

        #endregion Document Reading Order

        #endregion Layout

        #region Output

        #region Paper

        #region Paper Size

        /// <summary>
        /// The Output region starts just above and nests Paper, Scaling, a second Collate region,
        /// Quality, Watermark, Print and Hold, Job Accounting and Fax.
        /// </summary>
        public static string PaperSize = ResourceSystem.GetString("HotKeyPaperSize");

        #endregion Paper Size

        #region Paper Type

        public static string PaperType = ResourceSystem.GetString("HotKeyPaperType");

        #endregion Paper Type

        #region Paper Source

        public static string PaperSource = ResourceSystem.GetString("HotKeyPaperSource");
        #endregion Paper Source

        #region MIO

        /// <summary>
        /// The two MIOEnable fields come first. After them the MIO fields come in sets of three for
        /// each cover or page: the item itself plus InputBin and MediaType variants, each with its
        /// own key.
        /// </summary>
        public static string MIOEnableFrontAndBackCover = ResourceSystem.GetString("HotKeyMIOEnableFrontAndBackCover");

        public static string MIOEnableFirstAndLastPage = ResourceSystem.GetString("HotKeyMIOEnableFirstAndLastPage");

        public static string MIOFrontCover = ResourceSystem.GetString("HotKeyMIOFrontCover");

        public static string MIOFrontCoverInputBin = ResourceSystem.GetString("HotKeyMIOFrontCoverInputBin");

        public static string MIOFrontCoverMediaType = ResourceSystem.GetString("HotKeyMIOFrontCoverMediaType");

        public static string MIOBackCover = ResourceSystem.GetString("HotKeyMIOBackCover");

        public static string MIOBackCoverInputBin = ResourceSystem.GetString("HotKeyMIOBackCoverInputBin");

        public static string MIOBackCoverMediaType = ResourceSystem.GetString("HotKeyMIOBackCoverMediaType");

        public static string MIOFirstPage = ResourceSystem.GetString("HotKeyMIOFirstPage");

        public static string MIOFirstPageInputBin = ResourceSystem.GetString("HotKeyMIOFirstPageInputBin");

        public static string MIOFirstPageMediaType = ResourceSystem.GetString("HotKeyMIOFirstPageMediaType");

        public static string MIOLastPage = ResourceSystem.GetString("HotKeyMIOLastPage");

        public static string MIOLastPageInputBin = ResourceSystem.GetString("HotKeyMIOLastPageInputBin");

        public static string MIOLastPageMediaType = ResourceSystem.GetString("HotKeyMIOLastPageMediaType");

        #endregion MIO

        #endregion Paper

        #region Scaling

        /// <summary>
        /// Resize, FitToPaperSize, ScalingFactor and Scaling are separate strings, and a screen
        /// showing several of them needs each one read from here.
        /// </summary>
        public static string Resize = ResourceSystem.GetString("HotKeyResize");

        public static string FitToPaperSize = ResourceSystem.GetString("HotKeyFitToPaperSize");

        public static string ScalingFactor = ResourceSystem.GetString("HotKeyScalingFactor");

        public static string Scaling = ResourceSystem.GetString("HotKeyScaling");

        public static string ScalePositionHorizontal = ResourceSystem.GetString("HotKeyScalePositionHorizontal");

        public static string ScalePositionVertical = ResourceSystem.GetString("HotKeyScalePositionVertical");

        /// <summary>
        /// Offset is distinct from WmkEditorOffset in the watermark editor, and each reads its own
        /// key.
        /// </summary>
        public static string Offset = ResourceSystem.GetString("HotKeyOffset");

        #endregion Scaling

        #region Collate

        /// <summary>
        /// This second Collate region holds OutputBin, Staple, HolePunch, HolePunchLayout and Fold,
        /// while the Collate field itself sits in the first Collate region under Layout.
        /// </summary>
        public static string OutputBin = ResourceSystem.GetString("HotKeyOutputBin");

        public static string Staple = ResourceSystem.GetString("HotKeyStaple");

        public static string HolePunch = ResourceSystem.GetString("HotKeyHolePunch");

        public static string HolePunchLayout = ResourceSystem.GetString("HotKeyHolePunchLayout");

        public static string Fold = ResourceSystem.GetString("HotKeyFold");

        #endregion Collate

        #region Quality

        /// <summary>
        /// In the Quality group, ColorBalance is followed by four fields suffixed Cyan, Magenta,
        /// Yellow and Black. RGBCorrection and GrayCorrection follow the same pattern of a parent
        /// name followed by suffixed children.
        /// </summary>
        public static string Quality = ResourceSystem.GetString("HotKeyQuality");

        public static string ColorMode = ResourceSystem.GetString("HotKeyColorMode");

        public static string Resolution = ResourceSystem.GetString("HotKeyResolution");

        public static string EnhanceFineLines = ResourceSystem.GetString("HotKeyEnhanceFineLines");

        public static string PrintTextAsBlack = ResourceSystem.GetString("HotKeyPrintTextAsBlack");

        public static string TonerDarkness = ResourceSystem.GetString("HotKeyTonerDarkness");

        public static string TonerDarknessSlider = ResourceSystem.GetString("HotKeyTonerDarknessSlider");

        public static string ColorCorrection = ResourceSystem.GetString("HotKeyColorCorrection");

        public static string ImagesRgbCorrection = ResourceSystem.GetString("HotKeyImagesRgbCorrection");

        public static string TextRgbCorrection = ResourceSystem.GetString("HotKeyTextRgbCorrection");

        public static string GraphicsRgbCorrection = ResourceSystem.GetString("HotKeyGraphicsRgbCorrection");

        public static string GrayCorrection = ResourceSystem.GetString("HotKeyGrayCorrection");

        public static string GrayCorrectionBrightness = ResourceSystem.GetString("HotKeyGrayCorrectionBrightness");

        public static string GrayCorrectionContrast = ResourceSystem.GetString("HotKeyGrayCorrectionContrast");

        public static string PixelBoost = ResourceSystem.GetString("HotKeyPixelBoost");

        public static string ColorSaver = ResourceSystem.GetString("HotKeyColorSaver");

        public static string ColorBalance = ResourceSystem.GetString("HotKeyColorBalance");

        public static string ColorBalanceCyan = ResourceSystem.GetString("HotKeyColorBalanceCyan");

        public static string ColorBalanceMagenta = ResourceSystem.GetString("HotKeyColorBalanceMagenta");

        public static string ColorBalanceYellow = ResourceSystem.GetString("HotKeyColorBalanceYellow");

        public static string ColorBalanceBlack = ResourceSystem.GetString("HotKeyColorBalanceBlack");

        public static string RGBCorrection = ResourceSystem.GetString("HotKeyRGBCorrection");

        public static string RGBCorrectionBrightness = ResourceSystem.GetString("HotKeyRGBCorrectionBrightness");

        public static string RGBCorrectionContrast = ResourceSystem.GetString("HotKeyRGBCorrectionContrast");

        public static string RGBCorrectionSaturation = ResourceSystem.GetString("HotKeyRGBCorrectionSaturation");

        #endregion Quality

        #region Watermark

        /// <summary>
        /// Watermark and its page-selection variants belong to Output. The watermark manager and
        /// editor strings further down are separate fields with their own keys.
        /// </summary>
        public static string Watermark = ResourceSystem.GetString("HotKeyWatermark");

        public static string WatermarkAllPages = ResourceSystem.GetString("HotKeyWatermarkAllPages");

        public static string WatermarkFirstPage = ResourceSystem.GetString("HotKeyWatermarkFirstPage");

        public static string WatermarkOtherPages = ResourceSystem.GetString("HotKeyWatermarkOtherPages");

        public static string WatermarkOddPages = ResourceSystem.GetString("HotKeyWatermarkOddPages");

        public static string WatermarkEvenPages = ResourceSystem.GetString("HotKeyWatermarkEvenPages");

        #endregion Watermark

        #region Print and Hold

        public static string PrintHold = ResourceSystem.GetString("HotKeyPrintHold");

        /// <summary>
        /// PrintHoldPIN and the other Print and Hold fields hold only the strings read from the
        /// resources, not any value a user enters.
        /// </summary>
        public static string PrintHoldPIN = ResourceSystem.GetString("HotKeyPrintHoldPIN");

        public static string PrintHoldUserName = ResourceSystem.GetString("HotKeyPrintHoldUserName");

        public static string PrintHoldUseLoggedInUserName = ResourceSystem.GetString("HotKeyPrintHoldUseLoggedInUserName");

        public static string PrintHoldKeepDuplicateDocuments = ResourceSystem.GetString("HotKeyPrintHoldKeepDuplicateDocuments");

        #endregion Print and Hold

        #region Job Accounting

        /// <summary>
        /// JobAccounting comes first, followed by three fields suffixed UserId, AcctCodeId and
        /// DeptCodeId, each read from its own key.
        /// </summary>
        public static string JobAccounting = ResourceSystem.GetString("HotKeyJobAccounting");

        public static string JobAccountingUserId = ResourceSystem.GetString("HotKeyJobAccountingUserId");

        public static string JobAccountingAcctCodeId = ResourceSystem.GetString("HotKeyJobAccountingAcctCodeId");

        public static string JobAccountingDeptCodeId = ResourceSystem.GetString("HotKeyJobAccountingDeptCodeId");

        #endregion Job Accounting

        #region Fax

        /// <summary>
        /// The Fax fields are all plain lookups, so a new sender or recipient string needs both a
        /// field here and a resource entry under its key.
        /// </summary>
        public static string EnableDisplayBeforeFax = ResourceSystem.GetString("HotKeyEnableDisplayBeforeFax");

        public static string FaxNumber = ResourceSystem.GetString("HotKeyFaxNumber");

        public static string IncludeCoverPageWithFax = ResourceSystem.GetString("HotKeyIncludeCoverPageWithFax");

        public static string IncludeRecipientsInfo = ResourceSystem.GetString("HotKeyIncludeRecipientsInfo");

        public static string IncludeSendersInfo = ResourceSystem.GetString("HotKeyIncludeSendersInfo");

        public static string FaxNames = ResourceSystem.GetString("HotKeyFaxNames");

        public static string FaxDialingPrefix = ResourceSystem.GetString("HotKeyFaxDialingPrefix");

        public static string FaxComments = ResourceSystem.GetString("HotKeyFaxComments");

        public static string RecipientsName = ResourceSystem.GetString("HotKeyRecipientsName");

        public static string SendersAddress1 = ResourceSystem.GetString("HotKeySendersAddress1");

        public static string SendersAddress2 = ResourceSystem.GetString("HotKeySendersAddress2");

        public static string SendersCompany = ResourceSystem.GetString("HotKeySendersCompany");

        public static string SendersEmail = ResourceSystem.GetString("HotKeySendersEmail");

        public static string SendersFax = ResourceSystem.GetString("HotKeySendersFax");

        public static string SendersImage = ResourceSystem.GetString("HotKeySendersImage");
        
        public static string SendersName = ResourceSystem.GetString("HotKeySendersName");

        public static string SendersVoice = ResourceSystem.GetString("HotKeySendersVoice");

        #endregion Fax

        #endregion Output

        #region Watermark Manager

        /// <summary>
        /// Fields with the Wmk prefix belong to the watermark manager and editor. Their keys keep
        /// the field name's spelling, as with HotKeyWmkMgrdExport for WmkMgrdExport.
        /// </summary>
        public static string WmkMgrList = ResourceSystem.GetString("HotKeyWmkMgrList");

        public static string WmkMgrNew = ResourceSystem.GetString("HotKeyWmkMgrNew");

        public static string WmkMgrCopy = ResourceSystem.GetString("HotKeyWmkMgrCopy");

        public static string WmkMgrEdit = ResourceSystem.GetString("HotKeyWmkMgrEdit");

        public static string WmkMgrRename = ResourceSystem.GetString("HotKeyWmkMgrRename");

        public static string WmkMgrDelete = ResourceSystem.GetString("HotKeyWmkMgrDelete");

        public static string WmkMgrPreview = ResourceSystem.GetString("HotKeyWmkMgrPreview");

        public static string WmkMgrMyWatermarks = ResourceSystem.GetString("HotKeyWmkMgrMyWatermarks");

        public static string WmkMgrImport = ResourceSystem.GetString("HotKeyWmkMgrImport");

        public static string WmkMgrdExport = ResourceSystem.GetString("HotKeyWmkMgrdExport");

        #endregion Watermark Manager

        #region New/Edit Watermark

        #region Edit

        /// <summary>
        /// The editor fields are named WmkEditor plus the control, and the key adds the HotKey
        /// prefix, with WmkEditorUnderline as the exception.
        /// </summary>
        public static string WmkEditorFontName = ResourceSystem.GetString("HotKeyWmkEditorFontName");

        public static string WmkEditorFontSize = ResourceSystem.GetString("HotKeyWmkEditorFontSize");

        public static string WmkEditorBold = ResourceSystem.GetString("HotKeyWmkEditorBold");

        public static string WmkEditorItalic = ResourceSystem.GetString("HotKeyWmkEditorItalic");

        /// <summary>
        /// The resource key here is HotWmkEditorUnderline, not HotKey plus the field name, so the
        /// resource entry must carry that exact name.
        /// </summary>
        public static string WmkEditorUnderline = ResourceSystem.GetString("HotWmkEditorUnderline");

        public static string WmkEditorOutline = ResourceSystem.GetString("HotKeyWmkEditorOutline");

        public static string WmkEditorStrikethrough = ResourceSystem.GetString("HotKeyWmkEditorStrikethrough");

        public static string WmkEditorFontColor = ResourceSystem.GetString("HotKeyWmkEditorFontColor");

        public static string WmkEditorTransparency = ResourceSystem.GetString("HotKeyWmkEditorTransparency");

        public static string WmkEditorLayering = ResourceSystem.GetString("HotKeyWmkEditorLayering");

        public static string WmkEditorDyanmic = ResourceSystem.GetString("HotKeyWmkEditorDyanmic");

        public static string WmkEditorPosition = ResourceSystem.GetString("HotKeyWmkEditorPosition");

        public static string WmkEditorPositionGrid = ResourceSystem.GetString("HotKeyWmkEditorPositionGrid");

        public static string WmkEditorOffset = ResourceSystem.GetString("HotKeyWmkEditorOffset");

        public static string WmkEditorHorizontalOffset = ResourceSystem.GetString("HotKeyWmkEditorHorizontalOffset");

        public static string WmkEditorVerticalOffset = ResourceSystem.GetString("HotKeyWmkEditorVerticalOffset");

        public static string WmkEditorOrientation = ResourceSystem.GetString("HotKeyWmkEditorOrientation");

        public static string WmkEditorText = ResourceSystem.GetString("HotKeyWmkEditorText");

        public static string WmkEditorReset = ResourceSystem.GetString("HotKeyWmkEditorReset");

        #endregion Edit

        #region Preview

        /// <summary>
        /// WmkEditorPreview and the two WmkPreview fields are three separate lookups grouped under
        /// Preview.
        /// </summary>
        public static string WmkEditorPreview = ResourceSystem.GetString("HotKeyWmkEditorPreview");

        public static string WmkPreviewSampleText = ResourceSystem.GetString("HotKeyWmkPreviewSampleText");

        public static string WmkPreviewOrientation = ResourceSystem.GetString("HotKeyWmkPreviewOrientation");

        #endregion Preview

        #region Save

        /// <summary>
        /// WmkEditorSave is the only field in the Save region.
        /// </summary>
        public static string WmkEditorSave = ResourceSystem.GetString("HotKeyWmkEditorSave");

        #endregion Save

        #endregion New/Edit Watermark

        #region Preset Manager

        /// <summary>
        /// The PresetMgr fields are separate from Presets, which reads HotKeyPresetMenuString, so
        /// renaming one resource leaves the other strings unchanged.
        /// </summary>
        public static string PresetMgrList = ResourceSystem.GetString("HotKeyPresetMgrList");

        public static string PresetMgrRename = ResourceSystem.GetString("HotKeyPresetMgrRename");

        public static string PresetMgrDelete = ResourceSystem.GetString("HotKeyPresetMgrDelete");

        public static string PresetMgrImport = ResourceSystem.GetString("HotKeyPresetMgrImport");

        /// <summary>
        /// This is the last initializer in textual order. By the time any field is read, this and
        /// every lookup above have completed.
        /// </summary>
        public static string PresetMgrExport = ResourceSystem.GetString("HotKeyPresetMgrExport");

        #endregion Preset Manager
        #endregion Constants.
    }
}
