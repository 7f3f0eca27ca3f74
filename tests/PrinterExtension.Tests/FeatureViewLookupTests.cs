/*
 * Checks the feature view wiring without loading the view classes. It scans the built
 * PrinterExtension.dll's metadata for types that carry FeatureStackIdAttribute and reads the id
 * out of each attribute blob. It pulls the placed ids out of source text with regular expressions,
 * finding the source files by walking up from this test file's build-time path to the folder that
 * holds PrinterClients.sln. It then requires that each id is claimed by one class, that each view
 * is placed by CollectionDefinitions or as an AdvancedLayout sub-feature, and that each
 * sub-feature has a view.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Tortadex.Common.Features;
using Xunit;

namespace PrinterExtension.Tests
{
    /// <summary>
    /// The window's collections (CollectionDefinitions) name FeatureStackIds; FeatureStackFactory makes
    /// the class of PrinterExtension.exe tagged [FeatureStackId(id)] for each. The view classes derive
    /// from WPF controls and cannot be loaded here, so the tags are read from the program's metadata,
    /// and the ids CollectionDefinitions places (its static tables build WPF types) from its source.
    /// </summary>
    public class FeatureViewLookupTests
    {
        [Fact]
        public void EveryFeatureViewHasItsOwnIdAndIsPlaced()
        {
            Dictionary<FeatureStackId, List<string>> views = ViewsById();
            var placed = new HashSet<FeatureStackId>(IdsIn(SourceFile("004_TortadexPrinterExtension", "src", "CollectionDefinitions.cs")));
            string advancedLayout = File.ReadAllText(SourceFile("004_TortadexPrinterExtension", "src", "Features", "AdvancedLayout", "AdvancedLayoutView.xaml.cs"));
            // Ids added through AddSubFeature in the advanced layout are placed there rather than
            // in CollectionDefinitions, so they also count as placed.
            var items = Regex.Matches(advancedLayout, @"AddSubFeature\(FeatureStackId\.(\w+)\)").Select(m => Enum.Parse<FeatureStackId>(m.Groups[1].Value)).ToList();

            // The lower bound catches a scan that finds nothing, which would otherwise let the
            // checks below pass with nothing to check.
            Assert.True(views.Count > 100, "views found: " + views.Count);
            // Lists each id that has more than one tagged class, so a failure names the clashing
            // classes.
            Assert.Empty(views.Where(v => v.Value.Count > 1).Select(v => v.Key + ": " + string.Join(", ", v.Value)));
            Assert.DoesNotContain(views.Keys, id => !placed.Contains(id) && !items.Contains(id));
            Assert.All(items, id => Assert.True(views.ContainsKey(id), id + " has no view"));
        }

        /// <summary>
        /// The FeatureStackIds CollectionDefinitions places, in source order.
        /// </summary>
        private static IEnumerable<FeatureStackId> IdsIn(string sourceFile)
        {
            // Each occurrence of FeatureStackId.Name counts, duplicates included. Enum.Parse
            // throws for a name the enum lacks, which fails the test.
            return Regex.Matches(File.ReadAllText(sourceFile), @"FeatureStackId\.(\w+)").Select(m => Enum.Parse<FeatureStackId>(m.Groups[1].Value)).ToList();
        }

        /// <summary>
        /// id -> the classes of PrinterExtension.dll tagged with it, as FeatureStackFactory looks them up.
        /// </summary>
        private static Dictionary<FeatureStackId, List<string>> ViewsById()
        {
            var views = new Dictionary<FeatureStackId, List<string>>();
            using (var stream = File.OpenRead(Path.Combine(AppContext.BaseDirectory, "PrinterExtension.dll")))
            using (var pe = new PEReader(stream))
            {
                MetadataReader md = pe.GetMetadataReader();
                foreach (TypeDefinitionHandle handle in md.TypeDefinitions)
                {
                    TypeDefinition type = md.GetTypeDefinition(handle);
                    foreach (CustomAttribute attribute in type.GetCustomAttributes().Select(md.GetCustomAttribute))
                    {
                        // An attribute whose constructor is a MemberReference comes from another
                        // assembly. Attributes defined in this assembly have MethodDefinition
                        // constructors and are skipped.
                        if (attribute.Constructor.Kind != HandleKind.MemberReference)
                        {
                            continue;
                        }
                        EntityHandle parent = md.GetMemberReference((MemberReferenceHandle)attribute.Constructor).Parent;
                        // The match is by type name alone, not by namespace.
                        if (parent.Kind != HandleKind.TypeReference || md.GetString(md.GetTypeReference((TypeReferenceHandle)parent).Name) != nameof(FeatureStackIdAttribute))
                        {
                            continue;
                        }
                        BlobReader value = md.GetBlobReader(attribute.Value);
                        value.ReadUInt16(); // prolog
                        // The first fixed argument is the id, read as a 32-bit enum value. Any
                        // second argument, such as a FeatureStackLevel, is ignored.
                        var id = (FeatureStackId)value.ReadInt32();
                        if (!views.ContainsKey(id))
                        {
                            views[id] = new List<string>();
                        }
                        // Nested types have an empty namespace in metadata, so they show as
                        // ".Name".
                        views[id].Add(md.GetString(type.Namespace) + "." + md.GetString(type.Name));
                    }
                }
            }
            return views;
        }

        private static string SourceFile(params string[] parts)
        {
            // Walks up from the test source's folder until a folder holds PrinterClients.sln, then
            // joins the parts below it. This needs the source tree to be present where the tests
            // run.
            var dir = new DirectoryInfo(Path.GetDirectoryName(ThisFile()));
            while (!File.Exists(Path.Combine(dir.FullName, "PrinterClients.sln")))
            {
                dir = dir.Parent;
            }
            return Path.Combine(new[] { dir.FullName }.Concat(parts).ToArray());
        }

        /// <summary>
        /// CallerFilePath fills in this source file's path as it was recorded at build time.
        /// </summary>
        private static string ThisFile([CallerFilePath] string path = "")
        {
            return path;
        }
    }
}
