// Stand-in for the driver configuration manager (*ConfigMan.exe, from DriverConfig.msi; outside
// code) that part 002's Add printer popup starts as
//   DriverConfigMan.exe /m <OEM> /d <default printer name> /f <file.ldc>
// The real tool lets the user set the driver's defaults and saves them as a driver configuration
// (.ldc). This stand-in shows no window: it writes a configuration file with one printer profile,
// named after the OEM and the printer, and exits; the popup then takes the file.
using System;
using System.IO;
using System.Xml;

namespace DriverConfigMan
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string oem = "";
            string printer = "";
            string file = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                switch (args[i].ToLowerInvariant())
                {
                    case "/m": oem = args[++i]; break;
                    case "/d": printer = args[++i]; break;
                    case "/f": file = args[++i]; break;
                }
            }
            if (string.IsNullOrEmpty(file))
            {
                Console.Error.WriteLine("usage: DriverConfigMan /m <OEM> /d <printer name> /f <file.ldc>");
                return 1;
            }

            XmlDocument ldc = new XmlDocument();
            XmlElement root = ldc.CreateElement("ConfigurationProfiles");
            XmlElement profiles = ldc.CreateElement("PrinterProfiles");
            XmlElement profile = ldc.CreateElement("PrinterProfile");
            profile.SetAttribute("name", (oem + " " + printer).Trim());
            profiles.AppendChild(profile);
            root.AppendChild(profiles);
            ldc.AppendChild(ldc.CreateXmlDeclaration("1.0", "utf-8", null));
            ldc.AppendChild(root);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            ldc.Save(file);
            return 0;
        }
    }
}
