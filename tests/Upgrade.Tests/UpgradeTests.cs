/*
 * Tests the update checker against a local T1WS server that serves a temporary releases folder. A
 * fresh port is used for each test. Downloads are counted through NewVersionDownloadedEvent, and
 * errors are counted through a log4net memory appender. Each test compares the updates folder's
 * files and write times before and after a check.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using Configuration;
using Ionic.Zip;
using log4net.Appender;
using Upgrade;
using Xunit;

namespace Tests
{
    public class UpgradeTests
    {
        /// <summary>
        /// One appender is shared by every test and configured once in the static constructor;
        /// CheckWeb clears it before each check.
        /// </summary>
        static readonly MemoryAppender Log = new MemoryAppender();
        static UpgradeTests() { log4net.Config.BasicConfigurator.Configure(Log); }

        /// <summary>
        /// Binding to port 0 lets the OS choose a free port. The listener is stopped before the
        /// port is returned, so nothing listens on that port until the server starts.
        /// </summary>
        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Lays out releases/&lt;type&gt;/&lt;version&gt; with releasenotes.txt reading "notes
        /// &lt;version&gt;" and a zip called name. Entries ending in .zip hold a nested zip with
        /// the matching .bin name; other entries hold the bytes 1, 2, 3. For example, "radio.zip"
        /// holds a zip with radio.bin, made of bytes 4 and 5.
        /// </summary>
        static void Release(string releases, string type, string version, string name, params string[] entries)
        {
            string dir = Path.Combine(releases, type, version);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "releasenotes.txt"), "notes " + version);
            using (var zip = new ZipFile())
            {
                foreach (string e in entries)
                    zip.AddEntry(e, e.EndsWith(".zip") ? Zip(e.Replace(".zip", ".bin")) : new byte[] { 1, 2, 3 });
                zip.Save(Path.Combine(dir, name));
            }
        }

        [DllImport("libc")]
        static extern int symlink(string target, string link);

        // A release whose zip the server offers but cannot read: its download ends in an HTTP error.
        static void LostRelease(string releases, string type, string version, string name)
        {
            string dir = Path.Combine(releases, type, version);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "releasenotes.txt"), "notes " + version);
            // The zip name is a symlink to a gone.zip that never exists, so the server lists the
            // release but cannot read it. libc symlink returns 0 on success, which ties this test
            // to a Unix host.
            Assert.Equal(0, symlink(Path.Combine(dir, "gone.zip"), Path.Combine(dir, name)));
        }

        static byte[] Zip(string entry)
        {
            using (var zip = new ZipFile())
            using (var ms = new MemoryStream())
            {
                zip.AddEntry(entry, new byte[] { 4, 5 });
                zip.Save(ms);
                return ms.ToArray();
            }
        }

        // Runs one web check; its thread asks for CorvusPC, CorvusFirmware, CorvusRadio in turn and logs an error
        // for each it gets no release of, so it has finished once those errors and the downloads are in.
        static void CheckWeb(int port, int downloads, int errors)
        {
            // The checker reads the server address from the options file in the current
            // TestFolder.
            IniFile.IniWriteString(Folders.OptionsIniFile, "Servers", "Licence", "http://127.0.0.1:" + port + "/T1WS.asmx");
            Log.Clear();
            int done = 0;
            UpgradeChecker.NewVersionDownloadedEventHandler handler = d => Interlocked.Increment(ref done);
            UpgradeChecker.GetChecker().NewVersionDownloadedEvent += handler;
            UpgradeChecker.GetChecker().CheckNewVersionAvailableOnWeb();
            DateTime end = DateTime.Now.AddSeconds(30);
            // Waits up to 30 seconds for the expected downloads and errors. The extra 200 ms then
            // lets any late event arrive, so the exact counts below also catch surplus ones.
            while (DateTime.Now < end && (done < downloads || Errors() < errors))
                Thread.Sleep(50);
            Thread.Sleep(200);
            UpgradeChecker.GetChecker().NewVersionDownloadedEvent -= handler;
            Assert.Equal(downloads, done);
            Assert.Equal(errors, Errors());
        }

        static int Errors()
        {
            return Log.GetEvents().Count(e => e.Level >= log4net.Core.Level.Error);
        }

        static string[] Tree(string folder)
        {
            // Each entry is its relative path plus its UTC write time in ticks, sorted; two equal
            // arrays mean nothing was added, removed or rewritten.
            return Directory.GetFileSystemEntries(folder, "*", SearchOption.AllDirectories)
                .Select(f => f.Substring(folder.Length + 1) + " " + File.GetLastWriteTimeUtc(f).Ticks).OrderBy(f => f).ToArray();
        }

        static void WithServer(Action<int> test, params Action<string>[] releases)
        {
            string folder = Path.Combine(Path.GetTempPath(), "t1ws-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (var release in releases)
                release(folder);
            int port = FreePort();
            // The releases are written before the server starts. The TestFolder gives the checker
            // an empty updates folder, and finally stops the server and deletes the releases even
            // if the test throws.
            var server = new T1WS.Program(port, folder);
            server.Start();
            try
            {
                using (new TestFolder())
                    test(port);
            }
            finally
            {
                server.Stop();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void WebCheckDownloadsTheNewestOnceAndUnpacksIt()
        {
            WithServer(port =>
            {
                CheckWeb(port, 2, 1);
                string updates = Folders.UpdatesFolder;
                Assert.False(Directory.Exists(Path.Combine(updates, "CorvusPC", "1.0.0.0")));
                Assert.Equal("notes 1.2.0.0", File.ReadAllText(Path.Combine(updates, "CorvusPC", "1.2.0.0", "releasenotes.txt")));
                // Unpacking the PC release puts the nested radio and firmware images in their own
                // type folders and leaves no nested zip behind.
                Assert.True(File.Exists(Path.Combine(updates, "CorvusRadio", "radio.bin")));
                Assert.True(File.Exists(Path.Combine(updates, "CorvusFirmware", "firmware.bin")));
                Assert.False(File.Exists(Path.Combine(updates, "CorvusFirmware", "firmware.zip")));

                UpgradeDetail pc = UpgradeChecker.GetChecker().GetNewVersionDownloaded(WSClient.TigerSoftwareType.CorvusPC, new Version(1, 0));
                Assert.Equal(new Version(1, 2, 0, 0), pc.version);
                Assert.Equal("notes 1.2.0.0", pc.ReleaseNotes);
                UpgradeDetail firmware = UpgradeChecker.GetChecker().GetNewVersion(WSClient.TigerSoftwareType.CorvusFirmware, new Version(1, 0));
                // Unzip extracts the release into <version>/Update and returns the path of its
                // corvus.bin entry.
                Assert.Equal(Path.Combine(updates, "CorvusFirmware", "2.0.0.0", "Update", "corvus.bin"), firmware.Unzip());
                Assert.True(File.Exists(firmware.UnzipPath));
                Assert.Null(UpgradeChecker.GetChecker().GetNewVersion(WSClient.TigerSoftwareType.CorvusFirmware, new Version(2, 0, 0, 0)));

                string[] before = Tree(updates);
                // A second check downloads nothing and still logs only the radio error, and no
                // file is rewritten.
                CheckWeb(port, 0, 1);
                Assert.Equal(before, Tree(updates));
            },
            r => Release(r, "CorvusPC", "1.0.0.0", "CorvusPC.zip", "Upgrader.exe"),
            r => Release(r, "CorvusPC", "1.2.0.0", "CorvusPC.zip", "Upgrader.exe", "radio.zip", "firmware.zip"),
            r => Release(r, "CorvusFirmware", "2.0.0.0", "corvus.zip", "upgrader.bin", "corvus.bin"));
        }

        [Fact]
        public void AFailedDownloadIsNeitherOfferedNorKept()
        {
            WithServer(port =>
            {
                // Three errors are expected: "Download failed" for the firmware, plus one each for
                // the two types with no release.
                CheckWeb(port, 0, 3);
                Assert.Contains(Log.GetEvents(), e => e.RenderedMessage == "Download failed");
                Assert.Null(UpgradeChecker.GetChecker().GetNewVersion(WSClient.TigerSoftwareType.CorvusFirmware, new Version(1, 0)));
                Assert.False(Directory.Exists(Path.Combine(Folders.UpdatesFolder, "CorvusFirmware", "2.0.0.0")));
            },
            r => LostRelease(r, "CorvusFirmware", "2.0.0.0", "corvus.zip"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void NoReleaseOrNoServerLeavesUpdatesAsTheyWere(bool serverRunning)
        {
            WithServer(port =>
            {
                // A release already sits in the updates folder while the server has none.
                // Depending on serverRunning, the check goes to the live empty server or to a
                // fresh port with no listener. Either way it logs three errors, each with that
                // case's message, and leaves the folder untouched.
                Release(Folders.UpdatesFolder, "CorvusPC", "1.0.0.0", "CorvusPC.zip", "Upgrader.exe");
                string[] before = Tree(Folders.UpdatesFolder);
                CheckWeb(serverRunning ? port : FreePort(), 0, 3);
                Assert.Equal(before, Tree(Folders.UpdatesFolder));
                Assert.All(Log.GetEvents(), e => Assert.Contains(serverRunning ? "Bad web response" : "Web exception", e.RenderedMessage));
            });
        }
    }
}
