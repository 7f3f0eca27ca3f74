/*
 * Tests the preset store's save, load, rename, delete, export and import against an in-memory host
 * that keeps the current ticket as a string and keeps the user and factory folders under a
 * temporary directory created for each test instance. The constructor registers that one host with
 * AppSpecificFactory, so PresetManager's static calls read and replace `_host.Ticket`. Each test
 * sets a ticket, calls PresetManager, then loads presets back and reads single options out of the
 * ticket with Option. Ticket builds minimal PrintTicket XML under any keyword prefix, and Dispose
 * removes the directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Tortadex.Common;
using Tortadex.Common.Presets;
using Xunit;

namespace PrinterExtension.Tests
{
    /// <summary>
    /// The preset store (Tortadex.Common.Presets.PresetManager): save, load, rename, delete, export
    /// and import. The program's side (folders, current print ticket) is a test double of
    /// IPresetManager that keeps the ticket in memory and the folders in a temporary directory.
    /// </summary>
    public class PresetManagerTests : IDisposable
    {
        /// <summary>
        /// Framework namespace: PrintTicket, Feature and Option elements are built and searched in
        /// it.
        /// </summary>
        private const string Psf = "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework";
        /// <summary>
        /// Keyword namespace: Ticket binds whichever prefix a test chooses to it, so the same
        /// feature can be written as "psk:" or "k:".
        /// </summary>
        private const string Psk = "http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords";

        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens. xUnit builds a new instance for each
        /// test, so no two tests share preset folders.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "presets-" + Guid.NewGuid().ToString("N"));
        private readonly TicketHost _host;

        public PresetManagerTests()
        {
            // Two features by default, so a test that never sets a ticket still saves a preset
            // with content. An example is "Mine " in the name test, which saves quality Normal.
            _host = new TicketHost(_dir) { Ticket = Ticket("psk", ("JobDuplexAllDocumentsContiguously", "OneSided"), ("PageOutputQuality", "Normal")) };
            // The factory returns the same host on every call, so tickets written by PresetManager
            // are seen through `_host`.
            AppSpecificFactory.SetFactory<IPresetManager>(() => _host);
        }

        public void Dispose()
        {
            // The folder exists only once something has been written into it, and Directory.Delete
            // throws on a missing directory.
            if (Directory.Exists(_dir))
            {
                Directory.Delete(_dir, true);
            }
        }

        [Fact]
        public void SavedPresetLoadsItsSettingsOverTheCurrentOnes()
        {
            // Only the duplex feature is set, so the saved preset carries nothing about quality.
            _host.Ticket = Ticket("psk", ("JobDuplexAllDocumentsContiguously", "TwoSidedLongEdge"));
            int changes = 0;
            EventHandler onChange = (s, e) => changes++;
            // PresetsChanged is static, so the handler is removed in finally. Otherwise it would
            // keep counting in later tests and keep this instance alive.
            PresetManager.PresetsChanged += onChange;
            try
            {
                Assert.True(PresetManager.SavePreset("Duplex"));
            }
            finally
            {
                PresetManager.PresetsChanged -= onChange;
            }
            // Exactly one notification for one successful save.
            Assert.Equal(1, changes);

            // Another prefix for the same namespace still names the same feature.
            _host.Ticket = Ticket("k", ("JobDuplexAllDocumentsContiguously", "OneSided"), ("PageOutputQuality", "High"));
            // No factory file is written here, so the saved preset is the only one and Single
            // succeeds.
            PresetData preset = PresetManager.GetPresets(true).Single();
            Assert.Equal(PresetType.PRESET_USER, preset.Source);
            Assert.True(PresetManager.LoadPreset(preset));

            // Duplex comes from the preset even though the current ticket uses the "k" prefix, so
            // features are matched by namespace and not by prefix text.
            Assert.Equal("TwoSidedLongEdge", Option(_host.Ticket, "JobDuplexAllDocumentsContiguously"));
            // Quality is missing from the preset and stays at the current ticket's "High": loading
            // merges the preset over the ticket instead of replacing it.
            Assert.Equal("High", Option(_host.Ticket, "PageOutputQuality"));
        }

        [Fact]
        public void NamesAreStoredAsTypedAndMatchedAsTheDialogsCompareThem()
        {
            // Presets.cs looks the saved preset up by the typed name
            Assert.True(PresetManager.SavePreset("Mine "));
            // The trailing space is kept, so lookups by the exact typed string find the preset.
            Assert.Single(PresetManager.GetPresets(true), p => p.Name.Equals("Mine ") && p.Source == PresetType.PRESET_USER);

            // ManagePresetsDialog sees no collision between "office" and "Office" and imports "office" as it is
            _host.Ticket = Ticket("psk", ("PageOutputQuality", "Draft"));
            // "Office" is saved with Draft quality and the imported "office" carries High, so the
            // later quality check can tell them apart.
            Assert.True(PresetManager.SavePreset("Office"));
            string file = Path.Combine(_dir, "import.preset");
            new XDocument(new XElement("Presets", new XElement("Preset", new XAttribute("Name", "office"),
                XElement.Parse(Ticket("psk", ("PageOutputQuality", "High")))))).Save(file);
            // Each preset read from the file is wrapped in an ImportInfo with NoOp and an empty
            // new name.
            PresetManager.ImportPresets(PresetManager.GetPresetInfo(file).Select(p => new ImportInfo(ImportAction.NoOp, p, string.Empty)).ToList());

            List<PresetData> presets = PresetManager.GetPresets(true).ToList();
            // The import keeps both "Office" and "office", since names differing only in case are
            // distinct. Order is save order, then import order.
            Assert.Equal(new[] { "Mine ", "Office", "office" }, presets.Select(p => p.Name));
            // Skip(1) drops "Mine ". Draft then High shows that "Office" kept its own settings
            // after "office" was imported.
            Assert.Equal(new[] { "Draft", "High" }, presets.Skip(1).Select(p => LoadedQuality(p)));
        }

        [Fact]
        public void OnlyUserPresetsAreRenamedAndDeleted()
        {
            // Writes a shipped file holding one preset, "Shipped".
            WriteFactoryFile();
            Assert.True(PresetManager.SavePreset("Mine"));
            List<PresetData> presets = PresetManager.GetPresets(true).ToList();
            // The shipped preset is listed as factory even though its file claims PRESET_USER, so
            // its source comes from the folder it was read from.
            PresetData factory = presets.Single(p => p.Source == PresetType.PRESET_FACTORY);
            PresetData mine = presets.Single(p => p.Source == PresetType.PRESET_USER);

            // Renaming a factory preset is expected to leave it unchanged; only the user preset's
            // rename shows in the next list.
            PresetManager.RenamePreset(factory, "Renamed factory");
            PresetManager.RenamePreset(mine, "Renamed");
            // Factory presets are listed before user presets.
            Assert.Equal(new[] { "Shipped", "Renamed" }, PresetManager.GetPresets(true).Select(p => p.Name));

            Assert.False(PresetManager.DeletePreset(factory));
            // The user preset is fetched again by its new name, because the object from before the
            // rename still holds the old one.
            Assert.True(PresetManager.DeletePreset(PresetManager.GetPresets(false).Single(p => p.Name == "Renamed")));
            Assert.Equal(new[] { "Shipped" }, PresetManager.GetPresets(true).Select(p => p.Name));
        }

        [Fact]
        public void ImportResolvesNameCollisionsAsChosen()
        {
            _host.Ticket = Ticket("psk", ("PageOutputQuality", "Draft"));
            Assert.True(PresetManager.SavePreset("A"));
            Assert.True(PresetManager.SavePreset("B"));
            Assert.True(PresetManager.SavePreset("C"));
            string file = Path.Combine(_dir, "export.preset");
            // All three presets are exported while each holds Draft quality.
            Assert.True(PresetManager.ExportPresets(PresetManager.GetPresets(true).ToList(), file));

            // The user's presets change after the export.
            _host.Ticket = Ticket("psk", ("PageOutputQuality", "High"));
            // Saving under an existing name overwrites it: the list later still has a single A, B
            // and C, now with High.
            Assert.True(PresetManager.SavePreset("A"));
            Assert.True(PresetManager.SavePreset("B"));
            Assert.True(PresetManager.SavePreset("C"));

            List<PresetData> imported = PresetManager.GetPresetInfo(file).ToList();
            // The exported file is read back in export order, which the indexes below rely on.
            Assert.Equal(new[] { "A", "B", "C" }, imported.Select(p => p.Name));
            // The expected results are as follows. Replace overwrites stored A with the file's
            // Draft. KeepBoth adds the file's B as "B (1)" and leaves B at High. DoNotImport
            // leaves C at High and never uses "C (1)".
            PresetManager.ImportPresets(new List<ImportInfo>
            {
                new ImportInfo(ImportAction.Replace, imported[0], "A (1)"),
                new ImportInfo(ImportAction.KeepBoth, imported[1], "B (1)"),
                new ImportInfo(ImportAction.DoNotImport, imported[2], "C (1)"),
            });

            List<PresetData> presets = PresetManager.GetPresets(true).ToList();
            Assert.Equal(new[] { "A", "B", "C", "B (1)" }, presets.Select(p => p.Name));
            // Traced per name: A is replaced (Draft), B is kept (High), C is not imported (High),
            // and "B (1)" is new (Draft).
            Assert.Equal(new[] { "Draft", "High", "High", "Draft" }, presets.Select(p => LoadedQuality(p)));
        }

        [Fact]
        public void UnreadableFileImportsNothing()
        {
            string file = Path.Combine(_dir, "broken.preset");
            // Nothing else in this test creates the directory, and WriteAllText does not create
            // folders.
            Directory.CreateDirectory(_dir);
            File.WriteAllText(file, "<Presets><Preset Name=");
            // The XML is cut off mid-attribute. GetPresetInfo is expected to return an empty list
            // rather than throw.
            Assert.Empty(PresetManager.GetPresetInfo(file));
        }

        /// <summary>
        /// Clears the ticket before loading, so the option read back can only have come from the
        /// preset. If the preset lacks PageOutputQuality, Option's Single throws.
        /// </summary>
        private string LoadedQuality(PresetData preset)
        {
            _host.Ticket = Ticket("psk");
            Assert.True(PresetManager.LoadPreset(preset));
            return Option(_host.Ticket, "PageOutputQuality");
        }

        private void WriteFactoryFile()
        {
            // The host gives exactly one factory folder, and it has to be created before the file
            // can be saved into it.
            string folder = _host.GetFactoryPresetFolders().Single();
            Directory.CreateDirectory(folder);
            // A shipped file cannot add presets of the user.
            new XDocument(new XElement("Presets",
                new XElement("Preset", new XAttribute("Name", "Shipped"), new XAttribute("Source", "PRESET_USER"),
                    XElement.Parse(Ticket("psk", ("PageOutputQuality", "High")))))).Save(Path.Combine(folder, "factory.preset"));
        }

        /// <summary>
        /// For example, Ticket("k", ("PageOutputQuality", "High")) yields a PrintTicket binding
        /// xmlns:k to the keyword namespace. It holds a Feature named "k:PageOutputQuality" with an
        /// Option named "k:High". With no features it is an empty ticket.
        /// </summary>
        private static string Ticket(string prefix, params (string feature, string option)[] features)
        {
            XNamespace psf = Psf;
            return new XElement(psf + "PrintTicket",
                new XAttribute(XNamespace.Xmlns + "psf", Psf),
                new XAttribute(XNamespace.Xmlns + prefix, Psk),
                new XAttribute("version", "1"),
                features.Select(f => new XElement(psf + "Feature", new XAttribute("name", prefix + ":" + f.feature),
                    new XElement(psf + "Option", new XAttribute("name", prefix + ":" + f.option))))).ToString();
        }

        /// <summary>
        /// Matches the feature by the text after its colon, whatever the prefix, and throws if the
        /// feature is missing or repeated. The option is cut the same way: "psk:High" has its colon
        /// at index 3, giving "High".
        /// </summary>
        private static string Option(string ticket, string feature)
        {
            XNamespace psf = Psf;
            XElement match = XElement.Parse(ticket).Elements(psf + "Feature")
                .Single(f => ((string)f.Attribute("name")).EndsWith(":" + feature));
            string option = (string)match.Element(psf + "Option").Attribute("name");
            return option.Substring(option.IndexOf(':') + 1);
        }

        /// <summary>
        /// The host side PresetManager calls through AppSpecificFactory: folders under the test
        /// directory and the ticket as a plain string.
        /// </summary>
        private class TicketHost : IPresetManager
        {
            private readonly string _dir;

            public TicketHost(string dir)
            {
                _dir = dir;
            }

            public string Ticket { get; set; }

            public string GetUserPresetFolder()
            {
                return Path.Combine(_dir, "user");
            }

            public IEnumerable<string> GetFactoryPresetFolders()
            {
                return new[] { Path.Combine(_dir, "factory") };
            }

            public string GetCurrentSettings()
            {
                return Ticket;
            }

            /// <summary>
            /// Replaces the whole ticket, ignores isFactoryDefault and always reports success. Any
            /// merging seen in the tests is therefore done by PresetManager before this call.
            /// </summary>
            public bool ApplySettings(string printTicket, bool isFactoryDefault)
            {
                Ticket = printTicket;
                return true;
            }
        }
    }
}
