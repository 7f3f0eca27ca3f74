using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using Tortadex.Common.Diagnostics;
using Tortadex.Common.Resources;

namespace Tortadex.Common.Presets
{
    /// <summary>
    /// Keeps the named presets (sets of print settings): the presets shipped with the program
    /// (factory, igDesign, macro) and the current user's own presets. Loads a preset into the
    /// current settings, saves the current settings as a user preset, and deletes, renames,
    /// exports and imports user presets. Where presets live and how the settings are read and
    /// applied comes from the IPresetManager the program registers.
    ///
    /// A preset file (*.preset) is XML: a Presets root holding Preset elements, each with a Name
    /// (or, in shipped files, a NameKey resolved through the resource system) and a Source
    /// attribute, and the preset's print ticket as its child element. The user's presets are kept
    /// in one such file in the user's preset folder; export writes the same format.
    /// </summary>
    public static class PresetManager
    {
        /// <summary>
        /// File in the user's preset folder that holds the user's presets.
        /// </summary>
        public const string UserPresetFileName = "UserPresets.preset";

        private const string PresetFilePattern = "*.preset";
        private const string PresetsElement = "Presets";
        private const string PresetElement = "Preset";
        private const string NameAttribute = "Name";
        private const string NameKeyAttribute = "NameKey";
        private const string SourceAttribute = "Source";
        private const string FactoryDefaultAttribute = "FactoryDefault";
        private const ushort MaxPresetNameLength = 64;

        private static readonly object _lock = new object();
        private static List<PresetData> _presets;

        /// <summary>
        /// Raised after the stored presets changed (save, delete, rename, import).
        /// </summary>
        public static event EventHandler PresetsChanged;

        private static IPresetManager Impl
        {
            get { return AppSpecificFactory.Make<IPresetManager>(); }
        }

        /// <summary>
        /// All presets: first the shipped ones, then the user's. With refresh the stores are read
        /// again, otherwise the list read last is returned.
        /// </summary>
        public static ReadOnlyCollection<PresetData> GetPresets(bool refresh)
        {
            lock (_lock)
            {
                if (refresh || _presets == null)
                {
                    List<PresetData> presets = new List<PresetData>();
                    presets.AddRange(ReadFactoryPresets());
                    try
                    {
                        presets.AddRange(ReadUserPresets());
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(LogLevel.Warning, ex, "Cannot read the user's presets");
                    }
                    _presets = presets;
                }
                return new ReadOnlyCollection<PresetData>(_presets.ToList());
            }
        }

        /// <summary>
        /// The presets held in a preset file (for import). Empty when the file cannot be read.
        /// </summary>
        public static IEnumerable<PresetData> GetPresetInfo(string file)
        {
            try
            {
                // Only a shipped preset holds the factory defaults.
                List<PresetData> presets = ReadPresetFile(file, PresetType.PRESET_USER).ToList();
                presets.ForEach(p => p.IsFactoryDefault = false);
                return presets;
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Warning, ex, "Cannot read presets from {0}", file);
                return new List<PresetData>();
            }
        }

