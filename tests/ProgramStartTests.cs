/*
 * Runs the built program under a virtual display with an unknown switch and checks its standard
 * error: the parse error is reported, teardown still runs to its last step, and the process exits
 * with code zero.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    public class ProgramStartTests
    {
        [Fact]
        public void UnknownSwitch_ReportsParseError_TearsDown_AndExitsZero()
        {
            string exe = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "NetRoamer.exe");
            var start = new ProcessStartInfo("xvfb-run", "-a mono \"" + exe + "\" -nosuchswitch")
            {
                UseShellExecute = false,
                RedirectStandardError = true,
            };
            using (Process process = Process.Start(start))
            {
                string errors = process.StandardError.ReadToEnd();
                process.WaitForExit();

                // The captured error output is the assertion message, so a failing exit code shows
                // what the program logged.
                Assert.True(process.ExitCode == 0, errors);
                Assert.Contains("Unknown switch, or switch without its value: -nosuchswitch", errors);
                Assert.EndsWith("ApplicationImpl.TerminateErrorHandling\n", errors);
            }
        }
    }
}
