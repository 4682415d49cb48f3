/*
 * Runs DotaHIT.exe under mono as a child process with its input and output redirected, then checks
 * its exit code and everything it printed. One test packs a map from stubs/SampleMap and feeds it
 * a chat line; the other gives it no map, then a map path that does not exist.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;
using static DotaHIT.Tests.TestArchives;

namespace DotaHIT.Tests
{
    /// <summary>
    /// The program itself, started with mono as its users start it.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// The working folder is the test output folder, so the relative DotaHIT.exe is found
        /// there. UseShellExecute must be false for the input and output redirection to work.
        /// </summary>
        static Process Start(string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "DotaHIT.exe " + arguments)
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            return Process.Start(info);
        }

        [Fact]
        public void TheSampleMapAnswersChatAndItsTimer()
        {
            string map = Path.Combine(Folder, "sample.w3x");
            Pack(map, Path.Combine(RepositoryFolder, "stubs/SampleMap"));
            // The quotes keep a path that contains spaces as one argument.
            Process program = Start("\"" + map + "\"");
            program.StandardInput.WriteLine("hello there");
            // Waits long enough for the one-second timer message to appear. Closing input
            // afterwards lets the program end.
            Thread.Sleep(2500);
            program.StandardInput.Close();
            Assert.True(program.WaitForExit(10000));
            Assert.Equal(0, program.ExitCode);
            // The output ends with a newline, so splitting it leaves a last empty string.
            Assert.Equal(new[] { "Welcome to the sample map. Type a line.", "You said: hello there", "One second has passed.", "" },
                program.StandardOutput.ReadToEnd().Split('\n'));
        }

        [Fact]
        public void WithoutAMapItEndsWithAnError()
        {
            Process program = Start("");
            Assert.True(program.WaitForExit(10000));
            Assert.NotEqual(0, program.ExitCode);
            Assert.StartsWith("Usage", program.StandardOutput.ReadToEnd());
            program = Start("\"" + Path.Combine(Folder, "missing.w3x") + "\"");
            Assert.True(program.WaitForExit(10000));
            Assert.NotEqual(0, program.ExitCode);
            Assert.Contains("Unable to open the map", program.StandardOutput.ReadToEnd());
        }
    }
}
