// Joins the program's classes as App.InitializeFactory does, with two seams where the host is Windows:
// the spooler (queue list and capabilities, System.Printing) and the resource system's Win32/backslash-path
// loading. Printer properties go through the real PowerShell to the PrintManagement stand-in in stubs/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Xml;
using ConfigurationUtility;
using ConfigurationUtility.CmdFramework;
using ConfigurationUtility.LoggingSystem;
using ConfigurationUtility.MenuHandlerSystem;
using ConfigurationUtility.PrinterHandlerSystem;
using ConfigurationUtility.Resource;
using ConfigurationUtility.SchemaCoreData;
using ConfigurationUtility.XmlData;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ConfigurationUtility.Tests
{
    internal static class TestHost
    {
        internal static readonly string OutDir = Path.GetDirectoryName(typeof(TestHost).Assembly.Location);
        internal static readonly string StoreFile = Path.Combine(Path.GetTempPath(), "pdcu-tests-" + Guid.NewGuid().ToString("N") + ".json");
        internal static readonly ResourceManager Strings = new ResourceManager("ConfigurationUtility.Resource.Properties.Strings", Assembly.Load(new AssemblyName("ConfigurationUtilityResources")));

        [ModuleInitializer]
        internal static void Init()
        {
            Environment.SetEnvironmentVariable("PDCU_PRINTER_PROPERTIES", StoreFile);
            Environment.SetEnvironmentVariable("PSModulePath", Path.Combine(OutDir, "Modules") + Path.PathSeparator + Environment.GetEnvironmentVariable("PSModulePath"));

            AppSpecificFactory.SetFactory<ISchemaCore>(() => new SchemaCoreImpl());
            AppSpecificFactory.SetFactory<IOptionXMLDataImpl>(() => new OptionXMLDataImpl());
            AppSpecificFactory.SetFactory<IPrinterHandlerImpl>(() => new SpoolerSeamPrinterHandler());
            AppSpecificFactory.SetFactory<ICommandImpl>(() => new CommandImpl());
            AppSpecificFactory.SetFactory<ILoggerFileIo>(() => new LoggerFileIoNull());
            AppSpecificFactory.SetFactory<IDiagFileIo>(() => new DiagFileIoNull());
            AppSpecificFactory.SetFactory<IResourceSystemImpl>(() => new ResxResourceSystem());
            AppSpecificFactory.SetFactory<ICmdArgumentParser>(() => new CmdArgumentParserImpl());
            AppSpecificFactory.SetFactory<IMenuHandlerImpl>(() => new MenuHandlerImpl());
        }

        /// <summary>Writes the queues and their properties into the stand-in's store.</summary>
        internal static void SeedQueues(Dictionary<string, Dictionary<string, string>> queues)
        {
            File.WriteAllText(StoreFile, JsonSerializer.Serialize(queues));
        }

        internal static Dictionary<string, Dictionary<string, string>> ReadQueues()
        {
            return JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(StoreFile));
        }

        /// <summary>
        /// Drops the feature models that listen to the configuration, as closing the main window does; a model
        /// left listening would show or hide its WPF group on the next configuration change.
        /// </summary>
        internal static void CloseEditors()
        {
            object core = typeof(SchemaCore).GetField("_system", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            core.GetType().GetField("ConfigurationChanged", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(core, (EventHandler<ConfigurationUtility.Framework.FeatureEventArgs<bool>>)delegate { });
        }

        internal static string Str(string key)
        {
            return Strings.GetString(key);
        }

        /// <summary>Runs the action and returns what it wrote to the console.</summary>
        internal static string Console(Action action)
        {
            TextWriter old = System.Console.Out;
            StringWriter writer = new StringWriter();
            System.Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                System.Console.SetOut(old);
            }
            return writer.ToString();
        }
    }

    /// <summary>
    /// The program's printer handler with the spooler part replaced: the supported queues are the
    /// stand-in's queues that the program itself finds supported, and capabilities come from data/caps.xml.
    /// </summary>
    internal class SpoolerSeamPrinterHandler : PrinterHandlerImpl, IPrinterHandlerImpl
    {
        public new List<string> GetSupportedPQList()
        {
            return TestHost.ReadQueues().Keys.Where(IsConfigurationUtilitySupported).OrderBy(q => q).ToList();
        }

        public override XmlDocument GetCapabilities(string printer)
        {
            XmlDocument caps = new XmlDocument();
            caps.Load(Path.Combine(TestHost.OutDir, "data", "caps.xml"));
            return caps;
        }
    }

    /// <summary>The program's string resources (ConfigurationUtilityResources), without the Win32 string table.</summary>
    internal class ResxResourceSystem : IResourceSystemImpl
    {
        public string GetString(string key)
        {
            return key.StartsWith("STR_") ? TestHost.Strings.GetString(key) ?? string.Empty : key;
        }

        public bool LaunchHelp()
        {
            return false;
        }
    }
}
