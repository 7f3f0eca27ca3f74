/*
 * Tests the watermark work that sits beyond the store itself: picking a stored watermark for the
 * first page through the page-set view, the nine-cell position grid under both reading orders,
 * saving an edited watermark in place, and the spoken owner text. Each test runs against its own
 * watermark folders and a print ticket whose reading order is left to right and whose first page
 * names an id with no stored watermark. The constructor sets the static factories and folders
 * before any test body runs. Dispose removes those folders afterwards.
 */
using System;
using System.IO;
using System.Linq;
using Tortadex.Common;
using Tortadex.Common.Features;
using Tortadex.Common.Features.Watermark;
using Tortadex.Common.PrintSchema;
using Tortadex.Common.Resources;
using Tortadex.Common.WatermarkManagement;
using Tortadex.Common.WatermarkManagement.Properties;
using Tortadex.PrinterExtension.Resources;
using Tortadex.PrinterExtension.WatermarkManagement;
using Xunit;

namespace PrinterExtension.Tests
{
    /// <summary>
    /// The watermark jobs past the store: a watermark chosen for a page set (the feature model of
    /// the page-set views, over WatermarkManager), the position grid (WatermarkPositioningVM with
    /// the document's reading order), saving an edited watermark, and the owner the watermark's
    /// spoken description names (WatermarkViewUtilsImplPE).
    /// </summary>
    public class WatermarkJobsTests : PrintTicketTest
    {
        /// <summary>
        /// Declares just the two entries these tests touch: the reading-order feature with both
        /// options, and the first-page watermark id as a string parameter.
        /// </summary>
        private const string Capabilities =
            "<psf:PrintCapabilities " + Namespaces + " version=\"1\">" +
            "<psf:Feature name=\"ns0000:JobDocumentReadingOrder\"><psf:Option name=\"ns0000:LeftToRight\" /><psf:Option name=\"ns0000:RightToLeft\" /></psf:Feature>" +
            "<psf:ParameterDef name=\"ns0000:JobWatermarkFirstPageID\"><psf:Property name=\"psf:DataType\"><psf:Value xsi:type=\"xsd:QName\">xsd:string</psf:Value></psf:Property></psf:ParameterDef>" +
            "</psf:PrintCapabilities>";

        // The first page names a watermark that is not stored (any more).
        private const string Ticket =
            "<psf:PrintTicket " + Namespaces + " version=\"1\">" +
            "<psf:Feature name=\"ns0000:JobDocumentReadingOrder\"><psf:Option name=\"ns0000:LeftToRight\" /></psf:Feature>" +
            "<psf:ParameterInit name=\"ns0000:JobWatermarkFirstPageID\"><psf:Value xsi:type=\"xsd:string\">{0F0F0F0F-0000-0000-0000-000000000001}</psf:Value></psf:ParameterInit>" +
            "</psf:PrintTicket>";

        /// <summary>
        /// Each test gets a fresh class instance and so a fresh random folder, which keeps one
        /// test's saved watermarks from reaching another through the shared static store.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "watermark-jobs-" + Guid.NewGuid().ToString("N"));

        // WatermarkTokens keeps the printer name of its first use: the same queue as WatermarkTextAndOffsetTests.
        public WatermarkJobsTests()
            : base("Office printer", Ticket, Capabilities)
        {
            // The view-utils factory supplies the owner and locked texts checked by the
            // spoken-description test.
            AppSpecificFactory.SetFactory<IResourceSystemImpl>(() => new ResourceSystemImplPE());
            AppSpecificFactory.SetFactory<WatermarkViewUtilsImplBase>(() => new WatermarkViewUtilsImplPE());
            // The store's folders are static, so they must be pointed at the temporary folder
            // before any test saves or lists watermarks.
            WatermarkManager.UserWatermarkFolder = Path.Combine(_dir, "user");
            WatermarkManager.SharedWatermarkFolder = Path.Combine(_dir, "shared");
        }

        /// <summary>
        /// The base class is cleaned up first, then the whole folder tree goes, including anything
        /// saved under "user" and "shared".
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (Directory.Exists(_dir))
            {
                // Recursive delete, since saving creates files below the two subfolders.
                Directory.Delete(_dir, true);
            }
        }

        /// <summary>
        /// Builds an editable copy of the temporary watermark, names it and saves it. It then looks
        /// it up again by name, so the result carries the id the store gave it. Single throws if
        /// the save produced no match or several.
        /// </summary>
        private static WatermarkDefinition SaveOwn(string name)
        {
            WatermarkDefinition wm = new WatermarkDefinition(WatermarkManager.GetTempWatermark());
            wm.TicketDisplayName = name;
            Assert.True(WatermarkManager.SaveWatermark(wm));
            return new WatermarkDefinition(WatermarkManager.GetManageableWatermarks().Single(w => w.TicketDisplayName == name));
        }

        [Fact]
        public void AWatermarkChosenForAPageSetGoesIntoTheTicketAndResolvesToThatWatermark()
        {
            IReadOnlyWatermark mine = SaveOwn("Mine");
            // The cast works because the attribute on WatermarkFirstPageTestView ties that class
            // to this feature stack id.
            var view = (WatermarkFirstPageTestView)FeatureStackFactory.Make(FeatureStackId.WatermarkFirstPage);

            // the ticket's watermark is offered too, marked unknown: no watermark stands behind it
            Assert.True(view.Selection.IsUnknown);
            // The unknown selection's id resolves to nothing in the store, which is what marks it
            // unknown.
            Assert.Null(WatermarkManager.FindWatermark(view.Selection.Id));

            WatermarkData item = view.Items.Single(i => i.DisplayName == "Mine");
            Assert.Equal(WatermarkType.User, item.Source);
            // Picking changes only the view model; the ticket gets the value when SavePrintTicket
            // runs on the next line.
            view.Pick(item);
            PrintSchemaCore.SavePrintTicket();

            // The ticket holds the watermark's id, not its display name, so the name can be
            // recovered only through FindWatermark.
            string written = TicketValue("ns0000:JobWatermarkFirstPageID");
            Assert.Equal(mine.Id, written);
            Assert.Equal(written, view.Selection.Id);
            Assert.Equal("Mine", WatermarkManager.FindWatermark(view.Selection.Id).TicketDisplayName);
        }

