/*
 * Tests the program's string, file and help lookups as registered in AppSpecificFactory, plus the
 * PIN check and hotkey letters that depend on them. The file test creates a culture folder beside
 * the program assembly and switches the UI culture. Dispose restores the culture and deletes that
 * folder, so later tests see neither.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Tortadex.Common;
using Tortadex.Common.Help;
using Tortadex.Common.Resources;
using Tortadex.Common.Utils;
using Tortadex.PrinterExtension.Help;
using Tortadex.PrinterExtension.Hotkeys;
using Tortadex.PrinterExtension.Resources;
using Xunit;

namespace PrinterExtension.Tests
{
    /// <summary>
    /// Strings, files and help topics as Startup registers them (ResourceSystemImplPE, HelpSystemImplPE),
    /// with the strings of 003's Resources.dll; the PIN rule and the hotkey letters that rest on them.
    /// </summary>
    public class ResourceAndHelpTests : IDisposable
    {
        private readonly CultureInfo _oldCulture = CultureInfo.CurrentUICulture;
        /// <summary>
        /// Folder of the program assembly, where per-culture subfolders are looked up.
        /// </summary>
        private readonly string _exeDir = Path.GetDirectoryName(typeof(ResourceSystemImplPE).Assembly.Location);
        /// <summary>
        /// Set only by the test that creates a culture folder, so Dispose deletes nothing
        /// otherwise.
        /// </summary>
        private string _createdDir;

        public ResourceAndHelpTests()
        {
            AppSpecificFactory.SetFactory<IResourceSystemImpl>(() => new ResourceSystemImplPE());
            AppSpecificFactory.SetFactory<IHelpSystemImpl>(() => new HelpSystemImplPE());
        }

        public void Dispose()
        {
            CultureInfo.CurrentUICulture = _oldCulture;
            if (_createdDir != null)
            {
                Directory.Delete(_createdDir, true);
            }
        }

        [Fact]
        public void StringsComeFromResourcesDllAndUnknownKeysAreEmpty()
        {
            Assert.Equal("There was a problem saving the settings.", ResourceSystem.GetString("ProblemSavingSettings"));
            // An unknown key gives an empty string rather than null or an exception.
            Assert.Equal(string.Empty, ResourceSystem.GetString("NoSuchStringKey"));
        }

        [Fact]
        public void FilesAndLocalizationFollowTheUiCultureToItsParent()
        {
            // "cy-GB" has no folder of its own, only "cy", so each lookup below has to fall back
            // to the parent culture.
            CultureInfo.CurrentUICulture = new CultureInfo("cy-GB");
            _createdDir = Path.Combine(_exeDir, "cy");
            Directory.CreateDirectory(_createdDir);
            File.WriteAllText(Path.Combine(_createdDir, "Help.chm"), "");

            Assert.Equal(Path.Combine(_exeDir, "cy", "Help.chm"), ResourceSystem.GetFilePath("Help.chm", UriKind.Absolute));
            Assert.Equal(Path.Combine("cy", "Help.chm"), ResourceSystem.GetFilePath("Help.chm", UriKind.Relative));
            // A file missing from every culture folder gives an empty path.
            Assert.Equal(string.Empty, ResourceSystem.GetFilePath("NoSuchFile.chm", UriKind.Absolute));
            Assert.Equal("cy", ResourceSystem.GetAppLocalization());
        }

        [Fact]
        public void HelpTopicWithoutDescriptionSaysItIsNotFound()
        {
            HelpTopic topic = HelpSystem.GetHelpTopic(123456);

            // The requested id is kept, and the fallback description names it.
            Assert.Equal(123456, topic.Id);
            Assert.Equal("The help topic 123456 could not be found.", topic.Description);
        }

        [Fact]
        public void PinHoldsOnlyTheDigitsTheErrorTextNames()
        {
            Assert.True(PINHelper.IsValid("0918"));
            Assert.True(PINHelper.IsValid(string.Empty));   // while it is typed
            Assert.False(PINHelper.IsValid("12a4"));
            Assert.False(PINHelper.IsValid("12 4"));
            Assert.False(PINHelper.IsValid(null));
            // The format is given the minimum and maximum PIN characters, and the resulting text
            // names the digits 0 to 9.
            Assert.Equal("The PIN may contain only the digits 0 to 9.",
                string.Format(ResourceSystem.GetString("PrintHoldPINErrorText"), PINHelper.MinimumPINCharacter, PINHelper.MaximumPINCharacter));
        }

        [Fact]
        public void EveryHotkeyIsOneLetterFromTheResources()
        {
            // Reads every public static field of HotkeyDefs. GetValue(null) works because the
            // fields are static, and the cast throws if any field is not a string.
            string[] letters = typeof(HotkeyDefs).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Select(f => (string)f.GetValue(null)).ToArray();

            // A minimum count keeps Assert.All from passing on an empty array if reflection found
            // nothing.
            Assert.True(letters.Length > 100);
            Assert.All(letters, letter => Assert.Equal(1, letter.Length));
        }
    }
}
