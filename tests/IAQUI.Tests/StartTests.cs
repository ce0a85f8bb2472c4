/*
 * Runs the built IAQ.exe under mono from a temporary working folder, as a user would start it. The
 * folder holds a dock folder with one empty file named by a monitor serial, and an options file
 * that points the update check at a port nobody listens on. The test polls the program's debug log
 * until the monitor has been added and the update check has failed, or about 30 seconds pass. It
 * then kills the process and checks the log lines and the data folder the program creates.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>The start: IAQ.exe as a user runs it, from a working folder with a docked monitor.</summary>
    public class StartTests
    {
        [Fact]
        public void TheProgramStartsAndFillsTheGridFromTheDock()
        {
            using (TestFolder tf = new TestFolder())
            {
                const string serial = "Q0A0B0C0D0E0F10111213";
                Directory.CreateDirectory(Path.Combine(tf.Path, "dock"));
                File.WriteAllBytes(Path.Combine(tf.Path, "dock", serial), new byte[0]);
                // The update check goes to a closed port on this machine.
                File.WriteAllText(Path.Combine(tf.Path, "options.ini"), "[Servers]\r\nLicence=http://127.0.0.1:9/T1WS.asmx\r\n");

                // tests/IAQUI.Tests/bin/<configuration>/net48 -> IAQ/bin/<configuration>/net48
                DirectoryInfo bin = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'));
                // The test's base directory is tests/IAQUI.Tests/bin/<configuration>/net48, so
                // five Parent steps reach the folder that holds tests. bin.Parent.Name is the
                // configuration, which makes a Debug test run start the Debug program.
                string exe = Path.Combine(bin.Parent.Parent.Parent.Parent.Parent.FullName, "IAQ", "bin", bin.Parent.Name, "net48", "IAQ.exe");
                ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + exe + "\"") { WorkingDirectory = tf.Path, UseShellExecute = false };
                // The child's PWD is overwritten as well, so it carries the test folder rather
                // than the value inherited from the test runner.
                psi.EnvironmentVariables["PWD"] = tf.Path;
                string log = Path.Combine(tf.Path, "IAQDebug.txt"), text = "";
                using (Process p = Process.Start(psi))
                {
                    // 150 rounds of 200 ms cap the wait at 30 seconds; the loop stops early once
                    // both awaited lines are in the log.
                    for (int i = 0; i < 150 && !(text.Contains("Adding Cub " + serial) && text.Contains("Web exception")); i++)
                    {
                        Thread.Sleep(200);
                        // FileShare.ReadWrite lets the log be read while the program still has it
                        // open for writing; each read replaces text with the whole file.
                        if (File.Exists(log))
                            using (StreamReader r = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                                text = r.ReadToEnd();
                    }
                    // The process is killed whether or not the lines appeared, and the asserts
                    // below judge the last read of the log.
                    p.Kill();
                }
                Assert.Contains("Loading Setup control", text);          // Form1 built
                Assert.Contains("Adding Cub " + serial + " on row 1", text); // its grid filled from the dock
                Assert.Contains("Web exception", text);                   // the update check started
                Assert.True(Directory.Exists(Path.Combine(tf.Path, "Corvus")));
            }
        }
    }
}
