/*
 * The printer extension's side of the preset manager: the user's presets live in the user's local
 * application data, the shipped presets in the Presets folder beside the program, and the
 * settings a preset holds are the print ticket the extension edits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using Tortadex.Common.Diagnostics;
using Tortadex.Common.Presets;
using Tortadex.Common.PrintSchema;

namespace Tortadex.PrinterExtension
{
    public class PresetManagerImplPE : IPresetManager
    {
        public PresetManagerImplPE()
        {
        }

        public string GetUserPresetFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PrtExtPresets");
        }

        public IEnumerable<string> GetFactoryPresetFolders()
        {
            string exeDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            yield return Path.Combine(exeDir, "Presets");
        }

        public string GetCurrentSettings()
        {
            return PrintSchemaCore.GetPrintTicketXml();
        }

        public bool ApplySettings(string printTicket, bool isFactoryDefault)
        {
            Log.Msg(LogLevel.Info, "Applying a preset to the print ticket.");
            // The toner darkness view then takes the printer's default again.
            PrintSchemaCore.IsFactDefault = isFactoryDefault;
            return PrintSchemaCore.SetPrintTicketXml(printTicket);
        }
    }
}
