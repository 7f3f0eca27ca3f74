/*
 * Tests the watermark store on a temporary folder made for each test: saving a new user watermark
 * and reading it back from the file, copying a shipped watermark with numbered names, refusing a
 * duplicate name, and limiting rename and delete to the user's own. The constructor points the
 * static store at that folder and Dispose deletes it. Shipped watermarks are always present and
 * are checked to stay unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tortadex.Common;
using Tortadex.Common.Resources;
using Tortadex.Common.WatermarkManagement;
using Tortadex.Common.WatermarkManagement.Properties;
using Tortadex.PrinterExtension.Resources;
using Xunit;

namespace PrinterExtension.Tests
{
    /// <summary>
    /// The watermark store (Tortadex.Common.WatermarkManagement.WatermarkManager): the user's own
    /// watermarks are saved, copied, renamed and deleted in a temporary folder; the shipped ones
    /// stay as they are.
    /// </summary>
    public class WatermarkManagerTests : IDisposable
    {
        /// <summary>
        /// A random folder per test instance keeps saved user watermarks apart between tests.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "watermarks-" + Guid.NewGuid().ToString("N"));

        public WatermarkManagerTests()
        {
            // Set before the store is used, since watermark names and labels may come from
            // resources.
            AppSpecificFactory.SetFactory<IResourceSystemImpl>(() => new ResourceSystemImplPE());
            WatermarkManager.UserWatermarkFolder = Path.Combine(_dir, "user");
            WatermarkManager.SharedWatermarkFolder = Path.Combine(_dir, "shared");
        }

        /// <summary>
        /// A recursive delete removes every file the test saved.
        /// </summary>
        public void Dispose()
        {
            if (Directory.Exists(_dir))
            {
                Directory.Delete(_dir, true);
            }
        }

        [Fact]
        public void NewWatermarkIsSavedAsTheUsersOwnAndKept()
        {
            // The user folder is still empty here, so this count covers only the shipped
            // watermarks and serves as the baseline.
            int shipped = WatermarkManager.GetManageableWatermarks().Count();
            WatermarkDefinition wm = new WatermarkDefinition(WatermarkManager.GetTempWatermark());
            wm.Text = "%username%";
            wm.IsDynamic = true;
            wm.HorizontalAlignment = WatermarkHorizontalAlignment.Near;
            // Offsets are in microns, so -25400 is one inch in the negative direction.
            wm.VerticalOffset = -25400;
            wm.FontColor = WatermarkFontColor.FromId("#123456");

            Assert.True(WatermarkManager.SaveWatermark(wm));

            // Read back from the file.
            WatermarkManager.UserWatermarkFolder = Path.Combine(_dir, "user");
            // The new user watermark is listed after the shipped ones, so Last finds it.
            IReadOnlyWatermark saved = WatermarkManager.GetManageableWatermarks().Last();
            Assert.Equal(shipped + 1, WatermarkManager.GetManageableWatermarks().Count());
            Assert.Equal(WatermarkType.User, saved.Source);
            Assert.False(string.IsNullOrEmpty(saved.Id));
            Assert.Equal(wm.TicketDisplayName, saved.TicketDisplayName);
            Assert.Equal("%username%", saved.Text);
            Assert.True(saved.IsDynamic);
            Assert.Same(WatermarkHorizontalAlignment.Near, saved.HorizontalAlignment);
            Assert.Equal(-25400, saved.VerticalOffset);
            // The colour round-trips through its id string.
            Assert.Equal("#123456", saved.FontColor.Id);
        }

        [Fact]
        public void CopyIsNamedAfterTheOriginalAndSavedBesideIt()
        {
            IReadOnlyWatermark shipped = WatermarkManager.GetDefaultWatermarkSelection();
            Assert.Equal(WatermarkType.System, shipped.Source);

            // A copy is named after its source with " (2)" and becomes a user watermark, even
            // before it is saved.
            IReadOnlyWatermark copy = WatermarkManager.CopyWatermark(shipped);
            Assert.Equal(shipped.TicketDisplayName + " (2)", copy.TicketDisplayName);
            Assert.Equal(WatermarkType.User, copy.Source);
            Assert.True(WatermarkManager.SaveWatermark(copy));
            // Once " (2)" is taken, the next copy numbers itself " (3)".
            Assert.Equal(shipped.TicketDisplayName + " (3)", WatermarkManager.CopyWatermark(shipped).TicketDisplayName);

            // A second watermark under a name in use is refused.
            WatermarkDefinition again = new WatermarkDefinition(WatermarkManager.CopyWatermark(shipped));
            again.TicketDisplayName = copy.TicketDisplayName;
            // Save fails because the name is already in use.
            Assert.False(WatermarkManager.SaveWatermark(again));
            // The refused save leaves the shipped default as the same instance.
            Assert.Same(shipped, WatermarkManager.GetDefaultWatermarkSelection());
        }

        [Fact]
        public void OnlyTheUsersOwnWatermarksAreRenamedAndDeleted()
        {
            // The temporary watermark is saved directly, making it the single user watermark.
            Assert.True(WatermarkManager.SaveWatermark(WatermarkManager.GetTempWatermark()));
            IReadOnlyWatermark mine = WatermarkManager.GetManageableWatermarks().Single(w => w.Source == WatermarkType.User);
            IReadOnlyWatermark shipped = WatermarkManager.GetDefaultWatermarkSelection();
            string shippedName = shipped.TicketDisplayName;
            int changes = 0;
            EventHandler onChange = (s, e) => changes++;
            WatermarkManager.WatermarksChanged += onChange;
            try
            {
                // Renaming or deleting a shipped watermark does nothing and raises no change
                // event.
                WatermarkManager.RenameWatermark(shipped, "Renamed shipped");
                WatermarkManager.DeleteWatermark(shipped);
                WatermarkManager.RenameWatermark(mine, "Renamed");
                Assert.Equal("Renamed", WatermarkManager.GetManageableWatermarks().Single(w => w.Source == WatermarkType.User).TicketDisplayName);
                WatermarkManager.DeleteWatermark(mine);
            }
            finally
            {
                WatermarkManager.WatermarksChanged -= onChange;
            }

            // Only the rename and the delete of the user's watermark counted, which gives two
            // events.
            Assert.Equal(2, changes);
            Assert.DoesNotContain(WatermarkManager.GetManageableWatermarks(), w => w.Source == WatermarkType.User);
            Assert.Equal(shippedName, WatermarkManager.GetDefaultWatermarkSelection().TicketDisplayName);
        }
    }
}
