using System.Collections.Generic;

namespace Tortadex.Common.Presets
{
    /// <summary>
    /// The program-specific part behind PresetManager: where presets are stored and how the
    /// current print settings are read and applied. Registered with AppSpecificFactory.
    /// </summary>
    public interface IPresetManager
    {
        /// <summary>
        /// Folder that holds the current user's presets.
        /// </summary>
        string GetUserPresetFolder();

        /// <summary>
        /// Folders that hold the presets shipped with the program (read only).
        /// </summary>
        IEnumerable<string> GetFactoryPresetFolders();

        /// <summary>
        /// The current print settings as a print ticket (XML), or null when there are none.
        /// </summary>
        string GetCurrentSettings();

        /// <summary>
        /// Makes the given print ticket (XML) the current print settings; isFactoryDefault tells
        /// that they are the factory defaults.
        /// </summary>
        bool ApplySettings(string printTicket, bool isFactoryDefault);
    }
}
