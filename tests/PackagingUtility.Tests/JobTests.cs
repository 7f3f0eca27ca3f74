/*
 * Exercises the packaging wizard's non-WPF work through its own models: reading an MSI's
 * properties, device discovery, the port lists, the printer list, the settings file, the summary
 * HTML and the package zip. Fixture files come from the data folder beside the test assembly, and
 * discovery reads the file named by PACKAGINGUTILITY_DISCOVERY_FILE. The models are reached
 * through their Current singletons, so state carries from one test to the next, and tests that use
 * the printer list clear it first. ReadMsi and Printer build the MsiApplicationInfo and
 * PrinterInfo values that the tests share, and non-public steps are invoked by reflection.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml;
using PackagingUtility.App.Common;
using PackagingUtility.App.Models;
using PackagingUtility.FrameworkProxy;
using Xunit;

namespace PackagingUtility.Tests
{
    /// <summary>
    /// The WPF-free part of the wizard's jobs, through the program's own classes and the stand-ins
    /// of its native modules.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Every fixture path is resolved here: driver.msi, discovery.xml and PackageSummary.xslt.
        /// </summary>
        private static readonly string dataDir_ = Path.Combine(AppContext.BaseDirectory, "data");

        /// <summary>
        /// A static constructor runs before the class's first test, so every discovery reads the
        /// fixture file unless a test points the variable elsewhere and restores it afterwards.
        /// </summary>
        static JobTests()
        {
            Environment.SetEnvironmentVariable("PACKAGINGUTILITY_DISCOVERY_FILE", Path.Combine(dataDir_, "discovery.xml"));
        }

        /// <summary>
        /// Builds a request string from a Language element (1033) and a File element holding the
        /// full fixture path, and passes it to "MsiModule.GetAllMsiProperty" through IJWProxy. The
        /// answer is wrapped in MsiApplicationInfo. FileName is then set to the same full path,
        /// apart from the scanned properties.
        /// </summary>
        private static MsiApplicationInfo ReadMsi(string file)
        {
            // as MsiApplicationModel scans the package's MSIs
            string msiXmlstr = XmlStringParser.CreateXmlstr("1033", "Language");
            msiXmlstr += XmlStringParser.CreateXmlstr(Path.Combine(dataDir_, file), "File");
            MsiApplicationInfo msi = new MsiApplicationInfo(IJWProxy.Instance().Invoke("MsiModule.GetAllMsiProperty", msiXmlstr));
            msi.FileName = Path.Combine(dataDir_, file);
            return msi;
        }

        /// <summary>
        /// The name is nested in PRINTER_NAME and then PRINTER_INFO, the same shape as the
        /// Add/Modify popup data further down. Every printer gets the driver read from driver.msi
        /// and a local port named "LPT1:".
        /// </summary>
        private static PrinterInfo Printer(string name, string driverId, bool isDefault)
        {
            PrinterInfo printer = new PrinterInfo();
            printer.UserData = new PrinterUserInfo(XmlStringParser.set(XmlStringParser.set(name, "PRINTER_NAME"), "PRINTER_INFO"));
            printer.Driver = ReadMsi("driver.msi");
            // This port name is what the settings file and summary HTML tests later look for.
            printer.Port = new PortInfo(PortTypes.LOCAL) { PortName = "LPT1:" };
            printer.IsDefault = isDefault;
            return printer;
        }

        [Fact]
        public void MsiScanReadsThePropertyTableOfAnMsi()
        {
            // Each expected value comes from the property table of the driver.msi fixture. The
            // three flags are read from that same table rather than set by the test.
            MsiApplicationInfo driver = ReadMsi("driver.msi");

            Assert.Equal("Test Printer Driver", driver.ProductName);
            Assert.Equal("{11111111-2222-3333-4444-555555555555}", driver.UpgradeCode);
            Assert.Equal("2.1.0", driver.Version);
            Assert.Equal("Driver & tools", driver.Description);
            Assert.Equal("TEST_V4_COLOR", driver.DriverId);
            Assert.True(driver.IsPrinterDriver);
            Assert.True(driver.IsWillowSupported);
            Assert.True(driver.IsDiscoveryRequired);
        }

        [Fact]
        public void DiscoveryListsTheDevicesWithTheirColourAndTheMfpOnes()
        {
            // With an empty parameter the expected devices are the two in discovery.xml, in file
            // order. The colour values follow that same order.
            ObservableCollection<DeviceInfo> devices = Discover("");

            Assert.Equal(new[] { "127.0.0.10", "127.0.1.20" }, devices.Select(d => d.IpAddress));
            Assert.Equal(new[] { "color", "mono" }, devices.Select(d => d.ColorType));
            Assert.Equal("printer-a", devices[0].HostName);
            // A filter string with MFP set to true narrows the same result to its first device
            // only.
            Assert.Equal(new[] { "127.0.0.10" }, DeviceModel.Current.GetDevices("<MFP>true</MFP>").Select(d => d.IpAddress));
        }

        [Fact]
        public void DiscoveryThatFindsNoDeviceDataStillEnds()
        {
            // The file holds text that is not XML, so discovery has no device data to read. The
            // test expects DiscoveryCompleted to fire anyway and the device list to be empty.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "not xml");
            Environment.SetEnvironmentVariable("PACKAGINGUTILITY_DISCOVERY_FILE", file);
            try
            {
                Assert.Empty(Discover(""));
            }
            finally
            {
                // Restores the fixture path, so discovery in later tests reads discovery.xml
                // again.
                Environment.SetEnvironmentVariable("PACKAGINGUTILITY_DISCOVERY_FILE", Path.Combine(dataDir_, "discovery.xml"));
                File.Delete(file);
            }
        }

        /// <summary>
        /// Subscribes before starting, so a completion raised right away is not missed, then waits
        /// up to 10 seconds. The handler is removed in finally because DeviceModel.Current outlives
        /// the test. A handler left attached would call Set on this event after it has been
        /// disposed, the next time discovery completes.
        /// </summary>
        private static ObservableCollection<DeviceInfo> Discover(string discoveryParam)
        {
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                EventHandler completed = (sender, e) => done.Set();
                DeviceModel.Current.DiscoveryCompleted += completed;
                try
                {
                    // Discover must report that it started. The wait must end before the timeout,
                    // otherwise the test fails rather than hangs.
                    Assert.True(DeviceModel.Current.Discover(discoveryParam));
                    Assert.True(done.WaitOne(10000));
                }
                finally
                {
                    DeviceModel.Current.DiscoveryCompleted -= completed;
                }
            }
            // The list is read only after DiscoveryCompleted, so it holds this run's devices.
            return DeviceModel.Current.GetDevices();
        }

        [Fact]
        public void PortListsOfferTheLocalPortsAndTheOtherTypesOnlyWithPrinters()
        {
            // the port lists of the Advanced discovery page
            App.ViewModels.AdvancedDiscoveryViewModel page = new App.ViewModels.AdvancedDiscoveryViewModel();
            // The local port list must not be empty, and every entry in it must be of type LOCAL.
            Assert.NotEmpty(page.LocalPortData);
            Assert.All(page.LocalPortData, p => Assert.Equal(PortTypes.LOCAL, p.PortType));

            // AdvancedPorts follows APPS_ONLY each time it is read. With printers (false), UNC
            // ports are offered. Apps only (true) leaves exactly LOCAL and STANDARD_TCP_IP, in
            // that order.
            PackageSettingsModel.Current.SetValue("APPS_ONLY", false);
            Assert.Contains(PortTypes.UNC, page.AdvancedPorts.Select(p => p.PortType));
            PackageSettingsModel.Current.SetValue("APPS_ONLY", true);
            Assert.Equal(new[] { PortTypes.LOCAL, PortTypes.STANDARD_TCP_IP }, page.AdvancedPorts.Select(p => p.PortType));
        }

        [Fact]
        public void AddedAndModifiedPrintersAreKeptAndNamesChecked()
        {
            PackageSettingsModel settings = PackageSettingsModel.Current;
            // The list belongs to the singleton, so printers added by earlier tests would change
            // the expected order.
            settings.GetPrinterList().Clear();

            settings.AddPrinterToList(Printer("First", "D1", false));
            settings.AddPrinterToList(Printer("Second", "D1", true));

            // The expected order is the reverse of the order of adding: each printer added goes in
            // front of those already listed. The default flag plays no part in that order.
            Assert.Equal(new[] { "Second", "First" }, settings.GetPrinterList().Select(p => p.UserData.PrinterName));
            // The duplicate check looks up names in the current list. "Third" was never added, so
            // it is not a duplicate.
            Assert.True(settings.IsDuplicatePrinter("First"));
            Assert.False(settings.IsDuplicatePrinter("Third"));

            // what the Add/Modify popup returns for a printer shared under another name
            PrinterUserInfo modified = new PrinterUserInfo("<PRINTER_INFO><ADD_OR_MODIFY_PRINTER>Modify</ADD_OR_MODIFY_PRINTER><PRINTER_NAME>A &amp; B</PRINTER_NAME>"
                + "<DEVICE_SHARED>true</DEVICE_SHARED><DEVICE_SHARE_NAME>AB</DEVICE_SHARE_NAME></PRINTER_INFO>");
            // Index 1 holds "First" after the reversal. Its user data is replaced by the popup's
            // data.
            settings.ModifyPrinterInList(1, modified);

            // The name comes back exactly as it appeared in the XML text, with the entity still
            // written as &amp;.
            Assert.Equal("A &amp; B", settings.GetPrinterList()[1].UserData.PrinterName);
            Assert.True(settings.IsDuplicateShareName("AB"));
            // The share flag and the share name survive into the printer's XML output.
            Assert.Contains("<DEVICE_SHARED>true</DEVICE_SHARED><DEVICE_SHARE_NAME>AB</DEVICE_SHARE_NAME>", settings.GetPrinterList()[1].UserData.ToXmlData());
        }

        [Fact]
        public void DeletingTheDefaultPrinterMakesTheNextOneDefault()
        {
            PackageSettingsModel settings = PackageSettingsModel.Current;
            settings.GetPrinterList().Clear();
            settings.AddPrinterToList(Printer("C", "D1", false));
            settings.AddPrinterToList(Printer("B", "D1", false));
            // Adding in the order C, B, A leaves the list as A, B, C, with A as the default.
            settings.AddPrinterToList(Printer("A", "D1", true));

            // the delete that RemovePrinterFromList runs once its animation is over
            MethodInfo delete = typeof(PackageSettingsModel).GetMethod("ExecuteDeletePrinterOperation", BindingFlags.NonPublic | BindingFlags.Instance);
            // Deleting A, the default at index 0, leaves B, C. B, now first, becomes the only
            // default.
            delete.Invoke(settings, new object[] { settings.GetPrinterList()[0] });
            Assert.Equal(new[] { "B" }, settings.GetPrinterList().Where(p => p.IsDefault).Select(p => p.UserData.PrinterName));

            // the last one deleted: the one before it becomes default
            settings.GetPrinterList()[0].IsDefault = false;
            // Moves the default to C, the last entry, to cover the case with no printer after it.
            settings.GetPrinterList()[1].IsDefault = true;
            delete.Invoke(settings, new object[] { settings.GetPrinterList()[1] });
            // Deleting C leaves B alone, and B becomes default again.
            Assert.Equal(new[] { "B" }, settings.GetPrinterList().Where(p => p.IsDefault).Select(p => p.UserData.PrinterName));
        }

        [Fact]
        public void SettingsFileHoldsTheSettingsAndPrintersAndReplacesAnOldFile()
        {
            PackageSettingsModel settings = PackageSettingsModel.Current;
            settings.GetPrinterList().Clear();
            settings.SetValue("HIDE_EULA", true);
            settings.SetValue("SILENT_INSTALL", false);
            settings.AddPrinterToList(Printer("Office", "D1", true));

            // A unique name under the temp folder, so runs never collide. The file is deleted in
            // finally.
            string file = Path.Combine(Path.GetTempPath(), "p002-settings-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                // Pre-filling the file with 10000 characters shows whether saving replaces the old
                // content. If the shorter new text were written over the start of the file, a run
                // of x's would remain, which the last assertion rules out.
                File.WriteAllText(file, new string('x', 10000));
                Assert.True(settings.SaveSettingsToFile(file));

                string[] lines = File.ReadAllLines(file);
                // Each setting is written on its own line, with the bool text "True" or "False".
                Assert.Contains("<HIDE_EULA>True</HIDE_EULA>", lines);
                Assert.Contains("<SILENT_INSTALL>False</SILENT_INSTALL>", lines);
                // Each printer is a single DEVICE line that parses as XML on its own. Its
                // SET_DEFAULT is expected in lower case, unlike the settings above.
                string device = Assert.Single(lines, l => l.StartsWith("<DEVICE>"));
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(device);
                Assert.Equal("Office", doc.SelectSingleNode("DEVICE/PRINTER_NAME").InnerText);
                Assert.Equal("true", doc.SelectSingleNode("DEVICE/SET_DEFAULT").InnerText);
                Assert.Equal("LPT1:", doc.SelectSingleNode("DEVICE/PORT_NAME").InnerText);
                Assert.DoesNotContain(lines, l => l.Contains("xxx"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void SummaryHtmlComesFromTheSummaryXslt()
        {
            // The name already holds an escaped ampersand, and the HTML is expected to show it
            // unchanged.
            PrinterInfo printer = Printer("Front &amp; Back", "D1", true);
            // as ProgressViewModel.CreateSummaryFile builds SUMMARY_DATA
            string data = printer.ToXmlData(true) + XmlStringParser.set(printer.Driver.DriverName, "DRIVER_NAME");
            // The DEVICE element holds the printer's own XML plus the driver name.
            string htmlData = XmlStringParser.set(data, "DEVICE");
            htmlData += XmlStringParser.set(ReadMsi("driver.msi").ToXmlData(), "APPLICATION");
            htmlData += XmlStringParser.set("True", "HIDE_DISCOVERY") + XmlStringParser.set("False", "HIDE_EULA");
            htmlData += XmlStringParser.set("TestPkgInstaller.exe", "PACKAGE_NAME") + XmlStringParser.set("Test Package", "TITLE_BAR");
            // Everything is wrapped in one SUMMARY_DATA root for the transform.
            htmlData = XmlStringParser.set(htmlData, "SUMMARY_DATA");

            string html = Path.Combine(Path.GetTempPath(), "p002-summary-" + Guid.NewGuid().ToString("N") + ".html");
            try
            {
                // Transforms the data with the fixture XSLT and writes the result to a unique temp
                // file.
                Assert.True(HtmlGenerator.GenerateHtmlFile(htmlData, Path.Combine(dataDir_, "PackageSummary.xslt"), html));
                string text = File.ReadAllText(html);
                Assert.Contains("<title>Test Package</title>", text);
                Assert.Contains("Front &amp; Back", text);
                // This text comes from printer.Driver.DriverName, which is read from driver.msi
                // and added as DRIVER_NAME, not from any text written by the test.
                Assert.Contains("Test Color Driver", text);
                Assert.Contains("LPT1:", text);
                Assert.Contains("Test Printer Driver", text);
                // The MSI description holds a bare ampersand, which the HTML output must show
                // escaped.
                Assert.Contains("Driver &amp; tools", text);
                Assert.Contains("TestPkgInstaller.exe", text);
            }
            finally
            {
                File.Delete(html);
            }
        }

        [Fact]
        public void PackageZipHoldsTheSelectedDriverAndItsConfigurationFiles()
        {
            // a small InstallationPackage tree in the program's working directory
            string root = Path.Combine(Path.GetTempPath(), "p002-package-" + Guid.NewGuid().ToString("N"));
            // The driver sits under Drivers/x64, and the tool MSI under a lower-case install
            // folder. The printer's .xdc file sits at the root, outside the package tree.
            string driverDir = Path.Combine(root, "InstallationPackage", "Drivers", "x64");
            string installDir = Path.Combine(root, "InstallationPackage", "install");
            Directory.CreateDirectory(driverDir);
            Directory.CreateDirectory(installDir);
            File.Copy(Path.Combine(dataDir_, "driver.msi"), Path.Combine(driverDir, "driver.msi"));
            File.WriteAllText(Path.Combine(installDir, "ConfigurationUtilityx86.msi"), "tool");
            File.WriteAllText(Path.Combine(root, "Office.xdc"), "<xdc/>");
            // Saved so the working directory can be restored in finally.
            string oldDir = Directory.GetCurrentDirectory();

            MsiApplicationInfo driver = ReadMsi("driver.msi");
            driver.FileName = Path.Combine(driverDir, "driver.msi");
            // Marks the driver as selected for the package, as the test's name expects.
            driver.IsAppSelected = true;
            PrinterInfo printer = Printer("Office", "D1", true);
            printer.Driver = driver;
            // Each printer carries its own configuration file and configuration MSI paths, which
            // AddDriverConfigFiles picks up.
            printer.UserData.PrinterLdcPath = Path.Combine(root, "Office.xdc");
            printer.UserData.DriverConfigMsi = Path.Combine(installDir, "ConfigurationUtilityx86.msi");
            PackageSettingsModel.Current.GetPrinterList().Clear();
            PackageSettingsModel.Current.AddPrinterToList(printer);
            // Registered in the shared driver list, and removed again in finally so later tests do
            // not see it.
            MsiApplicationModel.Current.Drivers.Add(driver);
            try
            {
                // The tree was made relative to this directory, which becomes the program's
                // working directory while the zip is built.
                Directory.SetCurrentDirectory(root);
                string zip = Path.Combine(root, "InstallationPackage.zip");
                // what ProgressViewModel.CreatePackage puts into the zip besides the common files
                App.ViewModels.ProgressViewModel progress = new App.ViewModels.ProgressViewModel();
                using (Ionic.Zip.ZipFile zipfile = new Ionic.Zip.ZipFile())
                {
                    // Both methods are non-public and are invoked by reflection on one zip. The
                    // common files added by CreatePackage are left out.
                    typeof(App.ViewModels.ProgressViewModel).GetMethod("AddMsiFiles", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(progress, new object[] { zipfile });
                    typeof(App.ViewModels.ProgressViewModel).GetMethod("AddDriverConfigFiles", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(progress, new object[] { zipfile });
                    zipfile.Save(zip);
                }

                using (Ionic.Zip.ZipFile saved = Ionic.Zip.ZipFile.Read(zip))
                {
                    // the V4 driver's .xdc goes with the configuration utility's installer
                    Assert.Equal(new[] { "Drivers/x64/driver.msi", "Install/ConfigurationUtilityx86.msi", "Install/Office.xdc" },
                                 saved.EntryFileNames.Where(n => !n.EndsWith("/")).OrderBy(n => n, StringComparer.Ordinal));
                }
            }
            finally
            {
                // The working directory is restored before the tree is deleted, since Windows
                // cannot delete a directory that is the process's current directory.
                Directory.SetCurrentDirectory(oldDir);
                MsiApplicationModel.Current.Drivers.Remove(driver);
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void PortAndSearchAddressesAreCheckedByTheirRules()
        {
            // the rules behind PortInfo and ModifySearchViewModel validation
            Assert.True(Utility.IsValidIp("192.0.2.1"));
            // IPv6 addresses pass as well. Three dotted parts do not form a valid address.
            Assert.True(Utility.IsValidIp("2001:db8::1"));
            Assert.False(Utility.IsValidIp("192.0.2"));

            Assert.True(Utility.IsValidHostName("printer-a.example"));
            // A host name may not begin with a hyphen. A bare "192.0.2" is not accepted as a host
            // name either.
            Assert.False(Utility.IsValidHostName("-printer"));
            Assert.False(Utility.IsValidHostName("192.0.2"));

            Assert.True(Utility.IsValidUNCPath(@"\\server\share\printer"));
            // A UNC path needs the leading double backslash, a server and a share. A "|" in the
            // share name makes it invalid.
            Assert.False(Utility.IsValidUNCPath(@"\\server"));
            Assert.False(Utility.IsValidUNCPath(@"server\share"));
            Assert.False(Utility.IsValidUNCPath(@"\\server\sh|are"));
        }
    }
}
