/*
 * Reaches the private static Main and ParseArgs of PeltaLin.Client.Program through reflection. It
 * checks argument parsing, which cmd value Main acts on and what Main prints, capturing Console
 * output while Main runs. A last test checks that CEF verification fails when the engine folder is
 * missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Xilium.CefGlue;
using Xunit;

namespace PeltaLin.Tests.Client
{
    public class ClientProgramTests
    {
        private static readonly Type Program = Assembly.Load("PeltaLin.Client").GetType("PeltaLin.Client.Program", true);

        private static object Call(string name, params string[] args)
        {
            var method = Program.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static);
            // Each target takes a single string[] parameter, so args is wrapped in a one-element
            // object array rather than spread into separate arguments.
            return method.Invoke(null, new object[] { args });
        }

        private static string RunMain(params string[] args)
        {
            var output = new StringWriter();
            var original = Console.Out;
            // Console.Out is restored in finally, even if Main throws, so later tests write to the
            // real console.
            Console.SetOut(output);
            try
            {
                Call("Main", args);
            }
            finally
            {
                Console.SetOut(original);
            }
            return output.ToString();
        }

        [Fact]
        public void ParseArgsSplitsAtFirstEqualsAndIgnoresKeyCase()
        {
            // " /CMD =a=b" gives key /cmd and value a=b: keys are trimmed, compared without case
            // and split at the first '='. Of x=1 and X=2 the last value wins, and "=v", whose '='
            // comes first, is kept whole as a key with no value.
            var args = (Dictionary<string, string>)Call("ParseArgs", " /CMD =a=b", "/debug", "x=1", "X=2", "=v");

            Assert.Equal("a=b", args["/cmd"]);
            Assert.True(args.ContainsKey("/debug"));
            Assert.Null(args["/debug"]);
            Assert.Equal("2", args["x"]);
            Assert.Null(args["=v"]);
        }

        [Fact]
        public void SlashCmdWinsAndUnknownCommandReportsSuccess()
        {
            // Both -cmd and /cmd are given, and the output names noSuchCommand, so /cmd is the one
            // used; an unknown command is still reported as successful.
            var output = RunMain("-cmd=refresh", "/cmd=noSuchCommand");

            Assert.Contains("指令（noSuchCommand）执行成功！", output);
        }

        [Fact]
        public void RefreshWithoutRunningClientReportsFailure()
        {
            var output = RunMain("/cmd=refresh");

            Assert.Contains("指令（refresh）执行失败", output);
        }

        [Fact]
        public void EngineFolderMissingFailsVerification()
        {
            // No CEF engine folder exists where the tests run, so verification returns false.
            Assert.False(CefWebApp.VerifyCEF(true));
        }
    }
}
