/*
 * The printer extension host as the program sees it: the context of a printer extension event
 * (queue, print ticket, property bags), the event itself and its request.
 */
using System;

namespace Tortadex.Common.COMAdapter
{
    /// <summary>
    /// The printer, its print ticket and its property bags.
    /// </summary>
    public interface IPrinterExtensionContext
    {
        IPrinterQueue Queue { get; }

        /// <summary>
        /// The print ticket the preferences are shown for.
        /// </summary>
        IPrintSchemaTicket Ticket { get; }

        /// <summary>
        /// The driver's property bag (set by the driver package).
        /// </summary>
        IPrinterPropertyBag DriverProperties { get; }

        /// <summary>
        /// The current user's property bag of this printer.
        /// </summary>
        IPrinterPropertyBag UserProperties { get; }
    }

    /// <summary>
    /// A driver event: why the program was called, the request to complete and the parent window.
    /// </summary>
    public interface IPrinterExtensionEventArgs : IPrinterExtensionContext
    {
        Guid ReasonId { get; }

        IPrinterExtensionRequest Request { get; }

        IntPtr WindowParent { get; }

        bool WindowModal { get; }

        /// <summary>
        /// The program whose print dialog asked for the preferences.
        /// </summary>
        string SourceApplication { get; }
    }

    public interface IPrinterQueue
    {
        string Name { get; }

        /// <summary>
        /// The printer handle (as OpenPrinter gives it).
        /// </summary>
        IntPtr Handle { get; }

        /// <summary>
        /// The queue's property bag.
        /// </summary>
        IPrinterPropertyBag GetProperties();
    }

    public interface IPrinterExtensionRequest
    {
        void Cancel(int hr, string logMessage);

        void Complete();
    }

    public interface IPrintSchemaTicket
    {
        /// <summary>
        /// The print ticket as XML text; setting it replaces the ticket's XML and tells the print system.
        /// </summary>
        string Xml { get; set; }

        /// <summary>
        /// The print capabilities (XML text) that go with the current ticket.
        /// </summary>
        string GetCapabilitiesXml();
    }

    /// <summary>
    /// A named-value store of the print system; reading a name that is not in it throws.
    /// </summary>
    public interface IPrinterPropertyBag
    {
        bool GetBool(string name);

        void SetBool(string name, bool value);

        int GetInt32(string name);

        void SetInt32(string name, int value);

        string GetString(string name);

        void SetString(string name, string value);

        byte[] GetBytes(string name);

        void SetBytes(string name, byte[] value);
    }
}