        [Fact]
        public void ThePositionGridKeepsTheCellWhenTheModeChangesAndNearFollowsTheReadingOrder()
        {
            // as the WatermarkPositioning control starts it: the defaults, absolute mode
            var vm = new WatermarkPositioningVM();
            // Both alignments start at Default, and the model reads that pair as the centre cell.
            vm.HorizontalAlignment = WatermarkHorizontalAlignment.Default;
            vm.VerticalAlignment = WatermarkVerticalAlignment.Default;
            Assert.True(vm.IsLeftToRight);
            Assert.True(vm.Center);

            // In absolute mode the top-left cell stands for Left and Top.
            vm.TopLeft = true;
            Assert.Same(WatermarkHorizontalAlignment.Left, vm.HorizontalAlignment);
            Assert.Same(WatermarkVerticalAlignment.Top, vm.VerticalAlignment);
            Assert.False(vm.Center);

            // Leaving absolute mode keeps the same cell but turns Left into Near, because in a
            // left-to-right document near is the left edge.
            vm.IsAbsolute = false;
            Assert.Same(WatermarkHorizontalAlignment.Near, vm.HorizontalAlignment);
            Assert.True(vm.TopLeft);
            // The cell's label switches to the relative wording, top near.
            Assert.Equal(ResourceSystem.GetString("WatermarkPositionTopNear"), vm.TopLeftText);

            // a right-to-left document: near is the right edge, and choosing it leaves absolute mode
            PrintSchemaCore.SetOption("%lps%JobDocumentReadingOrder", "%lps%RightToLeft");
            // This model is made after the option change, and it reads the document as right to
            // left.
            var rtl = new WatermarkPositioningVM();
            Assert.False(rtl.IsLeftToRight);
            rtl.VerticalAlignment = WatermarkVerticalAlignment.Bottom;
            // Near under right to left lands on the right edge: bottom plus near selects the
            // bottom-right cell, and a relative alignment turns absolute mode off.
            rtl.HorizontalAlignment = WatermarkHorizontalAlignment.Near;
            Assert.False(rtl.IsAbsolute);
            Assert.True(rtl.BottomRight);
            // With near on the right, the left edge of the grid is labelled far.
            Assert.Equal(ResourceSystem.GetString("WatermarkHorizontalAlignmentFarName"), rtl.LeftLabel);
        }

        [Fact]
        public void AnEditedWatermarkOfTheUserIsSavedInPlaceUnderItsName()
        {
            // The saved watermark already has its store id, so saving it again targets the
            // existing entry.
            WatermarkDefinition edited = SaveOwn("Mine");
            int count = WatermarkManager.GetManageableWatermarks().Count();
            edited.Text = "Edited";
            edited.IsBold = true;

            Assert.True(WatermarkManager.SaveWatermark(edited));

            // An unchanged count shows the save replaced the entry and did not add a second one.
            Assert.Equal(count, WatermarkManager.GetManageableWatermarks().Count());
            IReadOnlyWatermark saved = WatermarkManager.FindWatermark(edited.Id);
            Assert.Equal("Mine", saved.TicketDisplayName);
            Assert.Equal("Edited", saved.Text);
            Assert.True(saved.IsBold);
        }

        [Fact]
        public void TheSpokenOwnerOfAWatermarkFollowsItsSource()
        {
            // A saved user watermark and the shipped default give one example of each source.
            IReadOnlyWatermark mine = SaveOwn("Mine");
            IReadOnlyWatermark shipped = WatermarkManager.GetDefaultWatermarkSelection();
            Assert.Equal(WatermarkType.System, shipped.Source);
            string owner = ResourceSystem.GetString("WatermarkOwnerLabel");

            string mineText = WatermarkViewUtils.GetAccessibilityText(mine);
            // The owner label and the source label are joined by two spaces; a user's own
            // watermark gets no locked text.
            Assert.Contains(owner + "  " + ResourceSystem.GetString("WatermarkOwnerUserLabel"), mineText);
            Assert.DoesNotContain(ResourceSystem.GetString("WatermarkLockedAccessibleText"), mineText);

            string shippedText = WatermarkViewUtils.GetAccessibilityText(shipped);
            Assert.Contains(owner + "  " + ResourceSystem.GetString("WatermarkOwnerSystemLabel"), shippedText);
            // A shipped watermark's description ends with the locked text, since such watermarks
            // cannot be changed.
            Assert.EndsWith(ResourceSystem.GetString("WatermarkLockedAccessibleText"), shippedText);
        }
    }

    /// <summary>
    /// The attribute registers this test view for the first-page watermark stack, so
    /// FeatureStackFactory.Make returns it with its Items, Selection and Pick.
    /// </summary>
    [FeatureStackId(FeatureStackId.WatermarkFirstPage)]
    public class WatermarkFirstPageTestView : TestSelectionView<WatermarkData> { }
}
