using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.Common.WatermarkManagement.Properties;

namespace Tortadex.Common.WatermarkManagement
{
    /// <summary>
    /// Keeps the watermarks a user can choose and manage, by owner: the watermarks shipped with
    /// the program (System), those an administrator placed in the shared watermark folder
    /// (Admin, or the owner the file names) and the user's own (User), which are stored per user
    /// and are the only ones that can be changed. Watermarks of other owners are copied and the
    /// copy saved as the user's own. WatermarksChanged is raised after every change.
    ///
    /// A watermark file is XML: a Watermarks root holding one Watermark element per watermark,
    /// its settings as attributes (offsets in microns, colour as #RRGGBB).
    /// </summary>
    public static class WatermarkManager
    {
        /// <summary>
        /// Name of the watermark file in the user's and in the shared watermark folder.
        /// </summary>
        public const string WatermarkFileName = "Watermarks.xml";

        private const string FolderName = "PrtExtWatermarks";
        private const string WatermarksElement = "Watermarks";
        private const string WatermarkElement = "Watermark";

        private static readonly object _lock = new object();
        private static string _userFolder;
        private static string _sharedFolder;
        private static List<WatermarkDefinition> _system;
        private static List<WatermarkDefinition> _shared;
        private static List<WatermarkDefinition> _user;

        /// <summary>
        /// Raised after a watermark was saved, deleted or renamed.
        /// </summary>
        public static event EventHandler WatermarksChanged;