        /// <summary>
        /// Puts the preset's settings into the current print settings: every setting the preset
        /// holds replaces the current one of the same name; the others stay.
        /// </summary>
        public static bool LoadPreset(PresetData preset)
        {
            if (preset == null)
            {
                return false;
            }
            try
            {
                PresetData known = (preset.Settings != null) ? preset
                    : GetPresets(false).FirstOrDefault(p => p.Name == preset.Name && p.Source == preset.Source);
                string settings = (known != null) ? known.Settings : null;
                if (string.IsNullOrEmpty(settings))
                {
                    Log.Msg(LogLevel.Warning, "Preset {0} holds no settings.", preset.Name);
                    return false;
                }
                IPresetManager impl = Impl;
                string merged = MergeSettings(impl.GetCurrentSettings(), settings);
                return impl.ApplySettings(merged, known.IsFactoryDefault);
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Error, ex, "Cannot load preset {0}", preset.Name);
                return false;
            }
        }

        /// <summary>
        /// Saves the current print settings as the user preset of that name.
        /// </summary>
        public static bool SavePreset(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            return ChangeUserPresets(user =>
            {
                string settings = Impl.GetCurrentSettings();
                if (string.IsNullOrEmpty(settings))
                {
                    Log.Msg(LogLevel.Warning, "No current settings to save as preset {0}.", name);
                    return false;
                }
                StoreUserPreset(user, name, settings);
                return true;
            }, "Cannot save preset {0}", name);
        }

        /// <summary>
        /// Deletes a user preset. Shipped presets cannot be deleted.
        /// </summary>
        public static bool DeletePreset(PresetData preset)
        {
            if (preset == null || preset.Source != PresetType.PRESET_USER)
            {
                return false;
            }
            return ChangeUserPresets(user => user.RemoveAll(p => p.Name == preset.Name) > 0, "Cannot delete preset {0}", preset.Name);
        }

        /// <summary>
        /// Renames a user preset. Shipped presets keep their names.
        /// </summary>
        public static void RenamePreset(PresetData preset, string newName)
        {
            if (preset == null || preset.Source != PresetType.PRESET_USER || string.IsNullOrEmpty(newName))
            {
                return;
            }
            ChangeUserPresets(user =>
            {
                PresetData stored = user.FirstOrDefault(p => p.Name == preset.Name);
                if (stored != null)
                {
                    stored.Name = newName;
                }
                return stored != null;
            }, "Cannot rename preset {0}", preset.Name);
        }

        /// <summary>
        /// Writes the given presets into one preset file.
        /// </summary>
        public static bool ExportPresets(List<PresetData> presets, string file)
        {
            try
            {
                List<PresetData> toExport = new List<PresetData>();
                foreach (PresetData preset in presets.Where(p => p != null))
                {
                    PresetData known = (preset.Settings != null) ? preset
                        : GetPresets(false).FirstOrDefault(p => p.Name == preset.Name && p.Source == preset.Source);
                    if (known == null || string.IsNullOrEmpty(known.Settings))
                    {
                        Log.Msg(LogLevel.Warning, "Preset {0} holds no settings.", preset.Name);
                        return false;
                    }
                    toExport.Add(known);
                }
                if (toExport.Count == 0)
                {
                    return false;
                }
                WritePresetFile(file, toExport);
                return true;
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Error, ex, "Cannot export presets to {0}", file);
                return false;
            }
        }

        /// <summary>
        /// Adds imported presets to the user's presets. NoOp and Replace store a preset under its
        /// own name (replacing a user preset of that name), KeepBoth under NewPresetName, and
        /// DoNotImport skips it.
        /// </summary>
        public static void ImportPresets(List<ImportInfo> importList)
        {
            ChangeUserPresets(user =>
            {
                bool changed = false;
                foreach (ImportInfo info in importList.Where(i => i != null && i.Preset != null))
                {
                    if (info.Action == ImportAction.DoNotImport || string.IsNullOrEmpty(info.Preset.Settings))
                    {
                        continue;
                    }
                    string name = (info.Action == ImportAction.KeepBoth) ? info.NewPresetName : info.Preset.Name;
                    if (string.IsNullOrEmpty(name))
                    {
                        continue;
                    }
                    StoreUserPreset(user, name, info.Preset.Settings);
                    changed = true;
                }
                return changed;
            }, "Cannot import presets");
        }

        /// <summary>
        /// Longest preset name allowed.
        /// </summary>
        public static ushort GetMaxPresetNameLength()
        {
            return MaxPresetNameLength;
        }

        #region Settings

        /// <summary>
        /// Puts the items (features, parameters, properties) of the preset's print ticket into the
        /// current print ticket, each replacing the current item of the same kind and name.
        /// </summary>
        internal static string MergeSettings(string current, string preset)
        {
            if (string.IsNullOrEmpty(current))
            {
                return preset;
            }
            XElement currentRoot = XElement.Parse(current);
            XElement presetRoot = XElement.Parse(preset);

            // The item names are qualified names, so their prefixes must stay declared.
            foreach (XAttribute ns in presetRoot.Attributes().Where(a => a.IsNamespaceDeclaration))
            {
                if (currentRoot.Attribute(ns.Name) == null)
                {
                    currentRoot.Add(new XAttribute(ns));
                }
            }
            foreach (XElement item in presetRoot.Elements())
            {
                XName itemName = GetItemName(item);
                if (itemName != null)
                {
                    currentRoot.Elements().Where(e => e.Name == item.Name && GetItemName(e) == itemName).Remove();
                }
                currentRoot.Add(new XElement(item));
            }
            return currentRoot.ToString(SaveOptions.DisableFormatting);
        }

        private static XName GetItemName(XElement item)
        {
            string name = (string)item.Attribute("name");
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            int colon = name.IndexOf(':');
            if (colon < 0)
            {
                return XName.Get(name);
            }
            XNamespace ns = item.GetNamespaceOfPrefix(name.Substring(0, colon)) ?? XNamespace.None;
            return ns + name.Substring(colon + 1);
        }

        #endregion

        #region Storage

        /// <summary>
        /// Makes a change to the user's presets under the lock and writes them when the change
        /// reports one, then raises PresetsChanged. A failure is logged and reported as false.
        /// </summary>
        private static bool ChangeUserPresets(Func<List<PresetData>, bool> change, string failure, params object[] args)
        {
            try
            {
                lock (_lock)
                {
                    List<PresetData> user = ReadUserPresets();
                    if (!change(user))
                    {
                        return false;
                    }
                    WriteUserPresets(user);
                }
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Error, ex, failure, args);
                return false;
            }
            OnPresetsChanged();
            return true;
        }

        private static void StoreUserPreset(List<PresetData> user, string name, string settings)
        {
            PresetData stored = user.FirstOrDefault(p => p.Name == name);
            if (stored == null)
            {
                stored = new PresetData(name, PresetType.PRESET_USER);
                user.Add(stored);
            }
            stored.Settings = settings;
        }

        private static string UserPresetFile
        {
            get { return Path.Combine(Impl.GetUserPresetFolder(), UserPresetFileName); }
        }

        private static List<PresetData> ReadUserPresets()
        {
            string file = UserPresetFile;
            if (!File.Exists(file))
            {
                return new List<PresetData>();
            }
            // Whatever the file says, these are the user's own presets.
            List<PresetData> presets = ReadPresetFile(file, PresetType.PRESET_USER).ToList();
            presets.ForEach(p => { p.Source = PresetType.PRESET_USER; p.IsFactoryDefault = false; });
            return presets;
        }

        private static void WriteUserPresets(List<PresetData> presets)
        {
            WritePresetFile(UserPresetFile, presets);
        }

        private static List<PresetData> ReadFactoryPresets()
        {
            List<PresetData> presets = new List<PresetData>();
            IEnumerable<string> folders = Impl.GetFactoryPresetFolders() ?? Enumerable.Empty<string>();
            foreach (string folder in folders.Where(Directory.Exists))
            {
                foreach (string file in Directory.GetFiles(folder, PresetFilePattern).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
                {
                    try
                    {
                        foreach (PresetData preset in ReadPresetFile(file, PresetType.PRESET_FACTORY))
                        {
                            // Shipped presets are never the user's own.
                            if (preset.Source == PresetType.PRESET_USER)
                            {
                                preset.Source = PresetType.PRESET_FACTORY;
                            }
                            presets.Add(preset);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(LogLevel.Warning, ex, "Cannot read presets from {0}", file);
                    }
                }
            }
            return presets;
        }

        private static IEnumerable<PresetData> ReadPresetFile(string file, PresetType defaultSource)
        {
            XDocument doc = XDocument.Load(file);
            if (doc.Root == null || doc.Root.Name != PresetsElement)
            {
                yield break;
            }
            foreach (XElement element in doc.Root.Elements(PresetElement))
            {
                XElement ticket = element.Elements().FirstOrDefault();
                string name = (string)element.Attribute(NameAttribute);
                string nameKey = (string)element.Attribute(NameKeyAttribute);
                if (string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(nameKey))
                {
                    name = ResourceSystem.GetString(nameKey);
                }
                if (string.IsNullOrEmpty(name) || ticket == null)
                {
                    continue;
                }
                PresetType source;
                if (!Enum.TryParse((string)element.Attribute(SourceAttribute), out source) || !Enum.IsDefined(typeof(PresetType), source))
                {
                    source = defaultSource;
                }
                yield return new PresetData(name, source)
                {
                    FilePath = file,
                    Settings = ticket.ToString(SaveOptions.DisableFormatting),
                    IsFactoryDefault = (bool?)element.Attribute(FactoryDefaultAttribute) ?? false
                };
            }
        }

        private static void WritePresetFile(string file, IEnumerable<PresetData> presets)
        {
            XElement root = new XElement(PresetsElement,
                presets.Select(p => new XElement(PresetElement,
                    new XAttribute(NameAttribute, p.Name),
                    new XAttribute(SourceAttribute, SourceName(p.Source)),
                    XElement.Parse(p.Settings))));
            string folder = Path.GetDirectoryName(Path.GetFullPath(file));
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            new XDocument(root).Save(file);
        }

        private static string SourceName(PresetType source)
        {
            switch (source)
            {
                case PresetType.PRESET_FACTORY: return "PRESET_FACTORY";
                case PresetType.PRESET_IGDESIGN: return "PRESET_IGDESIGN";
                case PresetType.PRESET_MACRO: return "PRESET_MACRO";
                default: return "PRESET_USER";
            }
        }

        private static void OnPresetsChanged()
        {
            EventHandler handler = PresetsChanged;
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }

        #endregion
    }
}
