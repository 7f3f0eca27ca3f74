/*
 * Supplies the file, culture and directory lookups that the shared resource system needs. It picks
 * the localization folder name by walking the current UI culture up through its parents until a
 * matching folder exists beside the executing assembly.
 */
using System;
using System.IO;
using System.Windows;
using System.Reflection;

using Tortadex.Common.Resources;
using Tortadex.Common.Diagnostics;

using System.Globalization;
using System.Threading;

namespace Tortadex.PrinterExtension.Resources
{
    public class ResourceSystemImplPE : ResourceSystemImplBase
    {
        protected override Boolean FileExists(string filepath)
        {
            return File.Exists(filepath);
        }

        protected override CultureInfo GetCurrentCulture()
        {
            return Thread.CurrentThread.CurrentUICulture;
        }

        protected override string GetExecutingDirName()
        {
            // The folder holding the executing assembly's file is the base for every localization
            // folder check.
            string assemblyLoc = Assembly.GetExecutingAssembly().Location;
            FileInfo fileInfo = new FileInfo(assemblyLoc);
            return fileInfo.DirectoryName;
        }

        public override string GetAppLocalization()
        {
            Log.Enter();

            String locDir = null;
            String exeDir = this.GetExecutingDirName();
            Log.Msg(LogLevel.VERBOSE, "Executing Dir = '{0}'.", new object[] { exeDir });

            CultureInfo currentCulture = this.GetCurrentCulture();
            Log.Msg(LogLevel.VERBOSE, "Culture name = '{0}'.", new object[] { currentCulture.Name });

            // For "fr-CA" it checks exeDir\fr-CA, then exeDir\fr; the parent of "fr" is the
            // invariant culture, which ends the loop.
            while (!Object.ReferenceEquals(currentCulture, CultureInfo.InvariantCulture))
            {
                locDir = Path.Combine(exeDir, currentCulture.Name);
                if (Directory.Exists(locDir))
                {
                    Log.Exit("Success! Current localization culture: {0}.", new object[] { currentCulture.Name });
                    return currentCulture.Name;
                }
                currentCulture = currentCulture.Parent;
            }

            // "en" is returned without checking that its folder exists, and this also happens when
            // the UI culture is invariant from the start.
            Log.Exit("No current localization found! Defaulting to: en.");
            return "en";
        }

        public ResourceSystemImplPE()
        {
            Log.Msg(LogLevel.INFO, "ResourceSystemImplPE created.");
        }

    }
}
