using System;
using System.Linq;
using System.Reflection;
using System.Xml;
using Stubs.PrinterExtensionHost;
using Tortadex.Common;
using Tortadex.Common.COMAdapter;
using Tortadex.Common.Features;
using Tortadex.Common.Features.AdvancedLayout;
using Tortadex.Common.PrintSchema;
using Tortadex.PrinterExtension.Features.AdvancedLayout;
using Xunit;

namespace PrinterExtension.Tests
{
    /// <summary>
    /// Print settings jobs from the views' side: the advanced layout's booklet and poster items as
    /// the program makes them, and the fax texts (a text the ticket leaves unset, the check on OK).
    /// </summary>
    public class PrintSettingsJobTests : IDisposable
    {
        private const string Namespaces =
            "xmlns:psf=\"http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework\" " +
            "xmlns:psk=\"http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords\" " +
            "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" " +
            "xmlns:ns0000=\"http://example.invalid/printer/v1\"";

        private static string OnOff(string feature)
        {
            return "<psf:Feature name=\"ns0000:" + feature + "\"><psf:Option name=\"ns0000:Off\" /><psf:Option name=\"ns0000:On\" /></psf:Feature>";
        }

        private static string Text(string name, string properties)
        {
            return "<psf:ParameterDef name=\"ns0000:" + name + "\"><psf:Property name=\"psf:DataType\"><psf:Value xsi:type=\"xsd:QName\">xsd:string</psf:Value></psf:Property>" +
                   properties + "</psf:ParameterDef>";
        }

        private static readonly string Capabilities =
            "<psf:PrintCapabilities " + Namespaces + " version=\"1\">" + OnOff("JobBooklet") + OnOff("JobPoster") +
            Text("JobFaxDialingPrefixID", "<psf:Property name=\"psf:DefaultValue\"><psf:Value xsi:type=\"xsd:string\">9</psf:Value></psf:Property>") +
            Text("JobFaxNameID", string.Empty) +
            "</psf:PrintCapabilities>";

        private static readonly string Ticket =
            "<psf:PrintTicket " + Namespaces + " version=\"1\">" +
            "<psf:Feature name=\"ns0000:JobBooklet\"><psf:Option name=\"ns0000:Off\" /></psf:Feature>" +
            "<psf:Feature name=\"ns0000:JobPoster\"><psf:Option name=\"ns0000:Off\" /></psf:Feature>" +
            "</psf:PrintTicket>";

        private readonly MemoryPrinterExtensionContext _context;

        public PrintSettingsJobTests()
        {
            _context = new MemoryPrinterExtensionContext("Printer");
            ((MemoryPrintSchemaTicket)_context.Ticket).Xml = Ticket;
            ((MemoryPrintSchemaTicket)_context.Ticket).CapabilitiesXml = Capabilities;
            AppSpecificFactory.SetFactory<IPrinterExtensionContext>(() => _context);
            AppSpecificFactory.SetFactory<Assembly>(() => typeof(PrintSettingsJobTests).Assembly);
            FeatureStackFactory.Clear();
            PrintSchemaCore.Reset();
        }

        public void Dispose()
        {
            FeatureStackFactory.Clear();
            PrintSchemaCore.Reset();
        }

        private string TicketValue(string name)
        {
            var doc = new XmlDocument();
            doc.LoadXml(_context.Ticket.Xml);
            var nsm = new XmlNamespaceManager(doc.NameTable);
            nsm.AddNamespace("psf", PrintSchemaCore.PsfNamespace);
            XmlNode node = doc.SelectSingleNode("/psf:PrintTicket/psf:Feature[@name='" + name + "']/psf:Option/@name", nsm) ??
                           doc.SelectSingleNode("/psf:PrintTicket/psf:ParameterInit[@name='" + name + "']/psf:Value", nsm);
            return node == null ? null : (node.Value ?? node.InnerText);
        }

