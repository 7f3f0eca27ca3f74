/*
 * Tests PrinterHandler and Command.Push against the queues that TestHost.SeedQueues fakes, where
 * each queue is a name mapped to string properties. The seeded queues are Q1 (supported, version
 * 1.0, colour, empty Configuration.xml), Mono (supported, no colour) and Plain (not supported).
 * Push reads an .xdc file of Save and Locked print tickets. It drops the entries the option xml or
 * the queue rejects, then writes the rest to each supported queue's Configuration.xml with a fresh
 * ConfigurationUniqueKey. TestHost.ReadQueues shows the properties afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ConfigurationUtility.CmdFramework;
using ConfigurationUtility.PrinterHandlerSystem;
using Xunit;

namespace ConfigurationUtility.Tests
{
    public class PrinterTests
    {
        /// <summary>
        /// Push files need this print schema namespace to parse as print tickets.
        /// </summary>
        private const string PsfNs = "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework";

        public PrinterTests()
        {
            // Seeding runs before every test, so a Configuration.xml written by one push test
            // never reaches another.
            TestHost.SeedQueues(new Dictionary<string, Dictionary<string, string>>
            {
                ["Q1"] = new Dictionary<string, string> { ["ConfigurationUtilitySupported"] = "true", ["PDCUVersionSupported"] = "1.0", ["Config:ColorPrinter"] = "Installed", ["Configuration.xml"] = "" },
                ["Mono"] = new Dictionary<string, string> { ["ConfigurationUtilitySupported"] = "true", ["Config:ColorPrinter"] = "NotInstalled" },
                ["Plain"] = new Dictionary<string, string> { ["ConfigurationUtilitySupported"] = "false" },
            });
        }

        [Fact]
        public void Queue_support_and_colour_are_read_from_the_queue_properties()
        {
            Assert.True(PrinterHandler.IsConfigurationUtilitySupported("Q1"));
            // A queue that was never seeded counts as unsupported rather than throwing.
            Assert.False(PrinterHandler.IsConfigurationUtilitySupported("Nope"));
            Assert.True(PrinterHandler.IsColor("Q1"));
            // Colour follows Config:ColorPrinter: "Installed" counts as colour, "NotInstalled" as
            // mono.
            Assert.False(PrinterHandler.IsColor("Mono"));
        }

        [Fact]
        public void Colour_and_mono_features_get_the_prefix_of_the_printer_as_whole_words()
        {
            // Attribute values are unquoted here, the same form Push writes into
            // Configuration.xml. JobTonerDarkness is a prefix of JobTonerDarknessValue, which is
            // why whole-word matching matters.
            string ticket = "<psf:Feature name=ns0000:JobTonerDarkness><psf:Option name=ns0000:Manual /></psf:Feature>" +
                            "<psf:Feature name=ns0000:JobTonerDarknessValue><psf:Option name=ns0000:Level3 /></psf:Feature>" +
                            "<psf:Feature name=psk:PageOutputColor><psf:Option name=psk:Color /></psf:Feature>";

            string colour = PrinterHandler.HandleColorMono(ticket, "Q1");
            string mono = PrinterHandler.HandleColorMono(ticket, "Mono");

            Assert.Contains("name=ColorQuality_ns0000:JobTonerDarkness>", colour);
            Assert.Contains("name=ColorQuality_ns0000:JobTonerDarknessValue>", colour);
            Assert.Contains("name=ColorQuality_psk:PageOutputColor>", colour);
            // No name may be prefixed twice, which would happen if the shorter feature name were
            // also replaced inside the longer one.
            Assert.DoesNotContain("Quality_ColorQuality_", colour);
            Assert.Contains("name=MonoQuality_ns0000:JobTonerDarknessValue>", mono);
            // On a mono printer only JobTonerDarknessValue is renamed, and nothing gets the colour
            // prefix.
            Assert.DoesNotContain("ColorQuality_", mono);
        }

        // A user-name hold in the queue's current ticket whose job user name is not set leaves the rest of the ticket readable.
        [Fact]
        public void A_queue_ticket_with_a_user_name_hold_and_no_job_user_name_is_read_whole()
        {
            // The user-name ScoredProperty has no value, so no job user name is set.
            string ticket = "<psf:PrintTicket xmlns:psf=\"" + PsfNs + "\" xmlns:ns0000=\"http://schemas.brivotix.com/windows/2007/01/printing/printschemakeywords\">" +
                "<psf:Feature name=\"ns0000:JobPrintAndHold\"><psf:Option name=\"ns0000:UserName\"><psf:ScoredProperty name=\"ns0000:JobPrintAndHoldUserName\" /></psf:Option></psf:Feature>" +
                "<psf:Feature name=\"psk:PageOrientation\"><psf:Option name=\"psk:Landscape\" /></psf:Feature></psf:PrintTicket>";

            var settings = Utils.Utility.NewConvertPTToDictionary(ticket, false);

            // The hold option survives even though its user name is missing.
            Assert.Equal("ns0000:UserName", settings["ns0000:JobPrintAndHold"].Item1);
            Assert.Equal("psk:Landscape", settings["psk:PageOrientation"].Item1);
        }

        [Fact]
        public void Push_writes_the_configuration_to_each_supported_queue()
        {
            string file = Path.Combine(Path.GetTempPath(), "pdcu-push-" + Guid.NewGuid().ToString("N") + ".xdc");
            File.WriteAllText(file,
                "<Configure><Save><psf:PrintTicket xmlns:psf=\"" + PsfNs + "\">" +
                "<psf:Feature name=\"psk:PageOrientation\"><psf:Option name=\"psk:Landscape\" /></psf:Feature>" +
                "<psf:Feature name=\"psk:JobDuplexAllDocumentsContiguously\"><psf:Option name=\"psk:TwoSidedShortEdge\" /></psf:Feature>" +
                "</psf:PrintTicket></Save><Locked><psf:PrintTicket xmlns:psf=\"" + PsfNs + "\">" +
                "<psf:ParameterInit name=\"psk:JobCopiesAllDocuments\"><psf:Value type=\"xsd:integer\">3</psf:Value></psf:ParameterInit>" +
                "<psf:Feature name=\"ns0000:JobPrintDarkness\"><psf:Option name=\"ns0000:Level9\" /></psf:Feature>" +
                "</psf:PrintTicket></Locked></Configure>");
            try
            {
                ErrorCode result = ErrorCode.E_SUCCESS;
                // The result starts as E_SUCCESS, so the assertion below proves that Push changed
                // it.
                string output = TestHost.Console(() => result = Command.Push(file, new List<string> { "Q1", "Plain" }));

                // Plain is not supported: the run reports it and ends with its code; Q1 is written.
                Assert.Equal(ErrorCode.E_INVALIDQUEUE, result);
                Assert.Contains(string.Format(TestHost.Str("STR_Success"), "Q1"), output);
                Assert.Contains(string.Format(TestHost.Str("STR_InvalidQueue"), "Plain"), output);

                var q1 = TestHost.ReadQueues()["Q1"];
                string config = q1["Configuration.xml"];
                Assert.StartsWith("<Configure>", config);
                // The queue copy drops the namespace declarations and the quotes around attribute
                // values.
                Assert.Contains("<Save><psf:PrintTicket><psf:Feature name=psk:PageOrientation><psf:Option name=psk:Landscape /></psf:Feature>", config);
                Assert.Contains("<Locked><psf:PrintTicket><psf:ParameterInit name=psk:JobCopiesAllDocuments><psf:Value type=xsd:integer>3</psf:Value>", config);
                // an option the option xml does not hold, and one the printer cannot do, stay out
                Assert.DoesNotContain("JobPrintDarkness", config);
                Assert.DoesNotContain("JobDuplexAllDocumentsContiguously", config);
                // Every push stores a new key that must parse as a GUID.
                Assert.True(Guid.TryParse(q1["ConfigurationUniqueKey"], out _));
                // The unsupported queue keeps only its one seeded property: nothing is written to
                // it.
                Assert.Equal(new[] { "ConfigurationUtilitySupported" }, TestHost.ReadQueues()["Plain"].Keys);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void Push_reports_features_newer_than_the_queue_supports()
        {
            string file = Path.Combine(Path.GetTempPath(), "pdcu-push-" + Guid.NewGuid().ToString("N") + ".xdc");
            File.WriteAllText(file,
                "<Configure><Save><psf:PrintTicket xmlns:psf=\"" + PsfNs + "\">" +
                "<psf:Feature name=\"psk:JobDuplexAllDocumentsContiguously\"><psf:Option name=\"psk:TwoSidedLongEdge\" /></psf:Feature>" +
                "</psf:PrintTicket></Save></Configure>");
            try
            {
                // A version mismatch is reported but still counts as success.
                string output = TestHost.Console(() => Assert.Equal(ErrorCode.E_SUCCESS, Command.Push(file, new List<string> { "Q1" })));
                Assert.Contains(string.Format(TestHost.Str("STR_VersionMismatch"), "Q1"), output);
                // Here the duplex option is written anyway, unlike TwoSidedShortEdge in the test
                // above, which is dropped.
                Assert.Contains("psk:TwoSidedLongEdge", TestHost.ReadQueues()["Q1"]["Configuration.xml"]);
            }
            finally
            {
                File.Delete(file);
            }
        }

        // A confidential print-and-hold goes to the queue only with its PIN, and the PIN takes the hold's Save control.
        [Fact]
        public void Push_writes_a_confidential_hold_only_with_its_pin()
        {
            string file = Path.Combine(Path.GetTempPath(), "pdcu-push-" + Guid.NewGuid().ToString("N") + ".xdc");
            string hold = "<psf:Feature name=\"ns0000:JobPrintAndHold\"><psf:Option name=\"ns0000:Confidential\" /></psf:Feature>";
            string pin = "<psf:ParameterInit name=\"ns0000:HoldKey\"><psf:Value type=\"xsd:string\">1234</psf:Value></psf:ParameterInit>";
            try
            {
                // The hold is under Save and its PIN under Locked.
                File.WriteAllText(file, "<Configure><Save><psf:PrintTicket xmlns:psf=\"" + PsfNs + "\">" + hold + "</psf:PrintTicket></Save>" +
                    "<Locked><psf:PrintTicket xmlns:psf=\"" + PsfNs + "\">" + pin + "</psf:PrintTicket></Locked></Configure>");
                TestHost.Console(() => Assert.Equal(ErrorCode.E_SUCCESS, Command.Push(file, new List<string> { "Q1" })));
                string config = TestHost.ReadQueues()["Q1"]["Configuration.xml"];
                Assert.Contains("<Save><psf:PrintTicket><psf:Feature name=ns0000:JobPrintAndHold><psf:Option name=ns0000:Confidential />", config);
                Assert.Contains("<psf:ParameterInit name=ns0000:HoldKey><psf:Value type=xsd:string>1234</psf:Value>", config);
                // Both end up in the Save section, so no Locked section remains.
                Assert.DoesNotContain("<Locked>", config);

                File.WriteAllText(file, "<Configure><Save><psf:PrintTicket xmlns:psf=\"" + PsfNs + "\">" + hold +
                    "<psf:Feature name=\"psk:PageOrientation\"><psf:Option name=\"psk:Landscape\" /></psf:Feature></psf:PrintTicket></Save></Configure>");
                // The same hold without a PIN is dropped, while the orientation in the same ticket
                // is still written.
                TestHost.Console(() => Assert.Equal(ErrorCode.E_SUCCESS, Command.Push(file, new List<string> { "Q1" })));
                config = TestHost.ReadQueues()["Q1"]["Configuration.xml"];
                Assert.Contains("psk:Landscape", config);
                Assert.DoesNotContain("JobPrintAndHold", config);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void Push_of_a_file_that_is_no_configuration_fails_without_touching_the_queue()
        {
            string file = Path.Combine(Path.GetTempPath(), "pdcu-push-" + Guid.NewGuid().ToString("N") + ".xdc");
            File.WriteAllText(file, "not a configuration");
            try
            {
                // Text that is not XML gives E_INPUTFILEERROR, and a path to no file gives
                // E_FILENOTEXIST.
                TestHost.Console(() => Assert.Equal(ErrorCode.E_INPUTFILEERROR, Command.Push(file, new List<string> { "Q1" })));
                TestHost.Console(() => Assert.Equal(ErrorCode.E_FILENOTEXIST, Command.Push(file + ".gone", new List<string> { "Q1" })));
                // Q1's Configuration.xml is still the empty string it was seeded with.
                Assert.Equal("", TestHost.ReadQueues()["Q1"]["Configuration.xml"]);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
