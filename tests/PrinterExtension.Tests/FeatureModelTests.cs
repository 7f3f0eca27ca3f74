/*
 * Runs the feature models against a fixed capabilities document and ticket, with plain test views
 * standing in for the window's controls. Each test makes a view through FeatureStackFactory, which
 * fills its items, limits and selection from those documents. The test then raises the view's
 * events (Pick, Change, Type) and reads the result back through TicketValue. Some values are
 * written only by WriteOnOk, so those tests check the ticket before and after it. State in the
 * factory and in PrintSchemaCore lasts across calls within a test, so the history test clears and
 * resets both before it makes a view again.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Stubs.PrinterExtensionHost;
using Tortadex.Common;
using Tortadex.Common.Features;
using Tortadex.Common.PrintSchema;
using Xunit;

namespace PrinterExtension.Tests
{
    /// <summary>
    /// The feature models behind the print preferences views (FeatureStackFactory, PrintSchemaCore,
    /// ConstraintFactory): options and selection read from the capabilities and ticket, a pick
    /// written into the ticket, constraints, the Configuration Utility's settings. The views are
    /// WPF; here the views are plain classes with the same view interfaces and tags.
    /// </summary>
    public class FeatureModelTests : PrintTicketTest
    {
        /// <summary>
        /// Opens an option with its display name but leaves the element open, so each caller can
        /// add help ids or scored properties before the closing &lt;/psf:Option&gt;. The extra
        /// argument is raw attribute text, such as a constrained attribute with its leading space.
        /// </summary>
        private static string Option(string name, string display, string extra = "")
        {
            return "<psf:Option name=\"" + name + "\"" + extra + "><psf:Property name=\"psk:DisplayName\"><psf:Value xsi:type=\"xsd:string\">" +
                   display + "</psf:Value></psf:Property>";
        }

        /// <summary>
        /// Builds the ns0000:ConstraintHelpId property that the constraint model reports for a
        /// constrained option; for example, 7002 on the short-edge option shows up in its
        /// RestrictedHelpIds.
        /// </summary>
        private static string HelpId(long id)
        {
            return "<psf:Property name=\"ns0000:ConstraintHelpId\"><psf:Value xsi:type=\"xsd:integer\">" + id + "</psf:Value></psf:Property>";
        }

        /// <summary>
        /// Builds a ParameterDef whose psf:DataType is the QName xsd:{type}, followed by the given
        /// limit properties that the models read their ranges and lengths from.
        /// </summary>
        private static string Parameter(string name, string type, string properties)
        {
            return "<psf:ParameterDef name=\"" + name + "\"><psf:Property name=\"psf:DataType\"><psf:Value xsi:type=\"xsd:QName\">xsd:" + type +
                   "</psf:Value></psf:Property>" + properties + "</psf:ParameterDef>";
        }

        /// <summary>
        /// Each property made here is typed xsd:integer, which fits the MinValue, MaxValue,
        /// DefaultValue, MinLength and MaxLength limits it is used for.
        /// </summary>
        private static string Property(string name, string value)
        {
            return "<psf:Property name=\"psf:" + name + "\"><psf:Value xsi:type=\"xsd:integer\">" + value + "</psf:Value></psf:Property>";
        }

        /// <summary>
        /// Duplex has three options: Off, then Long edge constrained by ticket settings with help
        /// id 7001, then Short edge constrained by device settings with help id 7002. The Private
        /// hold option carries a scored property that refers to the HoldKey parameter. The
        /// parameter limits are copies 1 to 999, a PIN of exactly 4 characters, fax numbers up to
        /// 40 characters and user names up to 32.
        /// </summary>
        private static readonly string Capabilities =
            "<psf:PrintCapabilities " + Namespaces + " version=\"1\">" +
            "<psf:Feature name=\"psk:JobDuplexAllDocumentsContiguously\"><psf:Property name=\"psk:DisplayName\"><psf:Value xsi:type=\"xsd:string\">Two-sided</psf:Value></psf:Property>" +
            Option("psk:OneSided", "Off") + "</psf:Option>" +
            Option("psk:TwoSidedLongEdge", "Long edge", " constrained=\"psk:PrintTicketSettings\"") + HelpId(7001) + "</psf:Option>" +
            Option("psk:TwoSidedShortEdge", "Short edge", " constrained=\"psk:DeviceSettings\"") + HelpId(7002) + "</psf:Option>" +
            "</psf:Feature>" +
            "<psf:Feature name=\"psk:PageOrientation\">" + Option("psk:Portrait", "Portrait") + "</psf:Option>" + Option("psk:Landscape", "Landscape") + "</psf:Option></psf:Feature>" +
            "<psf:Feature name=\"psk:DocumentCollate\">" + Option("psk:Collated", "Collated") + "</psf:Option>" + Option("psk:Uncollated", "Uncollated") + "</psf:Option></psf:Feature>" +
            "<psf:Feature name=\"ns0000:JobTonerDarknessValue\">" + Option("ns0000:USEPRINTER", "Printer setting") + "</psf:Option>" +
            Option("ns0000:Level1", "1") + "</psf:Option>" + Option("ns0000:Level2", "2") + "</psf:Option>" + Option("ns0000:Level3", "3") + "</psf:Option></psf:Feature>" +
            "<psf:Feature name=\"ns0000:JobPrintAndHold\">" + Option("ns0000:Off", "Off") + "</psf:Option>" +
            Option("ns0000:Confidential", "Private") + "<psf:ScoredProperty name=\"ns0000:HoldKey\"><psf:ParameterRef name=\"ns0000:HoldKey\" /></psf:ScoredProperty></psf:Option></psf:Feature>" +
            Parameter("psk:JobCopiesAllDocuments", "integer", Property("MinValue", "1") + Property("MaxValue", "999") + Property("DefaultValue", "1")) +
            Parameter("ns0000:HoldKey", "string", Property("MinLength", "4") + Property("MaxLength", "4")) +
            Parameter("ns0000:JobFaxNumberID", "string", Property("MaxLength", "40")) +
            Parameter("ns0000:JobAccountTrackingUserName", "string", Property("MaxLength", "32")) +
            "</psf:PrintCapabilities>";

        /// <summary>
        /// The starting selections are one-sided, portrait, uncollated, toner level 3, hold off,
        /// fax 555 and one copy. The ticket has no HoldKey and no user name, so those tests start
        /// from an empty value.
        /// </summary>
        private static readonly string Ticket =
            "<psf:PrintTicket " + Namespaces + " version=\"1\">" +
            "<psf:Feature name=\"psk:JobDuplexAllDocumentsContiguously\"><psf:Option name=\"psk:OneSided\" /></psf:Feature>" +
            "<psf:Feature name=\"psk:PageOrientation\"><psf:Option name=\"psk:Portrait\" /></psf:Feature>" +
            "<psf:Feature name=\"psk:DocumentCollate\"><psf:Option name=\"psk:Uncollated\" /></psf:Feature>" +
            "<psf:Feature name=\"ns0000:JobTonerDarknessValue\"><psf:Option name=\"ns0000:Level3\" /></psf:Feature>" +
            "<psf:Feature name=\"ns0000:JobPrintAndHold\"><psf:Option name=\"ns0000:Off\" /></psf:Feature>" +
            "<psf:ParameterInit name=\"ns0000:JobFaxNumberID\"><psf:Value xsi:type=\"xsd:string\">555</psf:Value></psf:ParameterInit>" +
            "<psf:ParameterInit name=\"psk:JobCopiesAllDocuments\"><psf:Value xsi:type=\"xsd:integer\">1</psf:Value></psf:ParameterInit>" +
            "</psf:PrintTicket>";

        /// <summary>
        /// Passes these two documents to the base class; the tests read and change the ticket it
        /// holds through TicketValue and _context.
        /// </summary>
        public FeatureModelTests()
            : base("Printer", Ticket, Capabilities)
        {
        }

        [Fact]
        public void AFeatureViewShowsTheOptionsAndSelectionAndAPickGoesIntoTheTicket()
        {
            // The cast holds because the factory makes the class tagged [FeatureStackId(Duplex)],
            // which here is DuplexTestView.
            var view = (DuplexTestView)FeatureStackFactory.Make(FeatureStackId.Duplex);

            Assert.Equal("Two-sided", view.FeatureDisplayName);
            // Item ids are the option names, in capabilities order, with the prefix written as a
            // %psk% token instead of with a colon.
            Assert.Equal(new[] { "%psk%OneSided", "%psk%TwoSidedLongEdge", "%psk%TwoSidedShortEdge" }, view.Items.Select(i => i.Id));
            Assert.Equal(new[] { "Off", "Long edge", "Short edge" }, view.Items.Select(i => i.DisplayName));
            Assert.Equal("%psk%OneSided", view.Selection.Id);

            // Items[1] is the long-edge option. Raising SelectionChanged with it makes the model
            // write the option to the ticket in psk: form and update the view's selection.
            view.Pick(view.Items[1]);

            Assert.Equal("psk:TwoSidedLongEdge", TicketValue("psk:JobDuplexAllDocumentsContiguously"));
            Assert.Equal("%psk%TwoSidedLongEdge", view.Selection.Id);
            // The constrainable registered for the id reports the same token-form value, so
            // constraint checks see the new pick.
            Assert.Equal("%psk%TwoSidedLongEdge", FeatureStackFactory.GetConstrainable(FeatureStackId.Duplex).GetValue());
        }

        [Fact]
        public void ConstrainedOptionsAreRestrictedOrWarnWithTheirHelpIds()
        {
            var view = (DuplexTestView)FeatureStackFactory.Make(FeatureStackId.Duplex);

            // Short edge is restricted from the start because its constrained value is
            // psk:DeviceSettings. Only its own help id is listed, and the feature as a whole is
            // not restricted.
            BaseData shortEdge = view.Items[2];
            Assert.True(shortEdge.IsRestricted);
            Assert.Equal(new long[] { 7002 }, shortEdge.RestrictedHelpIds);
            Assert.Equal(new long[] { 7002 }, view.HelpIds.GetRestricteds().Select(h => h.Id));
            Assert.Empty(view.HelpIds.GetWarnings());
            Assert.False(view.IsFeatureRestricted);

            // choosing the option that conflicts with the ticket brings its warning
            view.Pick(view.Items[1]);
            // Long edge, constrained by print ticket settings, is not restricted, but once it is
            // selected it becomes a warning and its help id 7001 moves into the warnings.
            Assert.True(view.Selection.IsWarningConstraint);
            Assert.Equal(new long[] { 7001 }, view.HelpIds.GetWarnings().Select(h => h.Id));
        }

        [Fact]
        public void ACheckBoxFeatureGetsToggleItemsAndAViewMadeTwiceSharesTheSetting()
        {
            // Making the same id twice gives two separate view objects, but their models share one
            // ticket setting.
            var first = (CollateTestView)FeatureStackFactory.Make(FeatureStackId.Collation);
            var second = (CollateTestView)FeatureStackFactory.Make(FeatureStackId.Collation);

            Assert.NotSame(first, second);
            // Collated is the checked item and Uncollated the unchecked one, even though the
            // ticket starts uncollated.
            Assert.True(first.Items.Single(i => i.Id == "%psk%Collated").ToggleState);
            Assert.False(first.Items.Single(i => i.Id == "%psk%Uncollated").ToggleState);

            // Picking the checked item is what a ticked check box sends; the second view's
            // selection follows it.
            first.Pick(first.Items.Single(i => i.ToggleState));

            Assert.Equal("psk:Collated", TicketValue("psk:DocumentCollate"));
            Assert.True(second.Selection.ToggleState);
            // The test only checks that MakeDeferred returns nothing when its flag is false and a
            // result when it is true.
            Assert.Null(FeatureStackFactory.MakeDeferred(FeatureStackId.Collation, false));
            Assert.NotNull(FeatureStackFactory.MakeDeferred(FeatureStackId.Collation, true));
        }

        [Fact]
        public void ASpinEditTakesTheParameterLimitsAndTheTicketsCountAndWritesOnlyCountsInRange()
        {
            var view = (CopiesTestView)FeatureStackFactory.Make(FeatureStackId.Copies);
            // MinCount and MaxCount come from the MinValue and MaxValue of the copies
            // ParameterDef.
            Assert.Equal(1, view.MinCount);
            Assert.Equal(999, view.MaxCount);

            // 1000 is above MaxCount 999, so nothing is written and the ticket keeps its 1. 3 lies
            // within 1 to 999, so it is written.
            view.Change(1000);
            Assert.Equal("1", TicketValue("psk:JobCopiesAllDocuments"));

            view.Change(3);
            Assert.Equal("3", TicketValue("psk:JobCopiesAllDocuments"));

            // another ticket (a preset) brings its count to the view
            Assert.True(PrintSchemaCore.SetPrintTicketXml(Ticket.Replace("integer\">1</psf:Value>", "integer\">7</psf:Value>")));
            // The replace turns only the copies init into 7, because the fax init is a string.
            // After SetPrintTicketXml the view's Count follows the new ticket.
            Assert.Equal(7, view.Count);
        }

        [Fact]
        public void APinIsShownAndCheckedOnlyWhileAHoldOptionAsksForItAndIsWrittenOnOk()
        {
            // Both views exist before the hold pick, so the pick's effect on the PIN view can be
            // seen.
            var pin = (PinTestView)FeatureStackFactory.Make(FeatureStackId.PrintHoldPIN);
            var hold = (PrintHoldTestView)FeatureStackFactory.Make(FeatureStackId.PrintHold);
            // The 4 comes from the HoldKey MaxLength.
            Assert.Equal(4, pin.MaximumLength);
            Assert.False(pin.IsFeatureVisible);
            // An invalid PIN does not fail validation while the PIN view is hidden. Once the hold
            // option that refers to HoldKey is picked, the view shows and the same invalid state
            // fails.
            pin.IsValid = false;
            Assert.True(FeatureStackFactory.GetValidatables().All(v => v.Validate()));

            // Single needs exactly one item marked IsHold; in these capabilities that is the
            // Private option.
            hold.Pick(hold.Items.Single(i => i.IsHold));
            Assert.True(pin.IsFeatureVisible);
            Assert.False(FeatureStackFactory.GetValidatables().All(v => v.Validate()));

            pin.Type("1234");
            pin.IsValid = true;
            // Typing alone writes nothing. HoldKey appears only after WriteOnOk, together with the
            // ParameterRef inside the hold option.
            Assert.Null(TicketValue("ns0000:HoldKey"));
            WriteOnOk();
            Assert.Equal("1234", TicketValue("ns0000:HoldKey"));
            Assert.Contains("<psf:ParameterRef name=\"ns0000:HoldKey\"", _context.Ticket.Xml);
            Assert.True(FeatureStackFactory.GetValidatables().All(v => v.Validate()));
        }

        [Fact]
        public void AJobAccountingIdTypedInGoesIntoTheTicketAndIsOfferedAgainFromTheHistoryStoredOnOk()
        {
            var user = (JobAccountingUserTestView)FeatureStackFactory.Make(FeatureStackId.JobAccountingUserID);
            // The 32 is the user name parameter's MaxLength.
            Assert.Equal(32, user.MaximumLength);
            Assert.Empty(user.Items);

            // A typed-in name arrives as a BaseData whose id and display name are both the typed
            // text.
            user.Pick(new BaseData("alice", "alice"));
            Assert.Equal("alice", TicketValue("ns0000:JobAccountTrackingUserName"));
            // Stores the ticket's current name in the history that the next view is filled from.
            Assert.All(FeatureStackFactory.GetHistoryStorable(), h => Assert.True(h.UpdateJobAccountingUserPropertyBag()));

            // Clearing the factory, resetting PrintSchemaCore and restoring the original ticket
            // gives a fresh dialog with no user name in the ticket. Only the stored history
            // survives, so the name is offered but not selected.
            FeatureStackFactory.Clear();
            PrintSchemaCore.Reset();
            ((MemoryPrintSchemaTicket)_context.Ticket).Xml = Ticket;
            user = (JobAccountingUserTestView)FeatureStackFactory.Make(FeatureStackId.JobAccountingUserID);
            Assert.Equal(new[] { "alice" }, user.Items.Select(i => i.Id));
            Assert.Null(user.Selection);
        }

        [Fact]
        public void TheFaxNumbersAreWrittenOnOk()
        {
            var fax = (FaxNumbersTestView)FeatureStackFactory.Make(FeatureStackId.FaxNumbers);
            // FeatureContent starts as the ticket's JobFaxNumberID init, 555, and the length limit
            // comes from that parameter's MaxLength of 40.
            Assert.Equal("555", fax.FeatureContent.Id);
            Assert.Equal(40, fax.MaximumLength);

            // Several numbers go in one string, separated here by semicolons; the ticket gets the
            // string exactly as typed, but only on OK.
            fax.Type("555;777");

            WriteOnOk();
            Assert.Equal("555;777", TicketValue("ns0000:JobFaxNumberID"));
        }

        [Fact]
        public void TonerDarknessReadsTheTicketAndTheOptionsDisplayNameByTokenXPath()
        {
            // Token XPaths write each prefix as %prefix%. The ticket's ns0000 option comes back as
            // %lps%Level3, and that same token form is then pasted into the capabilities query.
            string option = PrintSchemaCore.GetTicketData(
                "/%psf%PrintTicket/%psf%Feature[@name='%lps%JobTonerDarknessValue']/%psf%Option/@name");
            Assert.Equal("%lps%Level3", option);

            string display = PrintSchemaCore.GetSingleCapability(string.Format(
                "/%psf%PrintCapabilities/%psf%Feature[@name='%lps%JobTonerDarknessValue']/%psf%Option[@name='{0}']/%psf%Property[@name='%psk%DisplayName']/%psf%Value", option));
            Assert.Equal("3", display);
            // A path that matches nothing gives an empty string, not null.
            Assert.Equal(string.Empty, PrintSchemaCore.GetTicketData("/%psf%PrintTicket/%psf%Feature[@name='%lps%Missing']/%psf%Option/@name"));
        }

        [Fact]
        public void TheConfigurationUtilitysLockedAndDefaultSettingsApplyFromTheShellAndLockedOnesHoldOnOk()
        {
            // With the source application set to explorer.exe, IsExplorer is true. The queue
            // property Configuration.xml holds one locked setting and two default settings,
            // written with unquoted attributes.
            _context.SourceApplication = "explorer.exe";
            _context.Queue.GetProperties().SetString("Configuration.xml",
                "<Configure><Locked><psf:PrintTicket><psf:Feature name=psk:PageOrientation><psf:Option name=psk:Landscape /></psf:Feature></psf:PrintTicket></Locked>" +
                "<Default><psf:PrintTicket><psf:ParameterInit name=psk:JobCopiesAllDocuments><psf:Value type=xsd:integer>5</psf:Value></psf:ParameterInit>" +
                "<psf:Feature name=psk:JobDuplexAllDocumentsContiguously><psf:Option name=psk:TwoSidedLongEdge /></psf:Feature></psf:PrintTicket></Default></Configure>");

            Assert.True(PrintSchemaCore.IsExplorer);
            // There are three entries: orientation, which is locked, and copies and duplex, which
            // are defaults. Each maps the feature name to a tuple of its value and section.
            Assert.Equal(3, PrintSchemaCore.DicConfigUtil.Count);
            Assert.Equal(Tuple.Create("psk:Landscape", "Locked"), PrintSchemaCore.DicConfigUtil["psk:PageOrientation"]);

            // Passing true applies the configured values to the ticket: landscape, 5 copies and
            // long edge.
            PrintSchemaCore.ChangePreferenceProcess(true);
            Assert.Equal("psk:Landscape", TicketValue("psk:PageOrientation"));
            Assert.Equal("5", TicketValue("psk:JobCopiesAllDocuments"));
            Assert.Equal("psk:TwoSidedLongEdge", TicketValue("psk:JobDuplexAllDocumentsContiguously"));

            // the locked feature's view is disabled
            var orientation = (OrientationTestView)FeatureStackFactory.Make(FeatureStackId.PageOrientation);
            // The locked orientation's view is not config-enabled, and its QPBSelection is the
            // locked landscape option.
            Assert.False(orientation.IsFeatureConfigUtilEnabled);
            Assert.Equal("%psk%Landscape", orientation.QPBSelection.Id);

            // the user's changes: on OK the locked value is put back, the default one stays changed
            PrintSchemaCore.SetOption("%psk%PageOrientation", "%psk%Portrait");
            PrintSchemaCore.SetOption("%psk%JobDuplexAllDocumentsContiguously", "%psk%OneSided");
            PrintSchemaCore.ChangePreferenceProcess(false);
            Assert.Equal("psk:Landscape", TicketValue("psk:PageOrientation"));
            Assert.Equal("psk:OneSided", TicketValue("psk:JobDuplexAllDocumentsContiguously"));
        }
    }

    #region Views with the interfaces of 004's feature views
    /// <summary>
    /// Base for the test views, visible and enabled by default with empty help ids. The models set
    /// these flags and the tests read them.
    /// </summary>
    public abstract class TestConstrainableView : IConstrainableView
    {
        public HelpIdsEventArgs HelpIds { get; set; } = new HelpIdsEventArgs();
        public bool IsFeatureVisible { get; set; } = true;
        public bool IsFeatureRestricted { get; set; }
        public bool IsFeatureEnabled { get; set; } = true;
    }

    /// <summary>
    /// Pick raises SelectionChanged as a user's choice would. The model behind the view fills
    /// Items, Selection and the other properties.
    /// </summary>
    public abstract class TestSelectionView<T> : TestConstrainableView, ISelectionFeatureView<T> where T : BaseData
    {
        public ReadOnlyCollection<T> Items { get; set; }
        public T Selection { get; set; }
        public string FeatureDisplayName { get; set; }
        public string DefaultValue { get; set; }
        public T QPBSelection { get; set; }
        public bool IsFeatureConfigUtilEnabled { get; set; } = true;
        public event EventHandler<FeatureEventArgs<T>> SelectionChanged;

        public void Pick(T item)
        {
            SelectionChanged(this, new FeatureEventArgs<T>(item));
        }
    }

    /// <summary>
    /// Each class below is tagged with the id the factory makes it for, one class per id.
    /// </summary>
    [FeatureStackId(FeatureStackId.Duplex, FeatureStackLevel.Level150)]
    public class DuplexTestView : TestSelectionView<BaseData> { }

    [FeatureStackId(FeatureStackId.PageOrientation)]
    public class OrientationTestView : TestSelectionView<BaseData> { }

    [FeatureStackId(FeatureStackId.PrintHold)]
    public class PrintHoldTestView : TestSelectionView<Tortadex.Common.Features.PrintHold.PrintHoldData> { }

    [FeatureStackId(FeatureStackId.JobAccountingUserID, FeatureStackLevel.Job)]
    public class JobAccountingUserTestView : TestSelectionView<BaseData>, IEditableSelectionFeatureView
    {
        public int MaximumLength { get; set; }
        public bool IsTextEditable { get; set; } = true;
    }

    [FeatureStackId(FeatureStackId.FaxNumbers)]
    public class FaxNumbersTestView : TestConstrainableView, IContentFeatureView<BaseData>, IValidatableView
    {
        public string FeatureDisplayName { get; set; }
        public BaseData FeatureContent { get; set; }
        public int MinimumLength { get; set; }
        public int MaximumLength { get; set; }
        public bool IsValid { get; set; }
        /// <summary>
        /// Starting with an empty handler lets Type raise the event even when nothing has
        /// subscribed.
        /// </summary>
        public event EventHandler<FeatureEventArgs<BaseData>> FeatureContentChanged = (s, e) => { };

        public void Type(string text)
        {
            FeatureContentChanged(this, new FeatureEventArgs<BaseData>(new BaseData(text, text)));
        }
    }

    /// <summary>
    /// ToggleData items carry the ToggleState that marks the checked option.
    /// </summary>
    [FeatureStackId(FeatureStackId.Collation)]
    public class CollateTestView : TestSelectionView<ToggleData> { }

    [FeatureStackId(FeatureStackId.Copies)]
    public class CopiesTestView : TestConstrainableView, ISpinEditView
    {
        public string FeatureDisplayName { get; set; }
        public int Count { get; set; }
        public int MinCount { get; set; }
        public int MaxCount { get; set; }
        public event EventHandler<FeatureEventArgs<int>> CountChanged;

        /// <summary>
        /// Raises CountChanged as a spin edit would; the model decides whether the count is within
        /// the limits.
        /// </summary>
        public void Change(int count)
        {
            CountChanged(this, new FeatureEventArgs<int>(count));
        }
    }

    [FeatureStackId(FeatureStackId.PrintHoldPIN)]
    public class PinTestView : TestConstrainableView, IContentFeatureView<BaseData>, IValidatableView
    {
        public string FeatureDisplayName { get; set; }
        public BaseData FeatureContent { get; set; }
        public int MinimumLength { get; set; }
        public int MaximumLength { get; set; }
        /// <summary>
        /// Starts valid; the tests set IsValid to act as the PIN box's own check.
        /// </summary>
        public bool IsValid { get; set; } = true;
        public event EventHandler<FeatureEventArgs<BaseData>> FeatureContentChanged;

        public void Type(string text)
        {
            FeatureContentChanged(this, new FeatureEventArgs<BaseData>(new BaseData(text, text)));
        }
    }
    #endregion
}
