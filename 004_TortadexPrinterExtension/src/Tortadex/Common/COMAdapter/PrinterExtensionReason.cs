using System;

namespace Tortadex.Common.COMAdapter
{
    /// <summary>
    /// The reasons the print system starts a printer extension (printerextension.h).
    /// </summary>
    public static class PrinterExtensionReason
    {
        public static readonly Guid PrintPreferences = new Guid("EC8F261F-267C-469F-B5D6-3933023C29CC");

        public static readonly Guid DriverEvent = new Guid("23BB1328-63DE-4293-915B-A6A23D929ACB");
    }
}
