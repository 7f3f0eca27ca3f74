using System;
using System.Collections.Generic;
using Tortadex.Common.COMAdapter;
using Tortadex.Common.Diagnostics;

namespace Tortadex.Common.Properties
{
    /// <summary>
    /// The printer's named values in the print system's property bags, through the printer extension
    /// context: the driver's bag (set by the driver package: Manufacturer, DriverName, DriverVersion,
    /// Copyright, NoPrintAndHoldModelList), the queue's bag (what the printer reported, e.g. Config:ColorPrinter
    /// as Installed or NotInstalled) and the user's bag (WindowPlacement). A value the bag does not hold reads as empty / unknown.
    /// </summary>
    public static class PropertyBag
    {
        public const string ManufacturerName = "Manufacturer";
        public const string DriverNameName = "DriverName";
        public const string DriverVersionName = "DriverVersion";
        public const string CopyrightName = "Copyright";
        public const string NoPrintAndHoldModelListName = "NoPrintAndHoldModelList";
        public const string ColorPrinterName = "Config:ColorPrinter";
        public const string Installed = "Installed";
        public const string NotInstalled = "NotInstalled";
        public const string WindowPlacementName = "WindowPlacement";

        /// <summary>
        /// The printer model the printer reported (set by Ask Printer).
        /// </summary>
        public static string m_PrinterModel;

        public static string GetManufacturer()
        {
            return ReadString(() => Context.DriverProperties, ManufacturerName);
        }

        public static string GetDriverName()
        {
            return ReadString(() => Context.DriverProperties, DriverNameName);
        }

        public static string GetDriverVersion()
        {
            return ReadString(() => Context.DriverProperties, DriverVersionName);
        }

        public static string GetCopyright()
        {
            return ReadString(() => Context.DriverProperties, CopyrightName);
        }

        /// <summary>
        /// The models that have no Print &amp; Hold (the driver's list, separated by ';').
        /// </summary>
        public static IEnumerable<string> NoPrintAndHoldModelList
        {
            get
            {
                string list = ReadString(() => Context.DriverProperties, NoPrintAndHoldModelListName);
                var models = new List<string>();
                foreach (string model in list.Split(';'))
                {
                    if (model.Trim().Length > 0)
                    {
                        models.Add(model.Trim());
                    }
                }
                return models;
            }
        }

        /// <summary>
        /// The window placement ("length|flags|showCmd|minX|minY|maxX|maxY|left|top|right|bottom") of this user.
        /// </summary>
        public static string GetWindowPlacement()
        {
            return ReadString(() => Context.UserProperties, WindowPlacementName);
        }

        public static void SetWindowPlacement(string windowPlacement)
        {
            try
            {
                Context.UserProperties.SetString(WindowPlacementName, windowPlacement);
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Warning, ex, "Cannot save {0}", WindowPlacementName);
            }
        }

        /// <summary>
        /// Whether the printer prints in color, as it reported; null when not known.
        /// </summary>
        public static bool? IsColor()
        {
            try
            {
                return Context.Queue.GetProperties().GetString(ColorPrinterName) == Installed;
            }
            catch (Exception ex)
            {
                Log.Msg(LogLevel.Verbose, "{0} not known: {1}", ColorPrinterName, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Stores what the printer reported in the queue's bag as Config:&lt;name&gt; = Installed or NotInstalled;
        /// returns true when a value is new or changed.
        /// </summary>
        public static bool SetPrinterProperties(Dictionary<string, bool> properties)
        {
            Log.Enter();
            bool changed = false;

            IPrinterPropertyBag bag = Context.Queue.GetProperties();
            foreach (KeyValuePair<string, bool> property in properties)
            {
                string name = "Config:" + property.Key;
                string value = property.Value ? Installed : NotInstalled;
                string stored;
                try
                {
                    stored = bag.GetString(name);
                }
                catch (Exception)
                {
                    stored = null;
                }

                if (stored != value)
                {
                    bag.SetString(name, value);
                    changed = true;
                }
            }

            Log.Exit("changed={0}", changed);
            return changed;
        }

        private static IPrinterExtensionContext Context
        {
            get { return AppSpecificFactory.Make<IPrinterExtensionContext>(); }
        }

        private static string ReadString(Func<IPrinterPropertyBag> bag, string name)
        {
            try
            {
                return bag().GetString(name) ?? String.Empty;
            }
            catch (Exception ex)
            {
                Log.Msg(LogLevel.Verbose, "{0} not in the property bag: {1}", name, ex.Message);
                return String.Empty;
            }
        }
    }
}
