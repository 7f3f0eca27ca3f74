/*
 * Wrap the host's COM objects of a printer extension event into the program's interfaces.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Native = Tortadex.Common.COMAdapter.Interop;

namespace Tortadex.Common.COMAdapter
{
    /// <summary>
    /// Each getter calls the native property on every read and wraps the result in a new adapter
    /// object. Nothing is cached here.
    /// </summary>
    internal sealed class PrinterExtensionEventArgs : IPrinterExtensionEventArgs
    {
        private readonly Native.IPrinterExtensionEventArgs _args;

        public PrinterExtensionEventArgs(Native.IPrinterExtensionEventArgs args)
        {
            _args = args;
        }

        public IPrinterQueue Queue
        {
            get { return new PrinterQueue(_args.PrinterQueue); }
        }

        public IPrintSchemaTicket Ticket
        {
            get { return new PrintSchemaTicket(_args.PrintSchemaTicket); }
        }

        public IPrinterPropertyBag DriverProperties
        {
            get { return new PrinterPropertyBag(_args.DriverProperties); }
        }

        public IPrinterPropertyBag UserProperties
        {
            get { return new PrinterPropertyBag(_args.UserProperties); }
        }

        public Guid ReasonId
        {
            get { return _args.ReasonId; }
        }

        public IPrinterExtensionRequest Request
        {
            get { return new PrinterExtensionRequest(_args.Request); }
        }

        public IntPtr WindowParent
        {
            get { return _args.WindowParent; }
        }

        public bool WindowModal
        {
            // Any nonzero BOOL becomes true, for example 1 or -1.
            get { return _args.WindowModal != 0; }
        }

        public string SourceApplication
        {
            get { return _args.SourceApplication; }
        }
    }

    /// <summary>
    /// Name and Handle are read from the native queue on every access.
    /// </summary>
    internal sealed class PrinterQueue : IPrinterQueue
    {
        private readonly Native.IPrinterQueue _queue;

        public PrinterQueue(Native.IPrinterQueue queue)
        {
            _queue = queue;
        }

        public string Name
        {
            get { return _queue.Name; }
        }

        public IntPtr Handle
        {
            get { return _queue.Handle; }
        }

        /// <summary>
        /// Every call returns a new bag wrapper around the bag the native queue returns.
        /// </summary>
        public IPrinterPropertyBag GetProperties()
        {
            return new PrinterPropertyBag(_queue.GetProperties());
        }
    }

    internal sealed class PrinterExtensionRequest : IPrinterExtensionRequest
    {
        private readonly Native.IPrinterExtensionRequest _request;

        public PrinterExtensionRequest(Native.IPrinterExtensionRequest request)
        {
            _request = request;
        }

        /// <summary>
        /// Both arguments are forwarded unchanged.
        /// </summary>
        public void Cancel(int hr, string logMessage)
        {
            _request.Cancel(hr, logMessage);
        }

        public void Complete()
        {
            _request.Complete();
        }
    }

    internal sealed class PrintSchemaTicket : IPrintSchemaTicket
    {
        private readonly Native.IPrintSchemaTicket _ticket;

        public PrintSchemaTicket(Native.IPrintSchemaTicket ticket)
        {
            _ticket = ticket;
        }

        public string Xml
        {
            get
            {
                // XmlNode is a late-bound COM object. GetXml reads its text through IDispatch.
                return GetXml(_ticket.XmlNode);
            }

            set
            {
                // The ticket's node is its XML DOM document: load the new text into it, then tell the print system.
                object document = _ticket.XmlNode;
                // loadXML is invoked by name through reflection, which for a COM object goes
                // through IDispatch. Its result is the load's success flag.
                object loaded = document.GetType().InvokeMember("loadXML", BindingFlags.InvokeMethod, null, document, new object[] { value });
                // A false result throws before NotifyXmlChanged, so the print system is not told
                // about text that failed to load.
                if (!Convert.ToBoolean(loaded))
                {
                    throw new ArgumentException("The print ticket XML could not be loaded.");
                }

                _ticket.NotifyXmlChanged();
            }
        }

        public string GetCapabilitiesXml()
        {
            // The capabilities object is fetched again from the native ticket on each call.
            return GetXml(_ticket.GetCapabilities().XmlNode);
        }

        private static string GetXml(object xmlNode)
        {
            // This reads the node's "xml" property by name. The cast throws if the value returned
            // is not a string.
            return (string)xmlNode.GetType().InvokeMember("xml", BindingFlags.GetProperty, null, xmlNode, null);
        }
    }

    /// <summary>
    /// Bool values cross the native boundary as int. The other members forward their arguments
    /// unchanged.
    /// </summary>
    internal sealed class PrinterPropertyBag : IPrinterPropertyBag
    {
        private readonly Native.IPrinterPropertyBag _bag;

        public PrinterPropertyBag(Native.IPrinterPropertyBag bag)
        {
            _bag = bag;
        }

        public bool GetBool(string name)
        {
            // Any nonzero value reads as true.
            return _bag.GetBool(name) != 0;
        }

        public void SetBool(string name, bool value)
        {
            // true is written as 1 and false as 0.
            _bag.SetBool(name, value ? 1 : 0);
        }

        public int GetInt32(string name)
        {
            return _bag.GetInt32(name);
        }

        public void SetInt32(string name, int value)
        {
            _bag.SetInt32(name, value);
        }

        public string GetString(string name)
        {
            return _bag.GetString(name);
        }

        public void SetString(string name, string value)
        {
            _bag.SetString(name, value);
        }

        public byte[] GetBytes(string name)
        {
            uint count;
            IntPtr data;
            // A name missing from the bag throws here, before any buffer exists to free.
            _bag.GetBytes(name, out count, out data);
            try
            {
                // A count of 0 yields an empty array and skips the copy. For example, count 3
                // copies three bytes from data.
                byte[] bytes = new byte[count];
                if (count > 0)
                {
                    Marshal.Copy(data, bytes, 0, (int)count);
                }
                return bytes;
            }
            finally
            {
                // The finally block frees the native buffer even when the copy throws.
                // Marshal.FreeCoTaskMem ignores IntPtr.Zero.
                Marshal.FreeCoTaskMem(data);
            }
        }

        public void SetBytes(string name, byte[] value)
        {
            // A null value throws NullReferenceException on value.Length before the native call.
            // An empty array sends count 0.
            _bag.SetBytes(name, (uint)value.Length, value);
        }
    }
}
