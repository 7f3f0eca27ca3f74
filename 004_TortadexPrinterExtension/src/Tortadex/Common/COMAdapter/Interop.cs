/*
 * The Windows printer extension COM interfaces that the adapter calls, declared after
 * printerextension.h (vtable order, IIDs and the manager's CLSID). Only the slots up to the last
 * one called are needed, but each interface is declared in full order.
 */
using System;
using System.Runtime.InteropServices;

namespace Tortadex.Common.COMAdapter.Interop
{
    /// <summary>
    /// PrinterExtensionManager passes this CLSID to Type.GetTypeFromCLSID and
    /// Activator.CreateInstance to create the native manager.
    /// </summary>
    internal static class Clsid
    {
        public static readonly Guid PrinterExtensionManager = new Guid("331B60DA-9E90-4DD0-9C84-EAC4E659B61F");
    }

    /// <summary>
    /// An IUnknown-based interface maps its members, in declared order, to the vtable slots that
    /// follow the three IUnknown slots, so moving or removing a member makes calls land on the
    /// wrong native method.
    /// </summary>
    [ComImport, Guid("93C6EB8C-B001-4355-9629-8E8A1B3F8E77"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPrinterExtensionManager
    {
        /// <summary>
        /// The manager calls this on every EnableEvents, including calls after the first one, which
        /// reuse the existing native object and connection point.
        /// </summary>
        void EnableEvents(Guid printerDriverId);

        void DisableEvents();
    }

    /// <summary>
    /// The managed EventSink implements this interface. Its IID (typeof(...).GUID) is the key
    /// FindConnectionPoint uses, so the Guid attribute must match the native interface.
    /// </summary>
    [ComImport, Guid("C093CB63-5EF5-4585-AF8E-4D5637487B57"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPrinterExtensionEvent
    {
        void OnDriverEvent([MarshalAs(UnmanagedType.Interface)] IPrinterExtensionEventArgs eventArgs);

        void OnPrinterQueuesEnumerated([MarshalAs(UnmanagedType.IUnknown)] object contextCollection);
    }

    /// <summary>
    /// Dual interfaces derive from IDispatch, so the four IDispatch slots come before these
    /// members. Each property getter takes one slot, in declared order.
    /// </summary>
    [ComImport, Guid("39843BF2-C4D2-41FD-B4B2-AEDBEE5E1900"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPrinterExtensionContext
    {
        IPrinterQueue PrinterQueue { get; }

        IPrintSchemaTicket PrintSchemaTicket { get; }

        IPrinterPropertyBag DriverProperties { get; }

        IPrinterPropertyBag UserProperties { get; }
    }

    /// <summary>
    /// COM interop does not carry inherited members into the vtable, so the four context members
    /// are repeated first. This keeps the event-args slots at the offsets the native object
    /// expects.
    /// </summary>
    [ComImport, Guid("39843BF3-C4D2-41FD-B4B2-AEDBEE5E1900"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPrinterExtensionEventArgs
    {
        // IPrinterExtensionContext
        IPrinterQueue PrinterQueue { get; }

        IPrintSchemaTicket PrintSchemaTicket { get; }

        IPrinterPropertyBag DriverProperties { get; }

        IPrinterPropertyBag UserProperties { get; }

        // IPrinterExtensionEventArgs
        string BidiNotification { [return: MarshalAs(UnmanagedType.BStr)] get; }

        Guid ReasonId { get; }

        IPrinterExtensionRequest Request { get; }

        string SourceApplication { [return: MarshalAs(UnmanagedType.BStr)] get; }

        Guid DetailedReasonId { get; }

        /// <summary>
        /// The native value is a BOOL delivered as an int. The adapter turns any nonzero value into
        /// true.
        /// </summary>
        int WindowModal { get; }

        /// <summary>
        /// The parent window handle stays a raw IntPtr and is passed on unchanged.
        /// </summary>
        IntPtr WindowParent { get; }
    }

    [ComImport, Guid("39843BF4-C4D2-41FD-B4B2-AEDBEE5E1900"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPrinterExtensionRequest
    {
        /// <summary>
        /// The HRESULT is passed as a plain int and the message is marshalled as a BSTR.
        /// </summary>
        void Cancel(int hr, [MarshalAs(UnmanagedType.BStr)] string logMessage);

        void Complete();
    }

    [ComImport, Guid("3580A828-07FE-4B94-AC1A-757D9D2D3056"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPrinterQueue
    {
        IntPtr Handle { get; }

        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; }

        void SendBidiQuery([MarshalAs(UnmanagedType.BStr)] string bidiQuery);

        IPrinterPropertyBag GetProperties();
    }

    [ComImport, Guid("FEA77364-DF95-4A23-A905-019B79A8E481"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPrinterPropertyBag
    {
        /// <summary>
        /// Booleans cross as int. The adapter maps nonzero to true and writes 1 or 0.
        /// </summary>
        int GetBool([MarshalAs(UnmanagedType.BStr)] string name);

        void SetBool([MarshalAs(UnmanagedType.BStr)] string name, int value);

        int GetInt32([MarshalAs(UnmanagedType.BStr)] string name);

        void SetInt32([MarshalAs(UnmanagedType.BStr)] string name, int value);

        [return: MarshalAs(UnmanagedType.BStr)]
        string GetString([MarshalAs(UnmanagedType.BStr)] string name);

        void SetString([MarshalAs(UnmanagedType.BStr)] string name, [MarshalAs(UnmanagedType.BStr)] string value);

        /// <summary>
        /// The native side returns a byte count and a pointer to its own buffer. The adapter copies
        /// count bytes and frees the buffer with Marshal.FreeCoTaskMem.
        /// </summary>
        void GetBytes([MarshalAs(UnmanagedType.BStr)] string name, out uint count, out IntPtr value);

        /// <summary>
        /// SizeParamIndex = 1 tells the marshaller that the zero-based parameter 1, count, holds
        /// the array length.
        /// </summary>
        void SetBytes([MarshalAs(UnmanagedType.BStr)] string name, uint count, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] value);

        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetReadStream([MarshalAs(UnmanagedType.BStr)] string name);

        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetWriteStream([MarshalAs(UnmanagedType.BStr)] string name);
    }

    /// <summary>
    /// The IPrintSchemaElement members are repeated first for the same reason as in the event args.
    /// XmlNode is the object the adapter reads and loads XML through.
    /// </summary>
    [ComImport, Guid("E480B861-4708-4E6D-A5B4-A2B4EEB9BAA4"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPrintSchemaTicket
    {
        // IPrintSchemaElement
        object XmlNode { [return: MarshalAs(UnmanagedType.IUnknown)] get; }

        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; }

        string NamespaceUri { [return: MarshalAs(UnmanagedType.BStr)] get; }

        // IPrintSchemaTicket
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetFeatureByKeyName([MarshalAs(UnmanagedType.BStr)] string keyName);

        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetFeature([MarshalAs(UnmanagedType.BStr)] string name, [MarshalAs(UnmanagedType.BStr)] string namespaceUri);

        [return: MarshalAs(UnmanagedType.IUnknown)]
        object ValidateAsync();

        [return: MarshalAs(UnmanagedType.IUnknown)]
        object CommitAsync(IPrintSchemaTicket printTicketCommit);

        /// <summary>
        /// The adapter's Xml setter calls this only after loadXML succeeds, so the print system
        /// sees the new ticket text.
        /// </summary>
        void NotifyXmlChanged();

        /// <summary>
        /// PrintSchemaTicket.GetCapabilitiesXml calls this on every read, so the capabilities
        /// always match the ticket's current state.
        /// </summary>
        IPrintSchemaCapabilities GetCapabilities();

        uint JobCopiesAllDocuments { get; set; }
    }

    /// <summary>
    /// Only the element members are declared because the adapter needs nothing beyond XmlNode.
    /// </summary>
    [ComImport, Guid("5A577640-501D-4927-BCD0-5EF57A7ED175"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPrintSchemaCapabilities
    {
        // IPrintSchemaElement (the capabilities' own members follow and are not called)
        object XmlNode { [return: MarshalAs(UnmanagedType.IUnknown)] get; }

        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; }

        string NamespaceUri { [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
