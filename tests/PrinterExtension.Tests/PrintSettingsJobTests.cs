/*
 * Tests print settings jobs through the views. Capabilities and ticket XML are built here and
 * handed to the PrintTicketTest base, which loads them into an in-memory context and resets the
 * factory and schema. The capabilities hold booklet and poster on/off features, two string fax
 * parameters, and a fold feature whose two options are both constrained and carry help ids. Views
 * are made through FeatureStackFactory by FeatureStackId and driven like a dialog would drive
 * them. Results are read back with TicketValue. The test views at the end are tagged with
 * FeatureStackId, so the factory finds them in this assembly. The first test instead points the
 * factory at the program's assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Tortadex.Common;
using Tortadex.Common.Features;
using Tortadex.Common.Features.AdvancedLayout;
using Tortadex.Common.PrintSchema;
using Tortadex.PrinterExtension.Features.AdvancedLayout;
using Xunit;

namespace PrinterExtension.Tests
{
    /// <summary>
    /// Print settings jobs from the views' side: the advanced layout's booklet and poster items as
    /// the program makes them (and when they tell the layout view of a change), constraint help ids, and the fax texts (a text the ticket leaves
    /// unset, the length check on OK).
    /// </summary>
    public class PrintSettingsJobTests : PrintTicketTest
    {
        private static string OnOff(string feature)
        {
            // Feature name keeps whatever prefix is passed while the options are always ns0000.
            // For example, OnOff("psk:PagePoster") gives options "ns0000:Off" and "ns0000:On".
            return "<psf:Feature name=\"" + feature + "\"><psf:Option name=\"ns0000:Off\" /><psf:Option name=\"ns0000:On\" /></psf:Feature>";
        }

        private static string Text(string name, string properties)
        {
            // A string parameter definition. The properties text is pasted in as it is: a default
            // and a maximum length for the prefix, nothing for the name.
            return "<psf:ParameterDef name=\"ns0000:" + name + "\"><psf:Property name=\"psf:DataType\"><psf:Value xsi:type=\"xsd:QName\">xsd:string</psf:Value></psf:Property>" +
                   properties + "</psf:ParameterDef>";
        }

        private static string HelpIdProperty(string name, long id)
        {
            // An integer property carrying a help id, such as ConstraintHelpId 7101.
            return "<psf:Property name=\"ns0000:" + name + "\"><psf:Value xsi:type=\"xsd:integer\">" + id + "</psf:Value></psf:Property>";
        }

        /// <summary>
        /// The fold feature's options are both constrained: None by device settings with help id
        /// 7101, and Half by admin settings with 7102. The feature itself carries info help id
        /// 7100.
        /// </summary>
        private static readonly string Capabilities =
            "<psf:PrintCapabilities " + Namespaces + " version=\"1\">" + OnOff("ns0000:JobBooklet") + OnOff("psk:PagePoster") +
            Text("JobFaxDialingPrefixID", "<psf:Property name=\"psf:DefaultValue\"><psf:Value xsi:type=\"xsd:string\">9</psf:Value></psf:Property>" +
                 "<psf:Property name=\"psf:MaxLength\"><psf:Value xsi:type=\"xsd:integer\">4</psf:Value></psf:Property>") +
            Text("JobFaxNameID", string.Empty) +
            "<psf:Feature name=\"ns0000:JobFold\">" + HelpIdProperty("InfoHelpId", 7100) +
            "<psf:Option name=\"ns0000:None\" constrained=\"psk:DeviceSettings\">" + HelpIdProperty("ConstraintHelpId", 7101) + "</psf:Option>" +
            "<psf:Option name=\"ns0000:Half\" constrained=\"psk:AdminSettings\">" + HelpIdProperty("ConstraintHelpId", 7102) + "</psf:Option></psf:Feature>" +
            "</psf:PrintCapabilities>";

        /// <summary>
        /// Booklet and poster both start Off, and neither fax parameter is given a value, so the
        /// prefix has to fall back to its default.
        /// </summary>
        private static readonly string Ticket =
            "<psf:PrintTicket " + Namespaces + " version=\"1\">" +
            "<psf:Feature name=\"ns0000:JobBooklet\"><psf:Option name=\"ns0000:Off\" /></psf:Feature>" +
            "<psf:Feature name=\"psk:PagePoster\"><psf:Option name=\"ns0000:Off\" /></psf:Feature>" +
            "</psf:PrintTicket>";

        public PrintSettingsJobTests()
            : base("Printer", Ticket, Capabilities)
        {
        }

        [Fact]
        public void TheAdvancedLayoutAsksForTheProgramsBookletAndPosterItemsAndPickingOneSwitchesItsFeature()
        {
            // the program's own assembly, as Startup registers it
            AppSpecificFactory.SetFactory<Assembly>(() => typeof(BookletView).Assembly);
            // Clears views already made, so the next Make picks the program's BookletView and
            // PosterEnabledView from the assembly just registered.
            FeatureStackFactory.Clear();

            var booklet = FeatureStackFactory.Make(FeatureStackId.BookletEnabled) as IAdvancedLayoutItem;
            var poster = FeatureStackFactory.Make(FeatureStackId.PosterEnabled) as IAdvancedLayoutItem;
            Assert.IsType<BookletView>(booklet);
            Assert.IsType<PosterEnabledView>(poster);
            Assert.False(booklet.IsSelected);
            Assert.False(poster.IsSelected);
            var announced = new List<bool>();
            // Records only IsSelected notifications, with the value at the time of each.
            poster.PropertyChanged += (s, e) => { if (e.PropertyName == "IsSelected") announced.Add(poster.IsSelected); };

            // Selecting writes "ns0000:On" to the ticket at once and announces the change once.
            poster.IsSelected = true;
            Assert.Equal("ns0000:On", TicketValue("psk:PagePoster"));
            Assert.True(poster.IsSelected);
            Assert.Equal(new[] { true }, announced);

            // the layout view deselects the other item when the booklet is chosen: written, not announced back
            booklet.IsSelected = true;
            // Deselecting from the caller writes Off, but the announced list stays at its single
            // entry.
            poster.IsSelected = false;
            Assert.Equal("ns0000:On", TicketValue("ns0000:JobBooklet"));
            Assert.Equal("ns0000:Off", TicketValue("psk:PagePoster"));
            Assert.Equal(new[] { true }, announced);

            // switched on and off by another ticket (a preset): announced
            string ticket = PrintSchemaCore.GetPrintTicketXml();
            Assert.True(PrintSchemaCore.SetPrintTicketXml(ticket.Replace("<psf:Feature name=\"psk:PagePoster\"><psf:Option name=\"ns0000:Off\" />", "<psf:Feature name=\"psk:PagePoster\"><psf:Option name=\"ns0000:On\" />")));
            Assert.True(poster.IsSelected);
            // Setting the saved ticket back returns poster to Off. Both ticket swaps announce,
            // giving true, true, false.
            Assert.True(PrintSchemaCore.SetPrintTicketXml(ticket));
            Assert.False(poster.IsSelected);
            Assert.Equal(new[] { true, true, false }, announced);
        }

        [Fact]
        public void AFeatureWhoseOptionsAreAllRestrictedIsRestrictedAndShowsTheReasonsAndItsInfoEntries()
        {
            // Made from this assembly's FoldTestView through its FeatureStackId tag.
            var fold = (FoldTestView)FeatureStackFactory.Make(FeatureStackId.Fold);

            // Both fold options are constrained, so the whole feature counts as restricted.
            Assert.True(fold.IsFeatureRestricted);
            // Restricted help ids come from each option's ConstraintHelpId, in option order.
            Assert.Equal(new long[] { 7101, 7102 }, fold.HelpIds.GetRestricteds().Select(h => h.Id));
            // The feature-level InfoHelpId is listed separately as an Info entry, and no warning
            // exists.
            Assert.Equal(new long[] { 7100 }, fold.HelpIds.GetInfos().Select(h => h.Id));
            Assert.Equal(ConstraintHelpType.Info, fold.HelpIds.GetInfos().Single().HelpType);
            Assert.Empty(fold.HelpIds.GetWarnings());
        }

        [Fact]
        public void AFaxTextTheTicketLeavesUnsetShowsItsDefaultAndOnOkItsLengthIsCheckedAndToldToItsView()
        {
            var prefix = (FaxDialingPrefixTestView)FeatureStackFactory.Make(FeatureStackId.FaxDialingPrefix);
            var name = (FaxNameTestView)FeatureStackFactory.Make(FeatureStackId.FaxNames);
            // The ticket leaves the prefix unset, so the view shows the capabilities' DefaultValue
            // "9". The name parameter has no default and shows an empty string.
            Assert.Equal("9", prefix.FeatureContent.Id);
            Assert.Equal(string.Empty, name.FeatureContent.Id);

            // untouched (the view never marked itself valid): OK passes
            Assert.True(FeatureStackFactory.GetValidatables().All(v => v.Validate()));
            // Validation marks the view valid even though it never set IsValid itself.
            Assert.True(prefix.IsValid);

            // Five characters exceed the MaxLength of 4, so validation fails and the view is told
            // it is invalid.
            prefix.Type("12345");
            Assert.False(FeatureStackFactory.GetValidatables().All(v => v.Validate()));
            Assert.False(prefix.IsValid);

            prefix.Type(string.Empty);
            Assert.True(FeatureStackFactory.GetValidatables().All(v => v.Validate()));
            WriteOnOk();
            // TicketValue returns null for an unset parameter, so an empty string means OK wrote
            // the emptied prefix into the ticket.
            Assert.Equal(string.Empty, TicketValue("ns0000:JobFaxDialingPrefixID"));
        }
    }

    #region Views with the interfaces of 004's views
    /// <summary>Like 004's FaxDialingPrefixView: not valid until told or typed into.</summary>
    [FeatureStackId(FeatureStackId.FaxDialingPrefix)]
    public class FaxDialingPrefixTestView : TestConstrainableView, IContentFeatureView<BaseData>, IValidatableView
    {
        public string FeatureDisplayName { get; set; }
        public BaseData FeatureContent { get; set; }
        public int MinimumLength { get; set; }
        public int MaximumLength { get; set; }
        public bool IsValid { get; set; }
        public event EventHandler<FeatureEventArgs<BaseData>> FeatureContentChanged;

        /// <summary>
        /// Raises the change as if typed, with the text as both values. The event has no empty
        /// default handler, so this needs the factory to have subscribed first.
        /// </summary>
        public void Type(string text)
        {
            FeatureContentChanged(this, new FeatureEventArgs<BaseData>(new BaseData(text, text)));
        }
    }

    [FeatureStackId(FeatureStackId.Fold)]
    public class FoldTestView : TestSelectionView<BaseData> { }

    [FeatureStackId(FeatureStackId.FaxNames)]
    public class FaxNameTestView : TestConstrainableView, IContentFeatureView<BaseData>
    {
        public string FeatureDisplayName { get; set; }
        public BaseData FeatureContent { get; set; }
        public int MinimumLength { get; set; }
        public int MaximumLength { get; set; }
        /// <summary>
        /// The empty default handler lets the event be raised without a subscriber.
        /// </summary>
        public event EventHandler<FeatureEventArgs<BaseData>> FeatureContentChanged = (s, e) => { };
    }
    #endregion
}