        /// <summary>
        /// Folder of the user's own watermarks (in the user's local application data).
        /// </summary>
        public static string UserWatermarkFolder
        {
            get
            {
                return _userFolder ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), FolderName);
            }
            set
            {
                lock (_lock)
                {
                    _userFolder = value;
                    _user = null;
                }
            }
        }

        /// <summary>
        /// Folder of the watermarks an administrator provides for every user (read only here).
        /// </summary>
        public static string SharedWatermarkFolder
        {
            get
            {
                return _sharedFolder ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), FolderName);
            }
            set
            {
                lock (_lock)
                {
                    _sharedFolder = value;
                    _shared = null;
                }
            }
        }

        /// <summary>
        /// Every watermark the user can choose: shipped, shared, then the user's own.
        /// </summary>
        public static IEnumerable<IReadOnlyWatermark> GetManageableWatermarks()
        {
            lock (_lock)
            {
                return AllWatermarks().Cast<IReadOnlyWatermark>().ToList();
            }
        }

        /// <summary>
        /// The watermark with this id, or null.
        /// </summary>
        public static IReadOnlyWatermark FindWatermark(string id)
        {
            lock (_lock)
            {
                return AllWatermarks().FirstOrDefault(w => w.Id == id);
            }
        }

        /// <summary>
        /// The watermark shown before the user picks one: the first one that can be chosen, or a
        /// new one when there is none.
        /// </summary>
        public static IReadOnlyWatermark GetDefaultWatermarkSelection()
        {
            IReadOnlyWatermark first = GetManageableWatermarks().FirstOrDefault();
            return first ?? GetTempWatermark();
        }

        /// <summary>
        /// A new, unsaved watermark of the user with default settings and a name no other
        /// watermark has.
        /// </summary>
        public static IReadOnlyWatermark GetTempWatermark()
        {
            WatermarkDefinition wm = CreateDefault(null, WatermarkType.User, WatermarkTicketDisplayName.Default, WatermarkText.Default, false);
            wm.TicketDisplayName = GetUniqueName(wm.TicketDisplayName, false);
            return wm;
        }

        /// <summary>
        /// An unsaved copy of a watermark, owned by the user and named after the original.
        /// </summary>
        public static IReadOnlyWatermark CopyWatermark(IReadOnlyWatermark wm)
        {
            WatermarkDefinition copy = new WatermarkDefinition(wm);
            copy.Id = null;
            copy.Source = WatermarkType.User;
            copy.IsUnknown = false;
            copy.TicketDisplayName = GetUniqueName(wm.TicketDisplayName, true);
            return copy;
        }

        /// <summary>
        /// Stores a watermark as the user's own: a user watermark with the same id takes the new
        /// settings, anything else (new, copied, not owned by the user) is added with a new id.
        /// Fails when the name is empty or another watermark has it.
        /// </summary>
        public static bool SaveWatermark(IReadOnlyWatermark wm)
        {
            if (wm == null)
            {
                return false;
            }
            string name = (wm.TicketDisplayName ?? string.Empty).Trim();
            if (name.Length == 0 || !WatermarkTicketDisplayName.IsValidObject(name))
            {
                return false;
            }
            return ChangeUserWatermarks(() =>
            {
                WatermarkDefinition stored = UserWatermarks().FirstOrDefault(w => wm.Id != null && w.Id == wm.Id);
                if (AllWatermarks().Any(w => w != stored && !w.IsUnknown && w.TicketDisplayName == name))
                {
                    Log.Msg(LogLevel.Warning, "A watermark named {0} exists already.", name);
                    return false;
                }
                if (stored == null)
                {
                    stored = new WatermarkDefinition();
                    stored.Id = Guid.NewGuid().ToString("B");
                    stored.Source = WatermarkType.User;
                    _user.Add(stored);
                }
                stored.CopySettingsFrom(wm);
                stored.TicketDisplayName = name;
                stored.IsUnknown = false;
                return true;
            }, "Cannot save watermark {0}", name);
        }

        /// <summary>
        /// Deletes one of the user's own watermarks; others cannot be deleted.
        /// </summary>
        public static void DeleteWatermark(IReadOnlyWatermark wm)
        {
            if (wm == null || wm.Source != WatermarkType.User)
            {
                return;
            }
            ChangeUserWatermarks(() => UserWatermarks().RemoveAll(w => w.Id == wm.Id) > 0, "Cannot delete watermark {0}", wm.TicketDisplayName);
        }

        /// <summary>
        /// Renames one of the user's own watermarks; others keep their names.
        /// </summary>
        public static void RenameWatermark(IReadOnlyWatermark wm, string newName)
        {
            newName = (newName ?? string.Empty).Trim();
            if (wm == null || wm.Source != WatermarkType.User || newName.Length == 0 || !WatermarkTicketDisplayName.IsValidObject(newName))
            {
                return;
            }
            ChangeUserWatermarks(() =>
            {
                WatermarkDefinition stored = UserWatermarks().FirstOrDefault(w => w.Id == wm.Id);
                if (stored != null)
                {
                    stored.TicketDisplayName = newName;
                }
                return stored != null;
            }, "Cannot rename watermark {0}", wm.TicketDisplayName);
        }

        #region Store

        /// <summary>
        /// Makes a change to the user's watermarks under the lock and writes them when the change
        /// reports one, then raises WatermarksChanged. When it fails, the user's watermarks are read
        /// again from the file on next use.
        /// </summary>
        private static bool ChangeUserWatermarks(Func<bool> change, string failure, string name)
        {
            try
            {
                lock (_lock)
                {
                    if (!change())
                    {
                        return false;
                    }
                    WriteUserWatermarks();
                }
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Error, ex, failure, name);
                lock (_lock)
                {
                    _user = null;
                }
                return false;
            }
            OnWatermarksChanged();
            return true;
        }

        private static IEnumerable<WatermarkDefinition> AllWatermarks()
        {
            return SystemWatermarks().Concat(SharedWatermarks()).Concat(UserWatermarks());
        }

        private static List<WatermarkDefinition> SystemWatermarks()
        {
            if (_system == null)
            {
                _system = new List<WatermarkDefinition>
                {
                    CreateDefault("System.Confidential", WatermarkType.System, ResourceSystem.GetString("WatermarkConfidentialName"), ResourceSystem.GetString("WatermarkConfidentialText"), false),
                    CreateDefault("System.Draft", WatermarkType.System, ResourceSystem.GetString("WatermarkDraftName"), ResourceSystem.GetString("WatermarkDraftText"), false),
                    CreateDefault("System.DateTime", WatermarkType.System, ResourceSystem.GetString("WatermarkDateTimeName"), ResourceSystem.GetString("WatermarkDateTimeText"), true),
                    CreateDefault("System.Username", WatermarkType.System, ResourceSystem.GetString("WatermarkUsernameName"), ResourceSystem.GetString("WatermarkUsernameText"), true),
                };
            }
            return _system;
        }

        private static List<WatermarkDefinition> SharedWatermarks()
        {
            if (_shared == null)
            {
                _shared = new List<WatermarkDefinition>();
                try
                {
                    // Whatever owner the shared file names, its watermarks are not the user's own.
                    foreach (WatermarkDefinition wm in ReadWatermarkFile(Path.Combine(SharedWatermarkFolder, WatermarkFileName), WatermarkType.Admin))
                    {
                        if (wm.Source == WatermarkType.User)
                        {
                            wm.Source = WatermarkType.Admin;
                        }
                        _shared.Add(wm);
                    }
                }
                catch (Exception ex)
                {
                    Log.Exception(LogLevel.Warning, ex, "Cannot read the shared watermarks");
                }
            }
            return _shared;
        }

        private static List<WatermarkDefinition> UserWatermarks()
        {
            if (_user == null)
            {
                List<WatermarkDefinition> user = new List<WatermarkDefinition>();
                try
                {
                    user.AddRange(ReadWatermarkFile(Path.Combine(UserWatermarkFolder, WatermarkFileName), WatermarkType.User));
                    user.ForEach(w => w.Source = WatermarkType.User);
                }
                catch (Exception ex)
                {
                    Log.Exception(LogLevel.Warning, ex, "Cannot read the user's watermarks");
                }
                _user = user;
            }
            return _user;
        }

        private static void WriteUserWatermarks()
        {
            Directory.CreateDirectory(UserWatermarkFolder);
            XElement root = new XElement(WatermarksElement, _user.Select(ToXml));
            new XDocument(root).Save(Path.Combine(UserWatermarkFolder, WatermarkFileName));
        }

        private static List<WatermarkDefinition> ReadWatermarkFile(string file, WatermarkType defaultSource)
        {
            List<WatermarkDefinition> watermarks = new List<WatermarkDefinition>();
            if (!File.Exists(file))
            {
                return watermarks;
            }
            XDocument doc = XDocument.Load(file);
            if (doc.Root == null || doc.Root.Name != WatermarksElement)
            {
                return watermarks;
            }
            foreach (XElement element in doc.Root.Elements(WatermarkElement))
            {
                WatermarkDefinition wm = FromXml(element, defaultSource);
                if (wm != null)
                {
                    watermarks.Add(wm);
                }
            }
            return watermarks;
        }

        private static XElement ToXml(WatermarkDefinition wm)
        {
            return new XElement(WatermarkElement,
                new XAttribute("Id", wm.Id ?? string.Empty),
                new XAttribute("Source", wm.Source.ToString()),
                new XAttribute("Name", wm.TicketDisplayName ?? string.Empty),
                new XAttribute("Text", wm.Text ?? string.Empty),
                new XAttribute("FontName", wm.FontName ?? string.Empty),
                new XAttribute("FontSize", wm.FontSize),
                new XAttribute("FontColor", (wm.FontColor != null) ? wm.FontColor.Id : WatermarkFontColor.Default.Id),
                new XAttribute("Transparency", wm.Transparency),
                new XAttribute("Bold", wm.IsBold),
                new XAttribute("Italic", wm.IsItalic),
                new XAttribute("Strikeout", wm.IsStrikeout),
                new XAttribute("Underline", wm.IsUnderline),
                new XAttribute("Outline", wm.IsOutline),
                new XAttribute("HorizontalAlignment", (wm.HorizontalAlignment ?? WatermarkHorizontalAlignment.Default).Id),
                new XAttribute("HorizontalOffset", wm.HorizontalOffset),
                new XAttribute("VerticalAlignment", (wm.VerticalAlignment ?? WatermarkVerticalAlignment.Default).Id),
                new XAttribute("VerticalOffset", wm.VerticalOffset),
                new XAttribute("Orientation", (wm.Orientation ?? WatermarkOrientation.Default).Id),
                new XAttribute("Angle", wm.Angle),
                new XAttribute("Layering", (wm.Layering ?? WatermarkLayering.Default).Id),
                new XAttribute("Dynamic", wm.IsDynamic));
        }

        /// <summary>
        /// A watermark read from a file; settings that are missing or out of range take their
        /// defaults. Null without an id or a name.
        /// </summary>
        private static WatermarkDefinition FromXml(XElement e, WatermarkType defaultSource)
        {
            string id = (string)e.Attribute("Id");
            string name = (string)e.Attribute("Name");
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(name))
            {
                return null;
            }
            WatermarkType source;
            if (!Enum.TryParse((string)e.Attribute("Source"), out source) || !Enum.IsDefined(typeof(WatermarkType), source))
            {
                source = defaultSource;
            }
            WatermarkDefinition wm = CreateDefault(id, source, name, (string)e.Attribute("Text") ?? WatermarkText.Default, (bool?)e.Attribute("Dynamic") ?? false);
            string fontName = (string)e.Attribute("FontName");
            if (WatermarkFontName.IsValidObject(fontName))
            {
                wm.FontName = fontName;
            }
            wm.FontSize = ReadInt(e, "FontSize", WatermarkFontSize.IsValidObject, wm.FontSize);
            wm.FontColor = WatermarkFontColor.FromId((string)e.Attribute("FontColor")) ?? wm.FontColor;
            wm.Transparency = ReadInt(e, "Transparency", WatermarkTransparency.IsValidObject, wm.Transparency);
            wm.IsBold = (bool?)e.Attribute("Bold") ?? false;
            wm.IsItalic = (bool?)e.Attribute("Italic") ?? false;
            wm.IsStrikeout = (bool?)e.Attribute("Strikeout") ?? false;
            wm.IsUnderline = (bool?)e.Attribute("Underline") ?? false;
            wm.IsOutline = (bool?)e.Attribute("Outline") ?? false;
            wm.HorizontalAlignment = WatermarkHorizontalAlignment.FromId((string)e.Attribute("HorizontalAlignment")) ?? wm.HorizontalAlignment;
            wm.HorizontalOffset = ReadInt(e, "HorizontalOffset", WatermarkHorizontalOffset.IsValidObject, wm.HorizontalOffset);
            wm.VerticalAlignment = WatermarkVerticalAlignment.FromId((string)e.Attribute("VerticalAlignment")) ?? wm.VerticalAlignment;
            wm.VerticalOffset = ReadInt(e, "VerticalOffset", WatermarkVerticalOffset.IsValidObject, wm.VerticalOffset);
            wm.Orientation = WatermarkOrientation.FromId((string)e.Attribute("Orientation")) ?? wm.Orientation;
            wm.Angle = ReadInt(e, "Angle", WatermarkAngle.IsValidObject, wm.Angle);
            wm.Layering = WatermarkLayering.FromId((string)e.Attribute("Layering")) ?? wm.Layering;
            return wm;
        }

        private static int ReadInt(XElement e, string attribute, Func<object, bool> isValid, int defaultValue)
        {
            int value;
            if (int.TryParse((string)e.Attribute(attribute), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) && isValid(value))
            {
                return value;
            }
            return defaultValue;
        }

        private static WatermarkDefinition CreateDefault(string id, WatermarkType source, string name, string text, bool isDynamic)
        {
            return new WatermarkDefinition
            {
                Id = id,
                Source = source,
                TicketDisplayName = name,
                Text = text,
                FontName = WatermarkFontName.Default,
                FontSize = WatermarkFontSize.Default,
                FontColor = WatermarkFontColor.Default,
                Transparency = WatermarkTransparency.Default,
                HorizontalAlignment = WatermarkHorizontalAlignment.Default,
                HorizontalOffset = WatermarkHorizontalOffset.Default,
                VerticalAlignment = WatermarkVerticalAlignment.Default,
                VerticalOffset = WatermarkVerticalOffset.Default,
                Orientation = WatermarkOrientation.Default,
                Angle = WatermarkAngle.Default,
                Layering = WatermarkLayering.Default,
                IsDynamic = isDynamic
            };
        }

        /// <summary>
        /// The name itself when no watermark has it (and always is false), else the name followed
        /// by the first free number: "name (2)", "name (3)", ...
        /// </summary>
        private static string GetUniqueName(string name, bool always)
        {
            name = (name ?? string.Empty).Trim();
            List<string> names;
            lock (_lock)
            {
                names = AllWatermarks().Select(w => w.TicketDisplayName).ToList();
            }
            if (!always && !names.Contains(name))
            {
                return name;
            }
            for (int n = 2; ; n++)
            {
                string suffix = string.Format(CultureInfo.CurrentCulture, " ({0})", n);
                string baseName = (name.Length + suffix.Length > WatermarkTicketDisplayName.MaxLength)
                    ? name.Remove(WatermarkTicketDisplayName.MaxLength - suffix.Length) : name;
                if (!names.Contains(baseName + suffix))
                {
                    return baseName + suffix;
                }
            }
        }

        private static void OnWatermarksChanged()
        {
            EventHandler handler = WatermarksChanged;
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }

        #endregion
    }
}
