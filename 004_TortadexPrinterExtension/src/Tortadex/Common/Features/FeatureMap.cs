/*
 * Which print ticket setting each FeatureStackId edits: a feature (its options are the choices;
 * nested features are written "parent/child") or a parameter (a number or a text), by token name.
 * Standard settings use the Print Schema keywords (%psk%); the driver's own settings use its
 * namespace (%lps%) with the names its print capabilities give them. Several ids may name one
 * setting (the reading order is asked for under three ids); they share one model.
 * Ids that are only layout (AdvancedLayout) have no setting: their view holds other features.
 */
namespace Tortadex.Common.Features
{
    using System.Collections.Generic;

    /// <summary>
    /// Static lookup from FeatureStackId to the token name of the setting that id edits. The table
    /// is filled once, when the type is first used, and nothing in the class writes to it
    /// afterwards. Everything goes through GetSchemaName, which has three kinds of result: a token
    /// name, Container, or null. The table does not say whether a name is a feature or a parameter.
    /// FeatureModel.IsParameter asks PrintSchemaCore.HasParameter for each name at run time, so the
    /// printer's capabilities decide that.
    /// </summary>
    internal static class FeatureMap
    {
        /// <summary>Marks an id whose view only groups other features.</summary>
        public const string Container = "";

        /// <summary>
        /// The collection initializer calls Add for each entry, so each FeatureStackId may appear
        /// only once. A repeated key throws while the type initializes, and from then on every use
        /// of FeatureMap fails. Values may repeat: DocumentReadingOrderView, DocReadingOrder and
        /// Languages_TextDirection all give "%lps%JobDocumentReadingOrder". A nested feature is
        /// written as the parent path, a '/', then the child, as NupOrder shows. When the
        /// capabilities give no display name, FeatureModel.DisplayName uses the text after the last
        /// '/' and then after the last '%', which for NupOrder is "PresentationDirection".
        /// </summary>
        private static readonly Dictionary<FeatureStackId, string> _names = new Dictionary<FeatureStackId, string>
        {
            { FeatureStackId.AdvancedLayout, Container },

            // layout
            { FeatureStackId.Copies, "%psk%JobCopiesAllDocuments" },
            { FeatureStackId.Collation, "%psk%DocumentCollate" },
            { FeatureStackId.Duplex, "%psk%JobDuplexAllDocumentsContiguously" },
            { FeatureStackId.DuplexManualInstPg, "%lps%JobDuplexManualInstructionPage" },
            { FeatureStackId.PageOrientation, "%psk%PageOrientation" },
            { FeatureStackId.Nup, "%psk%JobNUpAllDocumentsContiguously" },
            { FeatureStackId.NupOrder, "%psk%JobNUpAllDocumentsContiguously/%psk%PresentationDirection" },
            { FeatureStackId.NupBorders, "%lps%JobNUpBorders" },
            { FeatureStackId.DocumentReadingOrderView, "%lps%JobDocumentReadingOrder" },
            { FeatureStackId.DocReadingOrder, "%lps%JobDocumentReadingOrder" },
            { FeatureStackId.Languages_TextDirection, "%lps%JobDocumentReadingOrder" },
            { FeatureStackId.Resize, "%lps%JobResize" },
            { FeatureStackId.ScalingView, "%psk%PageScaling" },
            { FeatureStackId.ScalingFactorView, "%psk%PageScalingScale" },
            { FeatureStackId.FitToPaperSizeOption, "%lps%JobFitToPaperSize" },
            { FeatureStackId.ScalePositionHorizontal, "%lps%PageScalePositionHorizontal" },
            { FeatureStackId.ScalePositionVertical, "%lps%PageScalePositionVertical" },

            // booklet and poster (advanced layout)
            { FeatureStackId.BookletEnabled, "%lps%JobBooklet" },
            { FeatureStackId.BookletBindingEdge, "%lps%JobBookletBindingEdge" },
            { FeatureStackId.BookletSheetsPerBundle, "%lps%JobBookletSheetsPerBundle" },
            { FeatureStackId.BookletFoldmark, "%lps%JobBookletFoldmark" },
            { FeatureStackId.BookletMaintain, "%lps%JobBookletMaintainOrder" },
            { FeatureStackId.BookletCover, "%lps%JobBookletCover" },
            { FeatureStackId.BookletCoverPaperSource, "%lps%JobBookletCoverInputBin" },
            { FeatureStackId.BookletCoverPaperType, "%lps%JobBookletCoverMediaType" },
            { FeatureStackId.BookletOutsideFrontCover, "%lps%JobBookletOutsideFrontCover" },
            { FeatureStackId.BookletInsideFrontCover, "%lps%JobBookletInsideFrontCover" },
            { FeatureStackId.BookletInsideBackCover, "%lps%JobBookletInsideBackCover" },
            { FeatureStackId.BookletOutsideBackCover, "%lps%JobBookletOutsideBackCover" },
            { FeatureStackId.PosterEnabled, "%psk%PagePoster" },
            { FeatureStackId.PosterSize, "%lps%JobPosterSize" },
            { FeatureStackId.PosterOverlap, "%lps%JobPosterOverlap" },
            { FeatureStackId.PosterCropMarks, "%lps%JobPosterCropMarks" },

            // paper and output
            { FeatureStackId.PaperSize, "%psk%PageMediaSize" },
            { FeatureStackId.PaperType, "%psk%PageMediaType" },
            { FeatureStackId.PaperSource, "%psk%JobInputBin" },
            { FeatureStackId.OutputBinDestination, "%psk%JobOutputBin" },
            { FeatureStackId.Stapling, "%psk%JobStapleAllDocuments" },
            { FeatureStackId.HolePunch, "%psk%JobHolePunch" },
            { FeatureStackId.HolePunchLayout, "%lps%JobHolePunchLayout" },
            { FeatureStackId.Fold, "%lps%JobFold" },
            { FeatureStackId.MIO_EnableFrontAndBackCover, "%lps%JobCoverPages" },
            { FeatureStackId.MIOFrontCoverView, "%lps%JobFrontCover" },
            { FeatureStackId.MIOFrontCoverInputBinView, "%lps%JobFrontCoverInputBin" },
            { FeatureStackId.MIOFrontCoverMediaTypeView, "%lps%JobFrontCoverMediaType" },
            { FeatureStackId.MIOBackCoverView, "%lps%JobBackCover" },
            { FeatureStackId.MIOBackCoverInputBinView, "%lps%JobBackCoverInputBin" },
            { FeatureStackId.MIOBackCoverMediaTypeView, "%lps%JobBackCoverMediaType" },
            { FeatureStackId.MIO_EnableFirstAndLastPage, "%lps%JobFirstAndLastPages" },
            { FeatureStackId.MIOFirstPageView, "%lps%JobFirstPage" },
            { FeatureStackId.MIOFirstPageInputBinView, "%lps%JobFirstPageInputBin" },
            { FeatureStackId.MIOFirstPageMediaTypeView, "%lps%JobFirstPageMediaType" },
            { FeatureStackId.MIOLastPageView, "%lps%JobLastPage" },
            { FeatureStackId.MIOLastPageInputBinView, "%lps%JobLastPageInputBin" },
            { FeatureStackId.MIOLastPageMediaTypeView, "%lps%JobLastPageMediaType" },

            // quality and colour
            { FeatureStackId.Color, "%psk%PageOutputColor" },
            { FeatureStackId.PrintQuality, "%psk%PageOutputQuality" },
            { FeatureStackId.TonerDarkness, "%lps%JobTonerDarknessValue" },
            { FeatureStackId.ColorSaver, "%lps%JobColorSaver" },
            { FeatureStackId.PixelBoost, "%lps%PagePixelBoost" },
            { FeatureStackId.EnhanceFineLines, "%lps%PageEnhanceFineLines" },
            { FeatureStackId.AlwaysPrintTextAsBlack, "%lps%PagePrintTextAsBlack" },
            { FeatureStackId.ColorCorrection, "%lps%PageColorCorrection" },
            { FeatureStackId.ColorCorrectionText, "%lps%PageColorCorrectionText" },
            { FeatureStackId.ColorCorrectionGraphics, "%lps%PageColorCorrectionGraphics" },
            { FeatureStackId.ColorBalance, "%lps%PageColorBalance" },
            { FeatureStackId.ColorBalanceCyan, "%lps%PageColorBalanceCyan" },
            { FeatureStackId.ColorBalanceMagenta, "%lps%PageColorBalanceMagenta" },
            { FeatureStackId.ColorBalanceYellow, "%lps%PageColorBalanceYellow" },
            { FeatureStackId.ColorBalanceBlack, "%lps%PageColorBalanceBlack" },
            { FeatureStackId.GrayCorrection, "%lps%PageGrayCorrection" },
            { FeatureStackId.GrayCorrectionBrightness, "%lps%PageGrayCorrectionBrightness" },
            { FeatureStackId.GrayCorrectionContrast, "%lps%PageGrayCorrectionContrast" },
            { FeatureStackId.RgbCorrection, "%lps%PageRGBCorrection" },
            { FeatureStackId.RgbCorrectionBrightness, "%lps%PageRGBCorrectionBrightness" },
            { FeatureStackId.RgbCorrectionContrast, "%lps%PageRGBCorrectionContrast" },
            { FeatureStackId.RgbCorrectionSaturation, "%lps%PageRGBCorrectionSaturation" },

            // watermarks
            { FeatureStackId.Watermark, "%lps%JobWatermark" },
            { FeatureStackId.WatermarkAllPages, "%lps%JobWatermarkAllPagesID" },
            { FeatureStackId.WatermarkFirstPage, "%lps%JobWatermarkFirstPageID" },
            { FeatureStackId.WatermarkOtherPages, "%lps%JobWatermarkOtherPagesID" },
            { FeatureStackId.WatermarkOddPages, "%lps%JobWatermarkOddPagesID" },
            { FeatureStackId.WatermarkEvenPages, "%lps%JobWatermarkEvenPagesID" },

            // print and hold
            { FeatureStackId.PrintHold, "%lps%JobPrintAndHold" },
            { FeatureStackId.PrintHoldUserName, "%lps%JobUserName" },
            { FeatureStackId.PrintHoldPIN, "%lps%HoldKey" },
            { FeatureStackId.PrintHoldKeepDuplicateDocuments, "%lps%JobPrintAndHoldKeepDuplicates" },

            // job accounting
            { FeatureStackId.JobAccounting, "%lps%JobAccountTracking" },
            { FeatureStackId.JobAccountingUserID, "%lps%JobAccountTrackingUserName" },
            { FeatureStackId.JobAccountingAccountCode, "%lps%JobAccountTrackingAccountID" },
            { FeatureStackId.JobAccountingDeptCode, "%lps%JobAccountTrackingDepartmentID" },

            // fax
            { FeatureStackId.FaxNumbers, "%lps%JobFaxNumberID" },
            { FeatureStackId.FaxNames, "%lps%JobFaxNameID" },
            { FeatureStackId.FaxDialingPrefix, "%lps%JobFaxDialingPrefixID" },
            { FeatureStackId.FaxComments, "%lps%JobFaxCoverPageCommentID" },
            { FeatureStackId.RecipientsName, "%lps%JobFaxCoverPageNameID" },
            { FeatureStackId.IncludeCoverPageWithFax, "%lps%JobFaxCoverPage" },
            { FeatureStackId.IncludeRecipientsInfo, "%lps%JobFaxCoverPageRecipientInfo" },
            { FeatureStackId.IncludeSendersInfo, "%lps%JobFaxCoverPageSenderInfo" },
            { FeatureStackId.SendersName, "%lps%JobFaxSenderNameID" },
            { FeatureStackId.SendersCompany, "%lps%JobFaxSenderCompanyID" },
            { FeatureStackId.SendersAddressLine1, "%lps%JobFaxSenderAddress1ID" },
            { FeatureStackId.SendersAddressLine2, "%lps%JobFaxSenderAddress2ID" },
            { FeatureStackId.SendersVoice, "%lps%JobFaxSenderVoiceID" },
            { FeatureStackId.SendersFax, "%lps%JobFaxSenderFaxID" },
            { FeatureStackId.SendersEmail, "%lps%JobFaxSenderEmailID" },
            { FeatureStackId.SendersImage, "%lps%JobFaxSenderImageID" },
        };

        /// <summary>
        /// The setting of an id: a token name, Container, or null when the id edits nothing.
        /// </summary>
        public static string GetSchemaName(FeatureStackId id)
        {
            // The three results are distinct values. GetSchemaName(FeatureStackId.Copies) gives
            // "%psk%JobCopiesAllDocuments" and GetSchemaName(FeatureStackId.AdvancedLayout) gives
            // Container. Any id missing from the table gives null. A caller must keep Container
            // apart from null, because they lead to a grouping view and to no setting at all.
            string name;
            // TryGetValue keeps an unlisted id from throwing KeyNotFoundException, which an
            // indexer lookup would do. Adding a new FeatureStackId without an entry here is
            // therefore silent: the id simply maps to null.
            return _names.TryGetValue(id, out name) ? name : null;
        }
    }
}
