/*
 * Holds the fixed list of fifteen named watermark text colours and maps "#RRGGBB" ids to entries.
 * FromId returns the listed entry when the id matches one without regard to case. Otherwise it
 * builds an unnamed entry whose id and name are both the upper-cased value. IsValidObject checks
 * any BaseData id against the same pattern, so custom colours pass as well as listed ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;

namespace Tortadex.Common.WatermarkManagement.Properties
{
    /// <summary>
    /// Text colour of a watermark. The id of a colour is its "#RRGGBB" value.
    /// </summary>
    public static class WatermarkFontColor
    {
        /// <summary>
        /// Exactly six hex digits after '#', anchored at both ends, so "#FFF" or "#FF0000AA" fail.
        /// </summary>
        private static readonly Regex _colorPattern = new Regex("^#[0-9A-Fa-f]{6}$");

        /// <summary>
        /// The display names are looked up through ResourceSystem once, when the class is first
        /// initialized, so they follow the culture in effect at that moment.
        /// </summary>
        private static readonly BaseData[] _options =
        {
            new BaseData("#000000", ResourceSystem.GetString("ColorBlack")),
            new BaseData("#808080", ResourceSystem.GetString("ColorGray")),
            new BaseData("#C0C0C0", ResourceSystem.GetString("ColorSilver")),
            new BaseData("#FFFFFF", ResourceSystem.GetString("ColorWhite")),
            new BaseData("#800000", ResourceSystem.GetString("ColorMaroon")),
            new BaseData("#FF0000", ResourceSystem.GetString("ColorRed")),
            new BaseData("#800080", ResourceSystem.GetString("ColorPurple")),
            new BaseData("#FF00FF", ResourceSystem.GetString("ColorFuchsia")),
            new BaseData("#008000", ResourceSystem.GetString("ColorGreen")),
            new BaseData("#00FF00", ResourceSystem.GetString("ColorLime")),
            new BaseData("#FFFF00", ResourceSystem.GetString("ColorYellow")),
            new BaseData("#000080", ResourceSystem.GetString("ColorNavy")),
            new BaseData("#0000FF", ResourceSystem.GetString("ColorBlue")),
            new BaseData("#008080", ResourceSystem.GetString("ColorTeal")),
            new BaseData("#00FFFF", ResourceSystem.GetString("ColorAqua")),
        };

        /// <summary>
        /// Gray.
        /// </summary>
        public static BaseData Default
        {
            // Index 1 is the "#808080" entry, so reordering the array changes the default.
            get { return _options[1]; }
        }

        public static IEnumerable<BaseData> Options
        {
            get { return _options; }
        }

        /// <summary>
        /// The listed colour with this id; any other "#RRGGBB" value gets an entry of its own.
        /// Null when the id is no colour.
        /// </summary>
        public static BaseData FromId(string id)
        {
            if (id == null || !_colorPattern.IsMatch(id))
            {
                return null;
            }
            // E.g. "#ff0000" returns the listed Red entry, while "#12abef" returns a new entry
            // with id and name "#12ABEF".
            return _options.FirstOrDefault(o => string.Equals(o.Id, id, StringComparison.OrdinalIgnoreCase))
                ?? new BaseData(id.ToUpperInvariant(), id.ToUpperInvariant());
        }

        /// <summary>
        /// Accepts any colour written "#RRGGBB".
        /// </summary>
        public static bool IsValidObject(object value)
        {
            BaseData data = value as BaseData;
            return data != null && data.Id != null && _colorPattern.IsMatch(data.Id);
        }
    }
}
