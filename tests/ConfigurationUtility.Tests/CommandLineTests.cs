/*
 * Checks the command-line layer of the configuration utility: how CmdArgumentParserImpl turns
 * split arguments into an ErrorCode and its command flags, file paths and queue lists, what
 * Command.Help prints, and the message CmdErrorHandler prints for each error code. Every call that
 * writes to the console runs inside TestHost.Console, and the tests treat the string it returns as
 * the printed text. TestHost.Str(key) gives the resource text a key stands for, so the tests
 * compare against the real messages.
 */
using System;
using System.Linq;
using ConfigurationUtility.CmdFramework;
using Xunit;

namespace ConfigurationUtility.Tests
{
    public class CommandLineTests
    {
        // "/s" keeps the parser from attaching a console (a Win32 call); it must come before the first
        // argument that stops the parse.
        [Theory]
        [InlineData("pull /po Q1 /xdc a.xdc /xdc b.xdc /s", ErrorCode.E_SUCCESS)]
        [InlineData("issupported /po Q1 /s", ErrorCode.E_SUCCESS)]
        [InlineData("save /xdc a.xdc /s", ErrorCode.E_SUCCESS)]
        [InlineData("push /xdc a.txt /po Q1 /s", ErrorCode.E_INVALIDFILEEXTENSION)]
        [InlineData("push /po Q1 /s", ErrorCode.E_NOFILEPATH)]
        [InlineData("push /xdc a.xdc /s", ErrorCode.E_NOPRINTQUEUE)]
        [InlineData("issupported /po Q1 /xdc a.xdc /s", ErrorCode.E_INVALIDPARAM)]
        [InlineData("save /xdc a.xdc /po Q1 /s", ErrorCode.E_INVALIDPARAM)]
        [InlineData("/s push /xdc a.xdc /po", ErrorCode.E_INVALIDPARAM)]
        [InlineData("/s frobnicate", ErrorCode.E_INVALIDCMD)]
        public void Arguments_are_parsed_to_their_error_code(string line, ErrorCode expected)
        {
            var parser = new CmdArgumentParserImpl();
            // No case below expects E_OTHERERROR, so a lambda that never assigns the result fails
            // the assertion instead of passing by accident.
            ErrorCode result = ErrorCode.E_OTHERERROR;
            TestHost.Console(() => result = parser.SetArgumentParser(line.Split(' ')));
            Assert.Equal(expected, result);
        }

        [Fact]
        public void Push_arguments_give_the_command_its_file_and_queues()
        {
            var parser = new CmdArgumentParserImpl();
            ErrorCode result = ErrorCode.E_OTHERERROR;
            // Switches match in any case (/XDC, /PO). Repeated /po values build the queue list in
            // the order given: "Q1", then "Q2".
            TestHost.Console(() => result = parser.SetArgumentParser("push /XDC a.xdc /po Q1 /PO Q2 /s".Split(' ')));
            Assert.Equal(ErrorCode.E_SUCCESS, result);
            Assert.True(parser.CmdPush && parser.CmdSilent);
            Assert.False(parser.CmdPull || parser.CmdSave || parser.CmdSupport || parser.CmdHelp);
            Assert.Equal(new[] { "a.xdc" }, parser.FilePath());
            Assert.Equal(new[] { "Q1", "Q2" }, parser.PQList());
        }

        [Fact]
        public void Help_prints_every_help_text()
        {
            ErrorCode result = ErrorCode.E_OTHERERROR;
            // Help takes no arguments, and the test checks only its return code and that each help
            // text appears somewhere in the output.
            string output = TestHost.Console(() => result = Command.Help());

            Assert.Equal(ErrorCode.E_SUCCESS, result);
            foreach (string key in new[] { "STR_HelpDescription", "STR_HelpCmdFormat", "STR_HelpCmd", "STR_HelpPushCmd", "STR_HelpPullCmd",
                "STR_HelpIsSupportedCmd", "STR_HelpSaveCmd", "STR_Helpparams", "STR_HelpparamsXDC", "STR_HelpparamsPo", "STR_HelpExample",
                "STR_HelpExamplePush", "STR_HelpExamplePull", "STR_HelpExampleIsSupported", "STR_HelpExampleSave" })
            {
                // An empty or missing resource would pass Assert.Contains, because every string
                // contains "", so each key is first checked to be non-empty.
                Assert.False(string.IsNullOrEmpty(TestHost.Str(key)), key);
                Assert.Contains(TestHost.Str(key), output);
            }
        }

        [Fact]
        public void Each_error_code_prints_its_own_message()
        {
            var keys = new[] { "STR_Success", "STR_InvalidCommand", "STR_InvalidParam", "STR_InvalidQueue", "STR_InvalidPath", "STR_ArgumentMissing",
                "STR_InputFileError", "STR_FileNotAccess", "STR_FileNotExist", "STR_NoPrintQueue", "STR_NoFilePath", "STR_InValidFileExtension",
                "STR_VersionMismatch", "STR_OtherError" };
            // The test indexes keys by (int)code, so it relies on the ErrorCode values running 0
            // to 13 in this order. For example, the value 0 must pair with "STR_Success",
            // formatted with "Q7".
            foreach (ErrorCode code in Enum.GetValues(typeof(ErrorCode)))
            {
                string output = TestHost.Console(() => CmdErrorHandler.DisplayResult(code, "Q7"));
                // Trim removes the line break that DisplayResult prints after the message.
                Assert.Equal(string.Format(TestHost.Str(keys[(int)code]), "Q7"), output.Trim());
            }
        }
    }
}
