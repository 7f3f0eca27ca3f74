using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Tortadex.Common.Diagnostics;
using Native = Tortadex.Common.COMAdapter.Interop;

namespace Tortadex.Common.COMAdapter
{
    /// <summary>
    /// Registers the program with the print system for the driver's printer extension events
    /// (the Windows PrinterExtensionManager) and raises OnDriverEvent for each of them.
    /// </summary>
    public class PrinterExtensionManager
    {
        private Native.IPrinterExtensionManager _manager;
        private IConnectionPoint _connectionPoint;
        private int _cookie;

        public event EventHandler<IPrinterExtensionEventArgs> OnDriverEvent;

        /// <summary>
        /// Starts the events of the printer driver with this id (the driver's PrinterDriverID).
        /// </summary>
        public virtual void EnableEvents(Guid printerDriverId)
        {
            Log.Enter("printerDriverId={0}", printerDriverId);

            if (_manager == null)
            {
                _manager = (Native.IPrinterExtensionManager)Activator.CreateInstance(Type.GetTypeFromCLSID(Native.Clsid.PrinterExtensionManager, true));

                Guid eventIid = typeof(Native.IPrinterExtensionEvent).GUID;
                ((IConnectionPointContainer)_manager).FindConnectionPoint(ref eventIid, out _connectionPoint);
                _connectionPoint.Advise(new EventSink(this), out _cookie);
            }

            _manager.EnableEvents(printerDriverId);
            Log.Exit();
        }

        /// <summary>
        /// Stops the events and lets the print system go.
        /// </summary>
        public virtual void DisableEvents()
        {
            Log.Enter();

            if (_manager != null)
            {
                _manager.DisableEvents();
                _connectionPoint.Unadvise(_cookie);
                Marshal.ReleaseComObject(_manager);
                _manager = null;
                _connectionPoint = null;
            }

            Log.Exit();
        }

        /// <summary>
        /// Raises OnDriverEvent.
        /// </summary>
        protected virtual void RaiseDriverEvent(IPrinterExtensionEventArgs e)
        {
            EventHandler<IPrinterExtensionEventArgs> handler = OnDriverEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// The print system's callback object.
        /// </summary>
        [ComVisible(true)]
        [ClassInterface(ClassInterfaceType.None)]
        private sealed class EventSink : Native.IPrinterExtensionEvent
        {
            private readonly PrinterExtensionManager _owner;

            public EventSink(PrinterExtensionManager owner)
            {
                _owner = owner;
            }

            public void OnDriverEvent(Native.IPrinterExtensionEventArgs eventArgs)
            {
                _owner.RaiseDriverEvent(new PrinterExtensionEventArgs(eventArgs));
            }

            public void OnPrinterQueuesEnumerated(object contextCollection)
            {
                // Sent only to extensions that asked for the queue list; this program does not.
                Log.Msg(LogLevel.Verbose, "Printer queues enumerated.");
            }
        }
    }
}
