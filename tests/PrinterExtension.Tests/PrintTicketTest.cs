using System;
using System.Reflection;
using System.Xml;
using Stubs.PrinterExtensionHost;
using Tortadex.Common;
using Tortadex.Common.COMAdapter;
using Tortadex.Common.Features;
using Tortadex.Common.PrintSchema;

namespace PrinterExtension.Tests
{
    /// <summary>
    /// The start of the feature tests: a print ticket and capabilities in the host stand-in's context,
    /// the views tagged in this assembly, and the feature models and print schema read afresh.
    /// </summary>
    public abstract class PrintTicketTest : IDisposable
    {
        protected const string Namespaces =
            "xmlns:psf=\"http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework\" " +
            "xmlns:psk=\"http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords\" " +
            "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" " +
            "xmlns:ns0000=\"http://example.invalid/printer/v1\"";

        protected readonly MemoryPrinterExtensionContext _context;

        protected PrintTicketTest(string queue, string ticket, string capabilities)
        {
            _context = new MemoryPrinterExtensionContext(queue);
            ((MemoryPrintSchemaTicket)_context.Ticket).Xml = ticket;
            ((MemoryPrintSchemaTicket)_context.Ticket).CapabilitiesXml = capabilities;
            AppSpecificFactory.SetFactory<IPrinterExtensionContext>(() => _context);
            AppSpecificFactory.SetFactory<Assembly>(() => typeof(PrintTicketTest).Assembly);
            FeatureStackFactory.Clear();
            PrintSchemaCore.Reset();
        }

        public virtual void Dispose()
        {
            FeatureStackFactory.Clear();
            PrintSchemaCore.Reset();
        }

        /// <summary>
        /// What OK does with the print settings: the kept edits are written and the ticket saved.
        /// </summary>
        protected static void WriteOnOk()
        {
            foreach (IDelayedWritable writable in FeatureStackFactory.GetDelayedWritables())
            {
                writable.Write();
            }
            PrintSchemaCore.SavePrintTicket();
        }

        /// <summary>
        /// The chosen option of a feature, or the value of a parameter, in the context's ticket; null when unset.
        /// </summary>
        protected string TicketValue(string name)
        {
            var doc = new XmlDocument();
            doc.LoadXml(_context.Ticket.Xml);
            var nsm = new XmlNamespaceManager(doc.NameTable);
            nsm.AddNamespace("psf", PrintSchemaCore.PsfNamespace);
            XmlNode node = doc.SelectSingleNode("/psf:PrintTicket/psf:Feature[@name='" + name + "']/psf:Option/@name", nsm) ??
                           doc.SelectSingleNode("/psf:PrintTicket/psf:ParameterInit[@name='" + name + "']/psf:Value", nsm);
            return node == null ? null : (node.Value ?? node.InnerText);
        }
    }
}
