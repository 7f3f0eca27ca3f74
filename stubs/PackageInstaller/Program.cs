// Stand-in for PackageInstaller.exe, the installer of the packages that part 002 builds (outside
// code). The packaging utility copies it as <Manufacturer>PkgInstaller.exe next to the
// InstallationPackage.zip it makes. This stand-in installs nothing: it opens the package beside it,
// reads Install/PackageUserSettings.xml and lists what the real installer would install, with the
// /ip=<IP Address> and /p=<Port Name> of the command line for a package whose printer is chosen
// at install time.
using System;
using System.IO;
using System.IO.Compression;
using System.Xml;

namespace PackageInstaller
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string ip = null;
            string port = null;
            foreach (string arg in args)
            {
                if (arg.StartsWith("/ip=", StringComparison.OrdinalIgnoreCase))
                {
                    ip = arg.Substring(4);
                }
                else if (arg.StartsWith("/p=", StringComparison.OrdinalIgnoreCase))
                {
                    port = arg.Substring(3);
                }
            }

            string package = Path.Combine(AppContext.BaseDirectory, "InstallationPackage.zip");
            if (!File.Exists(package))
            {
                Console.Error.WriteLine("No InstallationPackage.zip beside the installer.");
                return 2;
            }

            using (ZipArchive zip = ZipFile.OpenRead(package))
            {
                ZipArchiveEntry settingsEntry = null;
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    string name = entry.FullName.Replace('\\', '/');
                    if (name.Equals("Install/PackageUserSettings.xml", StringComparison.OrdinalIgnoreCase))
                    {
                        settingsEntry = entry;
                    }
                    else if (name.EndsWith(".msi", StringComparison.OrdinalIgnoreCase))
                    {
                        Console.WriteLine("Package: " + name);
                    }
                }
                if (settingsEntry == null)
                {
                    Console.Error.WriteLine("The package has no Install/PackageUserSettings.xml.");
                    return 3;
                }

                XmlDocument settings = new XmlDocument();
                using (StreamReader reader = new StreamReader(settingsEntry.Open()))
                {
                    // the settings file is a list of elements without a root
                    settings.LoadXml("<SETTINGS>" + reader.ReadToEnd() + "</SETTINGS>");
                }
                foreach (XmlElement setting in settings.DocumentElement.ChildNodes)
                {
                    if (setting.Name != "DEVICE")
                    {
                        Console.WriteLine("Setting: " + setting.Name + " = " + setting.InnerText);
                    }
                }
                foreach (XmlElement device in settings.DocumentElement.SelectNodes("DEVICE"))
                {
                    string deviceIp = ip ?? Text(device, "IPADDRESS");
                    string devicePort = port ?? Text(device, "PORT_NAME");
                    Console.WriteLine("Printer: " + Text(device, "PRINTER_NAME") + ", driver " + Text(device, "DRIVER_ID")
                        + ", port " + devicePort + " (" + Text(device, "PORT_TYPE") + ")"
                        + (deviceIp.Length > 0 ? ", address " + deviceIp : "")
                        + (Text(device, "SET_DEFAULT") == "true" ? ", default" : ""));
                }
            }
            return 0;
        }

        private static string Text(XmlElement device, string tag)
        {
            XmlNode node = device.SelectSingleNode(tag);
            return node == null ? "" : node.InnerText;
        }
    }
}