        private static void WriteOnOk()
        {
            foreach (IDelayedWritable writable in FeatureStackFactory.GetDelayedWritables())
            {
                writable.Write();
            }
            PrintSchemaCore.SavePrintTicket();
        }

        [Fact]
        public void TheAdvancedLayoutAsksForTheProgramsBookletAndPosterItemsAndPickingOneSwitchesItsFeature()
        {
            // the program's own assembly, as Startup registers it
            AppSpecificFactory.SetFactory<Assembly>(() => typeof(BookletView).Assembly);
            FeatureStackFactory.Clear();

            var booklet = FeatureStackFactory.Make(FeatureStackId.BookletEnabled) as IAdvancedLayoutItem;
            var poster = FeatureStackFactory.Make(FeatureStackId.PosterEnabled) as IAdvancedLayoutItem;
            Assert.IsType<BookletView>(booklet);
            Assert.IsType<PosterEnabledView>(poster);
            Assert.False(booklet.IsSelected);
            Assert.False(poster.IsSelected);

            poster.IsSelected = true;
            Assert.Equal("ns0000:On", TicketValue("ns0000:JobPoster"));
            Assert.True(poster.IsSelected);

            // the layout view deselects the other item when the booklet is chosen
            booklet.IsSelected = true;
            poster.IsSelected = false;
            Assert.Equal("ns0000:On", TicketValue("ns0000:JobBooklet"));
            Assert.Equal("ns0000:Off", TicketValue("ns0000:JobPoster"));
        }

        [Fact]
        public void AFaxTextTheTicketLeavesUnsetShowsItsDefaultAndAnInvalidOneStopsOkAndIsShownByItsView()
        {
            var prefix = (FaxDialingPrefixTestView)FeatureStackFactory.Make(FeatureStackId.FaxDialingPrefix);
            var name = (FaxNameTestView)FeatureStackFactory.Make(FeatureStackId.FaxNames);
            Assert.Equal("9", prefix.FeatureContent.Id);
            Assert.Equal(string.Empty, name.FeatureContent.Id);

            prefix.Type("9x", valid: false);
            Assert.False(FeatureStackFactory.GetValidatables().All(v => v.Validate()));
            Assert.Equal(1, prefix.ToldInvalid);

            prefix.Type("0", valid: true);
            Assert.True(FeatureStackFactory.GetValidatables().All(v => v.Validate()));
            WriteOnOk();
            Assert.Equal("0", TicketValue("ns0000:JobFaxDialingPrefixID"));
        }
    }

    #region Views with the interfaces of 004's fax text views
    [FeatureStackId(FeatureStackId.FaxDialingPrefix)]
    public class FaxDialingPrefixTestView : TestConstrainableView, IContentFeatureView<BaseData>, IValidatableView
    {
        private bool _isValid = true;

        public string FeatureDisplayName { get; set; }
        public BaseData FeatureContent { get; set; }
        public int MinimumLength { get; set; }
        public int MaximumLength { get; set; }
        public int ToldInvalid { get; private set; }
        public event EventHandler<FeatureEventArgs<BaseData>> FeatureContentChanged;

        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                _isValid = value;
                if (!value)
                {
                    ToldInvalid++;
                }
            }
        }

        /// <summary>Typing: the view checks the text itself and passes it on.</summary>
        public void Type(string text, bool valid)
        {
            _isValid = valid;
            FeatureContentChanged(this, new FeatureEventArgs<BaseData>(new BaseData(text, text)));
        }
    }

    [FeatureStackId(FeatureStackId.FaxNames)]
    public class FaxNameTestView : TestConstrainableView, IContentFeatureView<BaseData>
    {
        public string FeatureDisplayName { get; set; }
        public BaseData FeatureContent { get; set; }
        public int MinimumLength { get; set; }
        public int MaximumLength { get; set; }
        public event EventHandler<FeatureEventArgs<BaseData>> FeatureContentChanged = (s, e) => { };
    }
    #endregion
}
