/*
 * Stand-in of the Windows printer extension host (printerextension.h) for tests on a machine
 * without it: an in-memory printer extension context with a queue, a print ticket and the driver,
 * queue and user property bags, as Tortadex.Common.COMAdapter's interfaces describe them.
 * Register it with AppSpecificFactory.SetFactory<IPrinterExtensionContext>(() => context).
 */
using System;
using System.Collections.Generic;
using Tortadex.Common.COMAdapter;

namespace Stubs.PrinterExtensionHost
{
    public class MemoryPrinterExtensionContext : IPrinterExtensionEventArgs
    {
        public MemoryPrinterExtensionContext(string queueName)
        {
            Queue = new MemoryPrinterQueue(queueName);
            Ticket = new MemoryPrintSchemaTicket();
            DriverProperties = new MemoryPropertyBag();
            UserProperties = new MemoryPropertyBag();
            Request = new MemoryRequest();
        }

        public IPrinterQueue Queue { get; set; }

        public IPrintSchemaTicket Ticket { get; set; }

        public IPrinterPropertyBag DriverProperties { get; set; }

        public IPrinterPropertyBag UserProperties { get; set; }

        public Guid ReasonId { get; set; }

        public IPrinterExtensionRequest Request { get; set; }

        public IntPtr WindowParent { get; set; }

        public bool WindowModal { get; set; }

        public string SourceApplication { get; set; }
    }

    public class MemoryPrinterQueue : IPrinterQueue
    {
        private readonly MemoryPropertyBag _properties = new MemoryPropertyBag();

        public MemoryPrinterQueue(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public IntPtr Handle { get; set; }

        public IPrinterPropertyBag GetProperties()
        {
            return _properties;
        }
    }

    public class MemoryPrintSchemaTicket : IPrintSchemaTicket
    {
        public string Xml { get; set; }

        public string CapabilitiesXml { get; set; }

        /// <summary>
        /// This stub returns only whatever was put in CapabilitiesXml, or null if nothing was. The
        /// Windows print schema ticket instead asks the printer driver for capabilities that match
        /// the current ticket.
        /// </summary>
        public string GetCapabilitiesXml()
        {
            return CapabilitiesXml;
        }
    }

    /// <summary>
    /// Like the host's bag, reading a name it does not hold (or under another type) throws.
    /// </summary>
    public class MemoryPropertyBag : IPrinterPropertyBag
    {
        public Dictionary<string, object> Values { get; } = new Dictionary<string, object>();

        public bool GetBool(string name) { return Get<bool>(name); }

        public void SetBool(string name, bool value) { Values[name] = value; }

        public int GetInt32(string name) { return Get<int>(name); }

        public void SetInt32(string name, int value) { Values[name] = value; }

        public string GetString(string name) { return Get<string>(name); }

        public void SetString(string name, string value) { Values[name] = value; }

        public byte[] GetBytes(string name) { return Get<byte[]>(name); }

        public void SetBytes(string name, byte[] value) { Values[name] = value; }

        private T Get<T>(string name)
        {
            object value;
            if (!Values.TryGetValue(name, out value) || !(value is T))
            {
                throw new KeyNotFoundException("No " + typeof(T).Name + " named " + name + " in the property bag.");
            }
            return (T)value;
        }
    }

    public class MemoryRequest : IPrinterExtensionRequest
    {
        public bool Completed { get; private set; }

        public int? CancelResult { get; private set; }

        public string CancelMessage { get; private set; }

        /// <summary>
        /// Cancel only records the code and message and leaves Completed false.
        /// </summary>
        public void Cancel(int hr, string logMessage)
        {
            CancelResult = hr;
            CancelMessage = logMessage;
        }

        public void Complete()
        {
            Completed = true;
        }
    }
}
