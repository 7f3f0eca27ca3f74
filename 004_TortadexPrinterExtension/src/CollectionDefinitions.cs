/*
 * Builds the grouped feature panels of a print-settings UI from one of two static definition
 * tables and adds them to a caller-supplied observable list. PrintSchemaCore.IsFaxDriver selects
 * the table. AddCollections works in three stages. First, one thread-pool task per collection
 * initializes that collection's feature stacks. Next, it awaits those tasks in order and creates
 * the immediately available top-level features and their sub-controls. Last, it runs a deferred
 * pass that reuses or adds to what the second stage built. Two static dictionaries carry state
 * from the second stage to the third and are cleared at the start and end of each call, so calls
 * must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Tortadex.Common.Constraints;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.Common.Help;
using Tortadex.Common.PrintSchema;
using Tortadex.Common.Resources;

namespace Tortadex.PrinterExtension
{
    ///
    /// Used to build and populate a list of top level feature collections
    /// The scope of this class is to provide data only.
    /// This class also initializes top level features
    /// 
    public static class CollectionDefinitions
    {
        #region Fields
        /// 
        /// collection of top level features defintions for fax
        /// 
        private static readonly IEnumerable<CollectionDefinition> _collectionFaxDefs =
            new[]
            {
                new CollectionDefinition
                {
                    // Resource strings for titles are looked up once, when the static field
                    // initializers run, not on each AddCollections call. The title also serves as
                    // the key that matches collections between passes, so the titles within one
                    // table must differ.
                    Title = ResourceSystem.GetString("FaxRecipientsHeading"),
                    HelpId = HelpTopicId.FaxRecipientSelection,
                    HelpAutomationId = "FaxRecipientHelpButtonId",
                    Features =
                        new[]
                        {
                            new FeatureDefinition {Id = FeatureStackId.FaxNumbers},
                            new FeatureDefinition {Id = FeatureStackId.FaxNames},
                            new FeatureDefinition {Id = FeatureStackId.FaxDialingPrefix},
                            new FeatureDefinition {Id = FeatureStackId.RecipientSelectionRoot},
                            new FeatureDefinition
                            {
                                Id = FeatureStackId.RecipientSelectionRootAddNewSender,
                                SubFeatureIds =
                                    new[]
                                    {
                                        new[] { FeatureStackId.RecipientSelection, }
                                    }
                            },
                            new FeatureDefinition {Id = FeatureStackId.FaxSenderSelectionRoot}
                        }
                },
                new CollectionDefinition
                {
                    Title = ResourceSystem.GetString("GeneralFaxHeading"),
                    HelpId = HelpTopicId.FaxGeneralSettingsFax384,
                    HelpAutomationId = "FaxGeneralSettingsHelpButtonId",
                    Features =
                        new[]
                        {
                            new FeatureDefinition {Id = FeatureStackId.FaxGeneralFromIdRoot},
                            new FeatureDefinition {Id = FeatureStackId.FaxGeneralNotificationRoot}
                        }
                },
                new CollectionDefinition
                {
                    Title = ResourceSystem.GetString("FaxCoverPageHeading"),
                    HelpId = HelpTopicId.FaxCoverPageSettings388,
                    HelpAutomationId = "FaxCoverPageSettingsHelpButtonId",
                    Features =
                        new[]
                        {
                            new FeatureDefinition {Id = FeatureStackId.IncludeCoverPageWithFax},
                            new FeatureDefinition
                            {
                                Id = FeatureStackId.IncludeRecipientsInfo, 
                                SubFeatureIds = 
                                    new [] {
                                               new [] { FeatureStackId.FaxCoverRecipientToRoot, FeatureStackId.FaxCoverRecipientFromRoot, FeatureStackId.RecipientsName }
                                }
                            },
                            new FeatureDefinition
                            {
                                Id = FeatureStackId.FaxCoverSubjectRoot,
                                SubFeatureIds =
                                    new[]
                                    {
                                        new[]
                                        {
                                            FeatureStackId.FaxCoverSubject,
                                            FeatureStackId.FaxCoverRecipientCompany,
                                            FeatureStackId.FaxCoverRecipientNumber,
                                            FeatureStackId.FaxCoverBilling,
                                            FeatureStackId.FaxCoverSenderCompany,
                                            FeatureStackId.FaxCoverSenderTelNumber,
                                            FeatureStackId.FaxCoverNote,
                                            FeatureStackId.FaxCoverSenderFaxNumber
                                        }
                                    }
                            },
                            new FeatureDefinition
                            {
                                Id = FeatureStackId.IncludeSendersInfo,
                                SubFeatureIds = new[] { new[] { FeatureStackId.SendersName, FeatureStackId.SendersCompany, FeatureStackId.SendersAddressLine1, FeatureStackId.SendersAddressLine2,
                                                                FeatureStackId.SendersVoice, FeatureStackId.SendersFax, FeatureStackId.SendersEmail, FeatureStackId.SendersImage } }
                            },
                            new FeatureDefinition { Id = FeatureStackId.FaxComments }
                        }
                },
                new CollectionDefinition
                {
                    Title = ResourceSystem.GetString("WatermarkHeading"),
                    HelpId = HelpTopicId.FaxWatermarkSettings394,
                    HelpAutomationId = "FaxWatermarkHelpButtonId",
                    Features =
                        new[]
                        {
                            new FeatureDefinition
                            {
                                // Each inner array becomes one sub-control group, kept in the same
                                // order in UiFeature.SubControls. Here there are three groups of
                                // 1, 4 and 4 ids, so the watermark feature gets three
                                // ObservableCollections.
                                Id = FeatureStackId.Watermark,
                                SubFeatureIds =
                                    new[]
                                    {
                                        new[] {FeatureStackId.WatermarkText},
                                        new[] {FeatureStackId.WatermarkPage, FeatureStackId.WatermarkPartialPages, FeatureStackId.WatermarkFirstPage, FeatureStackId.WatermarkOtherPages},
                                        new[] {FeatureStackId.WatermarkDuplex, FeatureStackId.WatermarkAllPages, FeatureStackId.WatermarkOddPages, FeatureStackId.WatermarkEvenPages}
                                    }
                            }
                        }
                },
                new CollectionDefinition
                {
                    Title = ResourceSystem.GetString("JobAccountingHeading"),
                    HelpId = HelpTopicId.FaxJobAccounting391,
                    HelpAutomationId = "FaxJobAccountingHelpButtonId",
                    Features =
                        new[]
                        {
                            new FeatureDefinition
                            {
                                // A single group of four ids, so the job accounting feature gets
                                // one sub-control collection holding whichever of the four the
                                // factory can create.
                                Id = FeatureStackId.JobAccounting,
                                SubFeatureIds =
                                    new[]
                                    {
                                        new[]{ FeatureStackId.JobAccountingAccountCode, FeatureStackId.JobAccountingPasswd, FeatureStackId.JobAccountingUserID, FeatureStackId.JobAccountingDeptCode}
                                    }
                            }
                        }
                }
            };

        /// 
        /// collection of top level features defintions
        /// 
        private static readonly IEnumerable<CollectionDefinition> _collectionDefs =
            new[]
            {
                new CollectionDefinition
                {
                   // The Layout entry comes first in this array, so it is initialized, created and
                   // added to the caller's list first. Order in this array is the order in which
                   // collections are appended.
                   Title = ResourceSystem.GetString("LayoutHeading"),
                   HelpId = HelpTopicId.Layout,
                   HelpAutomationId = "LayoutHelpButtonId",
                   Features =
                        new[]
                        {                        
                            new FeatureDefinition { Id = FeatureStackId.Copies, SubFeatureIds = new[] { new[] { FeatureStackId.Collation } } },
                            new FeatureDefinition { Id = FeatureStackId.PageOrientation },
                            new FeatureDefinition
                            {
                                Id = FeatureStackId.Nup,
                                SubFeatureIds =
                                    new[]
                                    {
                                        new[] { FeatureStackId.MpPagesPerSheet, FeatureStackId.NupBorders, FeatureStackId.NupOrder }
                                    }
                            },
                            new FeatureDefinition
                            { 
                                Id = FeatureStackId.PageOrder,                                
                                SubFeatureIds = 
                                    new [] {
                                               new [] { FeatureStackId.PageOrderReverse }
                                    }
                            },
                             new FeatureDefinition { Id = FeatureStackId.Duplex, SubFeatureIds = new[] { new[] { FeatureStackId.DuplexManualInstPg } } },
                            new FeatureDefinition
                            {
                               Id =  FeatureStackId.NonPrintableArea,                               
                               SubFeatureIds = 
                                    new [] {
                                               new [] { FeatureStackId.NonPrintableAreaWhole,FeatureStackId.NonPrintableAreaTrim }
                                }
                            },
                            new FeatureDefinition
                            {
                                Id = FeatureStackId.AdvancedLayout,
                                SubFeatureIds =
                                    new[]
                                    {
                                        new[]
                                        {
                                            FeatureStackId.BookletType,
                                            FeatureStackId.BookletPaperSize,
                                            FeatureStackId.BookletCover,
                                            FeatureStackId.BookletBindingEdge,
                                            FeatureStackId.BookletCoverPaperSource,
                                            FeatureStackId.BookletCoverPaperType,
                                            FeatureStackId.BookletOutsideFrontCover,
                                            FeatureStackId.BookletInsideFrontCover,
                                            FeatureStackId.BookletInsideBackCover,
                                            FeatureStackId.BookletOutsideBackCover
                                        },
                                        new[]
                                        {
                                            FeatureStackId.BookletCenterMargin,
                                            FeatureStackId.BookletCreep,
                                            FeatureStackId.BookletFolding,
                                            FeatureStackId.BookletFoldmark,
                                            FeatureStackId.BookletMaintain,
                                            FeatureStackId.BookletSheetsPerBundle
                                        },
                                        new[] { FeatureStackId.PosterSize, FeatureStackId.PosterOverlap, FeatureStackId.PosterCropMarks }
                                    }
                            },
                            new FeatureDefinition { Id = FeatureStackId.DocReadingOrder },
                            new FeatureDefinition
                            {
                                Id = FeatureStackId.Margin,
                                SubFeatureIds =
                                    new[]
                                    {
                                        new[]
                                        {
                                            FeatureStackId.MarginUnit,
                                            FeatureStackId.MarginTop,
                                            FeatureStackId.MarginBottom,
                                            FeatureStackId.MarginLeft,
                                            FeatureStackId.MarginRight,
                                            FeatureStackId.MarginBindingEdge
                                        }
                                    }
                            }

                        }
                },
                new CollectionDefinition
                {
                   Title = ResourceSystem.GetString("PaperHeading"),
                   HelpId = HelpTopicId.Paper,
                   HelpAutomationId = "PaperHelpButtonId",
                   Features =
                        new[]
                        {
                            new FeatureDefinition { Id = FeatureStackId.FaxSenderSelectionRoot },
                            new FeatureDefinition { Id = FeatureStackId.PaperSource },
                            new FeatureDefinition { Id = FeatureStackId.PaperSize },
                            new FeatureDefinition { Id = FeatureStackId.Resize, SubFeatureIds = new[] { new[] { FeatureStackId.FitToPaperSizeOption, FeatureStackId.ScalingView, FeatureStackId.ScalingFactorView, FeatureStackId.ScalePositionHorizontal, FeatureStackId.ScalePositionVertical } } },
                            new FeatureDefinition
                            {
                               Id =  FeatureStackId.MIO_EnableFrontAndBackCover,                               
                               SubFeatureIds = 
                                    new [] {
                                               new []
                                               {
                                                   FeatureStackId.MIOFrontCoverView,
                                                   FeatureStackId.MIOFrontCoverInputBinView,
                                                   FeatureStackId.MIOFrontCoverMediaTypeView,
                                                   FeatureStackId.MIOBackCoverView,
                                                   FeatureStackId.MIOBackCoverInputBinView,
                                                   FeatureStackId.MIOBackCoverMediaTypeView
                                               }
                                }
                            },
                            new FeatureDefinition
                            {
                               Id =  FeatureStackId.InsertPageRoot,
                               SubFeatureIds =
                                    new [] {
                                               new []
                                               {
                                                   FeatureStackId.InsertPageFirst,
                                                   FeatureStackId.InsertPageFirstTray,
                                                   FeatureStackId.InsertPageFirstMediaType,
                                                   FeatureStackId.InsertPageSecond,
                                                   FeatureStackId.InsertPageSecondTray,
                                                   FeatureStackId.InsertPageSecondMediaType
                                               }
                                }
                            },
                            new FeatureDefinition
                            {
                                Id = FeatureStackId.MIO_EnableFirstAndLastPage,
                                SubFeatureIds = new[] { new[] { FeatureStackId.MIOFirstPageView, FeatureStackId.MIOFirstPageInputBinView, FeatureStackId.MIOFirstPageMediaTypeView,
                                                                FeatureStackId.MIOLastPageView, FeatureStackId.MIOLastPageInputBinView, FeatureStackId.MIOLastPageMediaTypeView } }
                            },
                            new FeatureDefinition
                            {
                                Id = FeatureStackId.PaperType,
                                SubFeatureIds =
                                    new[]
                                    {
                                        new[]
                                        {
                                            FeatureStackId.MediaTypeOther,
                                            FeatureStackId.MediaTypeWeight,
                                            FeatureStackId.MediaTypeColor,
                                            FeatureStackId.MediaTypePrePrinted,
                                            FeatureStackId.MediaTypePrePunched
                                        }
                                    }
                            }
                        }
                },
                new CollectionDefinition
                {
                    Title = ResourceSystem.GetString("FinishingHeading"),
                    HelpId = HelpTopicId.Finishing,
                    HelpAutomationId = "FinishingHelpButtonId",
                    Features =
                        new[]
                        {
                            new FeatureDefinition { Id = FeatureStackId.OutputBinDestination },
                            new FeatureDefinition { Id = FeatureStackId.Stapling },
                            new FeatureDefinition { Id = FeatureStackId.SaddleStitch },
                            new FeatureDefinition { Id = FeatureStackId.HolePunch, SubFeatureIds = new[] { new[] { FeatureStackId.HolePunchLayout } } },
                            new FeatureDefinition
                            {
                                Id = FeatureStackId.Fold,
                                 SubFeatureIds = 
                                    new [] {
                                               new [] { FeatureStackId.FoldType }
                                }
                            },
                            new FeatureDefinition { Id = FeatureStackId.Offset },
                        }
                },
                new CollectionDefinition
                {
                    Title = ResourceSystem.GetString("QualityHeading"),
                    HelpId = HelpTopicId.Quality,
                    HelpAutomationId = "QualityHelpButtonId",
                    Features =
                        new[]
                        {
                            new FeatureDefinition { Id = FeatureStackId.GrayScalePrint },
                            new FeatureDefinition { Id = FeatureStackId.EdgeSmoothing },
                            new FeatureDefinition { Id = FeatureStackId.Toner },
                            new FeatureDefinition { Id = FeatureStackId.PostScriptAdvanced },
                            new FeatureDefinition { Id = FeatureStackId.CSC },
                            new FeatureDefinition { Id = FeatureStackId.TextSettings },
                            new FeatureDefinition { Id = FeatureStackId.PrintQuality },
                            new FeatureDefinition { Id = FeatureStackId.Color },
                            new FeatureDefinition
                            {
                                Id = FeatureStackId.ColorSettings,
                                SubFeatureIds =
                                    new[]
                                    {
                                        new[]
                                        {
                                            FeatureStackId.MonoColor, 
                                            FeatureStackId.GrayValue, 
                                            FeatureStackId.MonoBalance
                                        }
                                    }
                            },
                            new FeatureDefinition
                            {
                                Id = FeatureStackId.PostScriptSettings,
                                SubFeatureIds =
                                    new[]
                                    {
                                        new[]
                                        {
                                            FeatureStackId.PSFontResource,
                                            FeatureStackId.PSErrorHandler
                                        }
                                    }
                            },
                            new FeatureDefinition
                            {
                                Id = FeatureStackId.ImageProcessing,
                                SubFeatureIds =
                                    new[]
                                    {
                                        new[]
                                        {
                                            FeatureStackId.Sharpness, 
                                            FeatureStackId.CommonImageProcessing,
                                            FeatureStackId.TrappingScreeningType                                             
                                        }
                                    }
                            },
                            new FeatureDefinition
                            {
                                Id = FeatureStackId.RgbCorrection,
                                SubFeatureIds =
                                    new[]
                                    {
                                        new[]
                                        {
                                            FeatureStackId.RgbCorrectionBrightness, 
                                            FeatureStackId.RgbCorrectionContrast,
                                            FeatureStackId.RgbCorrectionSaturation, 
                                            FeatureStackId.Density, 
                                        }
                                    }
                            },
                            new FeatureDefinition { Id = FeatureStackId.TonerDarkness },
                            new FeatureDefinition { Id = FeatureStackId.EnhanceFineLines },
                            new FeatureDefinition { Id = FeatureStackId.AlwaysPrintTextAsBlack },
                            new FeatureDefinition { Id = FeatureStackId.PixelBoost },
                            new FeatureDefinition { Id = FeatureStackId.ColorSaver },
                            new FeatureDefinition { Id = FeatureStackId.ColorCorrection, SubFeatureIds = new[] { new[] { FeatureStackId.ColorCorrectionText, FeatureStackId.ColorCorrectionGraphics } } },
                            new FeatureDefinition { Id = FeatureStackId.GrayCorrection, SubFeatureIds = new[] { new[] { FeatureStackId.GrayCorrectionBrightness, FeatureStackId.GrayCorrectionContrast } } },
                            new FeatureDefinition { Id = FeatureStackId.ColorBalance, SubFeatureIds = new[] { new[] { FeatureStackId.ColorBalanceCyan, FeatureStackId.ColorBalanceMagenta, FeatureStackId.ColorBalanceYellow, FeatureStackId.ColorBalanceBlack } } }
                        }
                },
                new CollectionDefinition
                {
                    Title = ResourceSystem.GetString("WatermarkHeading"),
                    HelpId = HelpTopicId.Watermark,
                    HelpAutomationId = "WatermarkHelpButtonId",
                    Features =
                        new[]
                        {
                            new FeatureDefinition
                            {
                                // Same three-group watermark layout as the fax table, but with a
                                // different help topic and automation id.
                                Id = FeatureStackId.Watermark,
                                SubFeatureIds =
                                    new[]
                                    {
                                        new[] {FeatureStackId.WatermarkText},
                                        new[] {FeatureStackId.WatermarkPage, FeatureStackId.WatermarkPartialPages, FeatureStackId.WatermarkFirstPage, FeatureStackId.WatermarkOtherPages},
                                        new[] {FeatureStackId.WatermarkDuplex, FeatureStackId.WatermarkAllPages, FeatureStackId.WatermarkOddPages, FeatureStackId.WatermarkEvenPages}
                                    }
                            }
                        }
                },
                new CollectionDefinition
                {
                    Title = ResourceSystem.GetString("PrintHoldHeading"),
                    HelpId = HelpTopicId.PrintHold,
                    HelpAutomationId = "PrintHoldHelpButtonId",
                    Features =
                        new[]
                        {
                            new FeatureDefinition
                            {
                                // All six print-hold sub-features form one group, so they appear
                                // together in a single sub-control collection under the print-hold
                                // feature.
                                Id = FeatureStackId.PrintHold,
                                SubFeatureIds =
                                    new[]
                                    {
                                        new[]
                                        {
                                            FeatureStackId.DocumentFilingWizard, 
                                            FeatureStackId.DocumentFilingFolderSelect, 
                                            FeatureStackId.DocumentFilingPrintIdentifier,
                                            FeatureStackId.PrintHoldPIN,
                                            FeatureStackId.PrintHoldUserName,
                                            FeatureStackId.PrintHoldKeepDuplicateDocuments
                                        }
                                    }
                            }
                        }
                },
                new CollectionDefinition
                {
                    Title = ResourceSystem.GetString("JobAccountingHeading"),
                    HelpId = HelpTopicId.JobAccounting,
                    HelpAutomationId = "JobAccountingHelpButtonId",
                    Features =
                        new[]
                        {
                            new FeatureDefinition
                            {
                                // Same four job accounting sub-ids as the fax table, paired with
                                // the non-fax help topic.
                                Id = FeatureStackId.JobAccounting,
                                SubFeatureIds =
                                    new[]
                                    {
                                        new[] {FeatureStackId.JobAccountingAccountCode, FeatureStackId.JobAccountingPasswd, FeatureStackId.JobAccountingUserID, FeatureStackId.JobAccountingDeptCode}
                                    }
                            }
                        }
                }
            };

        /// 
        /// holds dictionary of created features 
        /// 
        private static Dictionary<FeatureStackId, UiFeature> _dictFeatures = new Dictionary<FeatureStackId, UiFeature>();

        /// 
        /// holds subfeuture groups dictionary 
        /// 
        private static Dictionary<FeatureStackId, IEnumerable<ObservableCollection<FrameworkElement>>> _dictSubFeatureGroups =
            new Dictionary<FeatureStackId, IEnumerable<ObservableCollection<FrameworkElement>>>();
        #endregion

        #region Method: AddCollections

        /// 
        /// adds feature collections to FeatureCollectionBar
        /// 
        public static async Task AddCollections(ObservableCollection<FeatureCollection> collections)
        {
            // The non-fax table is the default; the fax table replaces it only when the driver
            // reports fax mode.
            var collectionDefs = _collectionDefs;

            if (PrintSchemaCore.IsFaxDriver)
            {
                collectionDefs = _collectionFaxDefs;
            }

            // Tasks are keyed by the position of their definition in the table. The creation loop
            // reads them back with ElementAt in the same order, so each collection waits only for
            // its own initialization.
            Dictionary<int, Task> lstTasks = new Dictionary<int, Task>();
            // Maps a title to the collection added in the second pass, so the deferred pass can
            // append to that instance instead of creating a second one.
            Dictionary<string, FeatureCollection> lstCollections = new Dictionary<string, FeatureCollection>();
            // State left by an earlier call is dropped before the passes that fill these
            // dictionaries run.
            _dictFeatures.Clear();
            _dictSubFeatureGroups.Clear();
            int taskCounter = 0;

            bool bLoadFeatures = FeatureStackFactory.IsInitialized();

            // Runs synchronously before any initialization task starts, so any capability reload
            // it triggers is done before feature stacks are queried on background threads.
            PreCreateFeatureStack();

            Log.Msg(Tortadex.Common.Diagnostics.LogLevel.Debug, "Before Initializing Top Level Features");

            foreach (var collectionDef in collectionDefs)
            {
                // Each call starts a task right away without waiting, so all collections
                // initialize at the same time on the thread pool. The following log line marks
                // only that the tasks were started.
                lstTasks.Add(taskCounter++, asyncInitTopLevelFeature(collectionDef));
            }

            Log.Msg(Tortadex.Common.Diagnostics.LogLevel.Debug, "After Initializing Top Level Features");
                        

            Log.Msg(Tortadex.Common.Diagnostics.LogLevel.Debug, "Before Creating Top Level Features");
            
            taskCounter = 0;
            foreach (var collectionDef in collectionDefs)
            {
                // This waits only for the current definition's task. Collection N can therefore be
                // built while later initializations are still running. An exception thrown inside
                // that task is rethrown here and ends the call.
                await lstTasks.ElementAt(taskCounter++).Value;

                var collection = new FeatureCollection(collectionDef.Title, collectionDef.HelpId,
                                                          collectionDef.HelpAutomationId);

                foreach (var featureDef in collectionDef.Features)
                {
                    // A null result means the factory produced no element for the top-level id.
                    // That feature and all its sub-features are then left out of this pass.
                    var feature = CreateTopLevelFeature(featureDef);

                    if (feature != null)
                    {
                        collection.Features.Add(feature);
                        // Recording the feature lets the deferred pass reuse this instance instead
                        // of building a second one. The indexer overwrites any earlier entry with
                        // the same id.
                        _dictFeatures[featureDef.Id] = feature;
                    }
                }

                // Collections with no immediate features are not shown yet. The deferred pass may
                // still create and add them if deferred features exist.
                if (collection.Features.Count != 0)
                {
                    // An entry with the same title already in the caller's list is removed and
                    // replaced. Repeated calls therefore replace a heading instead of adding a
                    // second copy. Matching uses string.Equals, which is ordinal and
                    // case-sensitive.
                    var removeObj = collections.FirstOrDefault(p => p.Title.Equals(collection.Title));

                    if (removeObj != null)
                    {
                        collections.Remove(removeObj);
                    }

                    collections.Add(collection);
                    // Only collections that were actually added are recorded, so the deferred pass
                    // can tell which titles still need a new collection.
                    lstCollections[collectionDef.Title] = collection;
                }
            }

            Log.Msg(Tortadex.Common.Diagnostics.LogLevel.Debug, "After Creating Top Level Features");

            Log.Msg(Tortadex.Common.Diagnostics.LogLevel.Debug, "Before Creating Deferred Top Level Features");

            foreach (var collectionDef in collectionDefs)
            {
                bool bNewCollection = false;
                FeatureCollection collection = null;

                // A title is found here only if the second pass gave it at least one feature.
                if (lstCollections.ContainsKey(collectionDef.Title))
                {
                    collection = lstCollections[collectionDef.Title];
                }
                else
                {
                    // A fresh collection is built for titles the second pass skipped. It is added
                    // to the caller's list only if deferred features fill it.
                    collection = new FeatureCollection(collectionDef.Title, collectionDef.HelpId,
                                                       collectionDef.HelpAutomationId);
                    bNewCollection = true;
                }


                foreach (var featureDef in collectionDef.Features)
                {
                    // For ids created in the second pass, this returns the existing feature after
                    // adding any deferred sub-features to it. For other ids it tries the deferred
                    // factory.
                    var feature = CreateTopLevelDeferredFeature(featureDef);

                    // Features from the second pass are already in their collection. Only features
                    // created for the first time in this pass are appended here, which avoids
                    // adding the same instance twice.
                    if (feature != null && !_dictFeatures.ContainsKey(featureDef.Id))
                    {
                        collection.Features.Add(feature);
                    }
                }

                // Unlike the second pass, this step removes no same-title entry from the caller's
                // list before adding.
                if (bNewCollection && (collection.Features.Count != 0))
                {
                    collections.Add(collection);
                }
            }

            // Clearing both dictionaries releases the references to the created UI elements once
            // the deferred pass no longer needs them.
            _dictFeatures.Clear();
            _dictSubFeatureGroups.Clear();

            Log.Msg(Tortadex.Common.Diagnostics.LogLevel.Debug, "After Creating Deferred Top Level Features");
        }

        /// <summary>
        /// Moves InitTopLevelFeature for every feature of one definition onto a thread-pool thread.
        /// The returned task completes when all of them have been initialized, or faults if one
        /// throws.
        /// </summary>
        static async private Task asyncInitTopLevelFeature(CollectionDefinition collectionDef)
        {
            await Task.Run(() =>
            {
                Log.Enter("InAsyncThread");


                var collection = new FeatureCollection(collectionDef.Title, collectionDef.HelpId,
                                                          collectionDef.HelpAutomationId);

                foreach (var featureDef in collectionDef.Features)
                {
                    // Runs on the background thread, so everything reached through
                    // FeatureStackFactory.GetConstrainable here is called from off the UI thread.
                    InitTopLevelFeature(featureDef);
                }

                Log.Exit("InAsyncThread");
            });
        }

        /// <summary>
        /// Asks the factory for the top-level id's constrainable, then for every sub-feature id in
        /// every group. The constrainable itself is not kept; only the factory calls matter here.
        /// </summary>
        static void InitTopLevelFeature(FeatureDefinition featureDef)
        {
            Log.Enter();

            var constrainable = InitFeatureStack(featureDef.Id);

            // Sub-features are initialized only when the top-level id returns a non-null
            // constrainable. For an unsupported parent, such as a null for Watermark, none of its
            // nine sub-ids are queried.
            if (constrainable != null)
            {
                foreach (IEnumerable<FeatureStackId> subFeatureGroup in featureDef.SubFeatureIds)
                {
                    foreach (FeatureStackId subFeatureId in subFeatureGroup)
                    {
                        InitFeatureStack(subFeatureId);
                    }
                }
            }

            Log.Exit();
        }

        /// <summary>
        /// Only in explorer mode, before the ticket has been marked changed, and with at least one
        /// entry in DicConfigUtil, this switches the preference process, reloads capabilities and
        /// sets the flag. Any exception is logged and swallowed, so AddCollections continues.
        /// </summary>
        static void PreCreateFeatureStack()
        {
            Log.Enter();
            try
            {
                // Once IsExplorerTicketChanged is true, later calls skip the whole block, so the
                // reload happens once unless something else resets the flag.
                if (PrintSchemaCore.IsExplorer && !PrintSchemaCore.IsExplorerTicketChanged)
                {
                    if(PrintSchemaCore.DicConfigUtil.Count>0)
                    {
                        PrintSchemaCore.ChangePreferenceProcess(true);
                        PrintSchemaCore.LoadCapabilities();
                        // The flag is set only after both calls return. If either one throws, it
                        // stays false and the next AddCollections call tries again.
                        PrintSchemaCore.IsExplorerTicketChanged = true;
                    }
                   
                }
            }
            catch (Exception e) 
            {
                Log.Exception(LogLevel.Error, e,"Could not Set PT for Explorer.");

            }
            Log.Exit();
        }

        /// <summary>
        /// Builds a UiFeature around the factory element for the top-level id. It then builds one
        /// sub-control collection per definition group and fills it with the supported sub-feature
        /// elements. It returns null when the top-level element is unavailable.
        /// </summary>
        static UiFeature CreateTopLevelFeature(FeatureDefinition featureDef)
        {
            Log.Enter();

            UiFeature feature = null;
            var featureElement = CreateFeatureStack(featureDef.Id);

            if (featureElement != null)
            {
                feature = new UiFeature(featureElement);

                // The array has one slot per definition group and is stored under the feature id.
                // The deferred pass can then add late sub-features into these same collections. A
                // feature with no groups stores an empty array.
                var subControlGroups = new ObservableCollection<FrameworkElement>[featureDef.SubFeatureIds.Count()];
                _dictSubFeatureGroups[featureDef.Id] = subControlGroups;
                int i = 0;

                foreach (var subFeatureIds in featureDef.SubFeatureIds)
                {
                    var subControls = new ObservableCollection<FrameworkElement>();
                    // The same collection instance goes into both feature.SubControls and the
                    // stored array, so later additions in the deferred pass show up in the
                    // feature's sub-controls.
                    feature.SubControls.Add(subControls);
                    subControlGroups[i++] = subControls;

                    foreach (var subFeatureId in subFeatureIds)
                    {
                        // Unsupported sub-features are skipped, but their group's collection is
                        // still added even if empty. If WatermarkText returns null, group 0 is an
                        // empty collection and groups 1 and 2 still sit at indexes 1 and 2,
                        // keeping them aligned with the definition.
                        var subFeature = CreateFeatureStack(subFeatureId);

                        if (subFeature != null)
                        {
                            subControls.Add(subFeature);
                        }
                    }
                }
            }

            Log.Exit();

            return feature;
        }

        /// <summary>
        /// Returns the feature built in the second pass if there is one, otherwise a new feature
        /// from the deferred factory. In both cases it tries to add deferred sub-features to the
        /// right group, and it returns null if neither source has an element.
        /// </summary>
        static UiFeature CreateTopLevelDeferredFeature(FeatureDefinition featureDef)
        {
            Log.Enter();

            UiFeature feature = null;
            bool bAddFeature = false;

            // A feature from the second pass is reused so its deferred sub-features join the
            // existing UiFeature instead of a duplicate one.
            if (_dictFeatures.ContainsKey(featureDef.Id))
            {
                feature = _dictFeatures[featureDef.Id];
            }
            else
            {
                // Only ids that were not created immediately go to the deferred factory for their
                // top-level element.
                var featureElement = CreateDeferredFeatureStack(featureDef.Id);

                if (featureElement != null)
                {
                    feature = new UiFeature(featureElement);
                    // The flag is true only when the parent was newly made in this pass. It is
                    // passed as bForceCreate for each sub-feature of that parent.
                    bAddFeature = true;
                }
            }

            if (feature != null)
            {
                IEnumerable<ObservableCollection<FrameworkElement>> subControlGroups = null;

                // Groups exist only for features built by CreateTopLevelFeature in this call,
                // because that method stores them whenever it creates the feature.
                if (_dictSubFeatureGroups.ContainsKey(featureDef.Id))
                {
                    subControlGroups = _dictSubFeatureGroups[featureDef.Id];
                }

                int i = 0;

                foreach (var subFeatureIds in featureDef.SubFeatureIds)
                {
                    ObservableCollection<FrameworkElement> subControls = null;

                    // For a reused feature, the i-th definition group maps to the i-th stored
                    // collection. With Watermark, group 1's deferred ids go into the second stored
                    // collection. For a newly created feature there are no stored groups, so new
                    // collections are appended in definition order.
                    if (subControlGroups != null && subControlGroups.Count() > 0)
                    {
                        subControls = subControlGroups.ElementAt(i++);
                    }
                    else
                    {
                        subControls = new ObservableCollection<FrameworkElement>();
                        feature.SubControls.Add(subControls);
                    }


                    foreach (var subFeatureId in subFeatureIds)
                    {
                        // Sub-features of a reused parent are requested without force.
                        // Sub-features of a parent created in this pass are requested with
                        // bForceCreate set to true.
                        var subFeature = CreateDeferredFeatureStack(subFeatureId, bAddFeature);

                        if (subFeature != null)
                        {
                            subControls.Add(subFeature);
                        }
                    }
                }
            }

            Log.Exit();

            return feature;
        }
        #endregion Method: AddCollections

        #region Utilities

        /// <summary>
        /// Wraps FeatureStackFactory.GetConstrainable with enter/exit logging. It returns the
        /// factory result unchanged, including null.
        /// </summary>
        private static IConstrainable InitFeatureStack(FeatureStackId id)
        {
            Log.Enter("id = {0}", id);

            var constrainable = FeatureStackFactory.GetConstrainable(id);

            Log.Exit();

            return constrainable;
        }

        static FrameworkElement CreateFeatureStack(FeatureStackId id)
        {
            Log.Enter("id = {0}", id);

            // A null from Make passes through the cast unchanged. A non-null object that is not a
            // FrameworkElement makes the cast throw InvalidCastException.
            var featureElement = (FrameworkElement) FeatureStackFactory.Make(id);

            if (featureElement == null)
            {
                // Null is treated as the product not supporting the id. It is only logged as a
                // warning, and callers skip that element.
                Log.Msg(LogLevel.Warn, "{0} is not supported by this product.", id);
            }

            Log.Exit();

            return featureElement;
        }

        static FrameworkElement CreateDeferredFeatureStack(FeatureStackId id, bool bForceCreate = false)
        {
            Log.Enter("id = {0}", id);

            // Same as CreateFeatureStack, but uses the deferred factory and passes bForceCreate
            // through. It defaults to false when callers omit it.
            var featureElement = (FrameworkElement)FeatureStackFactory.MakeDeferred(id, bForceCreate);

            if (featureElement == null)
            {
                Log.Msg(LogLevel.Warn, "{0} is not supported by this product.", id);
            }

            Log.Exit();

            return featureElement;
        }
        #endregion Utilities

        #region Nested Types

        /// <summary>
        /// One panel heading: its localized title, help topic, help button automation id, and
        /// top-level feature definitions in display order.
        /// </summary>
        private class CollectionDefinition
        {
            /// <summary>
            /// Used both as the displayed heading and as the key that matches collections across
            /// passes and against the caller's existing entries.
            /// </summary>
            public string Title { get; set; }
            public HelpTopicId HelpId { get; set; }
            public string HelpAutomationId { get; set; }
            public IEnumerable<FeatureDefinition> Features { get; set; }
        }

        private class FeatureDefinition
        {
            public FeatureDefinition()
            {
                // Defaulting to an empty sequence lets definitions without sub-features be
                // enumerated and counted, giving zero groups, with no null checks.
                SubFeatureIds = Enumerable.Empty<IEnumerable<FeatureStackId>>();
            }
            
            public FeatureStackId Id { get; set; }
            /// <summary>
            /// Outer sequence is the list of groups, one sub-control collection each. Inner
            /// sequences are the feature ids within a group, in display order.
            /// </summary>
            public IEnumerable<IEnumerable<FeatureStackId>> SubFeatureIds { get; set; }
        }
        #endregion Nested Types
    }
}
