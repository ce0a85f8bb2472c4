/*
 * Drives whole monitor jobs through IAQ, IAQs and IAQDev against monitors that Dock supplies:
 * arrival and departure, configuration, the master's radio network and battery polling, logging
 * and download into archives and CSV, clearing the store, firmware upgrade, and error replies.
 * Each test runs inside its own TestFolder. The helpers Configure, Log and Download give the
 * monitors their group and role, start logging at a set interval, and wait for a download's
 * result. Dock.Move into dock/radio takes a monitor off the dock and into the radio range of a
 * master. The empty Progress lets a test instance serve as the progress sink the download and
 * upgrade calls take.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using IAQDevice;
using Xunit;

namespace Tests
{
    /// <summary>The monitor jobs through the program's own classes, with monitors on the stand-in dock.</summary>
    public class DockJobTests : Interfaces.IProgress
    {
        /// <summary>
        /// Progress messages are dropped, because the tests check results rather than progress.
        /// </summary>
        void Interfaces.IProgress.Progress(string message, int offset, int total) { }

        [Fact]
        public void DockedMonitorsArriveWithVersionsAndConfigAndUndockedDepart()
        {
            using (new TestFolder())
            {
                var events = new List<string>();
                // The event can be raised off the test thread, so the list is locked. Each entry
                // is the action followed by the serial, such as "Arrived " plus a's serial.
                IAQs.IAQEventHandler h = e => { lock (events) events.Add(e.TheAction + " " + e.TheIAQ.SerialNo); };
                // IAQs.Get() is shared by every test, so the handler is removed before the
                // asserts, and only entries for a and b are compared below.
                IAQs.Get().IAQEvent += h;
                IAQ a = Dock.Monitor(), b = Dock.Monitor();
                Assert.Equal(new Version(2, 3, 0, 0), a.FirmwareVersion);
                Assert.Equal(new Version(1, 5, 0, 0), b.RadioVersion);
                Assert.False(a.IsCalValid);
                Assert.Equal("Grou", b.Group);
                Assert.Contains(IAQContainer.Instance.Jigs, j => j.SerialNumber == b.SerialNo);

                // Moving a out of the dock must add exactly one Departed entry for it, after both
                // arrivals, while b stays present.
                Dock.Move(a, "elsewhere");
                IAQs.Get().IAQEvent -= h;
                Assert.Equal(new[] { "Arrived " + a.SerialNo, "Arrived " + b.SerialNo, "Departed " + a.SerialNo },
                    events.Where(e => e.EndsWith(a.SerialNo) || e.EndsWith(b.SerialNo)));
                Assert.True(b.Present);
            }
        }

        [Fact]
        public void MonitorsDockWhileAnotherThreadLooksThemUp()
        {
            using (new TestFolder())
            {
                Dock.Monitor();
                Exception error = null;
                bool stop = false;
                // The reader keeps looking up a serial while four more monitors dock on this
                // thread. Any exception it meets is kept in error, checked after Join.
                Thread reader = new Thread(() =>
                {
                    // Volatile read and write on stop make sure the loop sees the flag set at line
                    // end, so Join returns.
                    try { while (!Volatile.Read(ref stop)) IAQs.Get().GetIAQ("Q0"); }
                    catch (Exception e) { error = e; }
                });
                reader.Start();
                for (int i = 0; i < 4; i++) Dock.Monitor();
                Volatile.Write(ref stop, true);
                reader.Join();
                Assert.Null(error);
            }
        }

        [Fact]
        public void WrittenConfigIsReadBackFromTheMonitor()
        {
            using (new TestFolder())
            {
                IAQ a = Dock.Monitor();
                a.Name = "Kitchen";
                a.Group = "LAB1";
                a.IsMaster = true;
                a.IAQConfig.TemperatureUnits = 1;
                a.IAQConfig.PressureUnits = 0;
                // After the write, the local name and temperature unit are changed, so only a
                // ReadConfig that reads from the monitor can bring back "Kitchen" and unit 1.
                a.WriteConfig(false);
                a.Name = "";
                a.IAQConfig.TemperatureUnits = 0;

                a.ReadConfig();
                Assert.Equal(new object[] { "Kitchen", "LAB1", true, 1, 0 },
                    new object[] { a.Name, a.Group, a.IsMaster, a.IAQConfig.TemperatureUnits, a.IAQConfig.PressureUnits });
            }
        }

        /// <summary>
        /// Sets the group and master flag, writes them to the monitor, and returns the same monitor
        /// so the call can wrap Dock.Monitor().
        /// </summary>
        static IAQ Configure(IAQ iaq, string group, bool master)
        {
            iaq.Group = group;
            iaq.IsMaster = master;
            iaq.WriteConfig(false);
            return iaq;
        }

        [Fact]
        public void MasterListsTheMonitorsOfItsGroupInRadioRange()
        {
            using (new TestFolder())
            {
                IAQ master = Configure(Dock.Monitor(), "NET1", true);
                IAQ slave = Configure(Dock.Monitor(), "NET1", false);
                IAQ stranger = Configure(Dock.Monitor(), "NET2", false);
                // Only the slave and the stranger move into radio range; the master stays docked.
                Dock.Move(slave, Path.Combine("dock", "radio"));
                Dock.Move(stranger, Path.Combine("dock", "radio"));

                // The condition refreshes the master on every check, so HasSlaves can change while
                // the test waits.
                Dock.Until(() => { master.Refresh(); return master.HasSlaves; });
                // The map lists the master first, then only the slave of its own group. The NET2
                // stranger is left out although it is in radio range.
                Assert.Equal(new[] { master.SerialNo, slave.SerialNo }, master.Map.Entries.Select(e => e.GetUid()));
                Assert.Equal(master.SerialNo, master.Map.Entries[1].ParentUid);
                Assert.True(slave.PresentViaRadio);
            }
        }

        [Fact]
        public void MasterPollsTheSlaveBatteriesAgainWhenItsNetworkChanges()
        {
            using (new TestFolder())
            {
                IAQ master = Configure(Dock.Monitor(), "BAT1", true);
                IAQ first = Configure(Dock.Monitor(), "BAT1", false);
                IAQ second = Configure(Dock.Monitor(), "BAT1", false);
                Dock.Move(first, Path.Combine("dock", "radio"));
                Dock.Until(() => { master.Refresh(); return master.HasSlaves; });
                var polled = new List<string>();
                // Each poll refreshes the master and asks it for the next slave's battery reading.
                // A null result adds nothing to polled.
                Action poll = () =>
                {
                    master.Refresh();
                    RemoteBatteryData b = master.RefreshSlaves();
                    if (b != null) polled.Add(b.Uid);
                };
                // The first reading must come from the only slave in range. The extra poll must
                // then add nothing, because the pass over the network has ended.
                Dock.Until(() => { poll(); return polled.Count > 0; });
                poll();   // past the last slave: the pass is done
                Assert.Equal(new[] { first.SerialNo }, polled);

                // Bringing the second slave into range changes the network, and polling must then
                // reach the second slave as well.
                Dock.Move(second, Path.Combine("dock", "radio"));
                Dock.Until(() => { poll(); return polled.Contains(second.SerialNo); });
            }
        }

        static void Log(IAQ iaq, int seconds)
        {
            // The interval, in seconds, is written to the monitor's log state before logging
            // starts, and both StartLogging and IsLogging must then report logging.
            iaq.Connection.WriteLogState(new LogState { Interval = (ushort)seconds });
            Assert.True(iaq.StartLogging());
            Assert.True(iaq.IsLogging);
        }

        /// <summary>
        /// Waits for the text that DownloadComplete reports, such as "Downloaded" or "No Data to
        /// download". The name is appended to the monitor's serial to name the CSV; by default it
        /// is a space, the current time and ".csv".
        /// </summary>
        static string Download(IAQ iaq, string name = null)
        {
            string result = null;
            // A new handler is added on every call and is never removed.
            iaq.Connection.DownloadComplete += r => result = r;
            iaq.Connection.Download(name ?? " " + DateTime.Now.ToString("yyyyMMdd HHmmss") + ".csv", new DockJobTests(), iaq.IAQConfig);
            Dock.Until(() => result != null);
            return result;
        }

        [Fact]
        public void LoggedRecordsAreDownloadedArchivedAndExported()
        {
            using (var dir = new TestFolder())
            {
                IAQ master = Configure(Dock.Monitor(), "LOG1", true);
                IAQ slave = Configure(Dock.Monitor(), "LOG1", false);
                // The slave starts logging while docked and then moves into radio range. The
                // master logs every second for about four seconds, which the range of 3 to 6
                // records below allows for.
                Log(slave, 1);
                Dock.Move(slave, Path.Combine("dock", "radio"));
                Log(master, 1);
                Thread.Sleep(4000);
                Assert.True(master.StopLogging());
                Assert.False(master.IsLogging);

                Assert.Equal("Downloaded", Download(master));
                // Loading the archives from disk after the download must find one archive, holding
                // a data.bin and both monitors, master first.
                Archives archives = new Archives();
                archives.LoadFromDisk();
                ArchiveInfo archive = archives.Info.Single();
                Assert.True(File.Exists(Path.Combine(archive.FilePath, "data.bin")));
                Assert.Equal(new[] { master.SerialNo, slave.SerialNo }, archive.Corvi.Select(c => c.SerialNumber));
                var records = ((DataStoreBlock)archive.GetData(master.SerialNo)).Records;
                Assert.InRange(records.Count, 3, 6);
                // Consecutive records lie one logging interval apart.
                Assert.Equal(TimeSpan.FromSeconds(1), records[1].TimeStamp - records[0].TimeStamp);
                Assert.InRange(records[0].Humidity, 39, 51);
                Assert.True(((DataStoreBlock)archive.GetData(slave.SerialNo)).Records.Count >= 3);

                master.LoadMostRecentData();
                string csv = Path.Combine(dir.Path, "master.csv");
                master.ExportCSV(csv);
                // The export opens with five header lines (start date, start time, interval,
                // column names and units, as Logged in GridTests writes them), so the first record
                // is on the sixth line.
                var rows = File.ReadAllLines(csv).Skip(5).ToList();
                Assert.Equal(records.Count, rows.Count);
                // A row holds the quoted short date, the time, temperature and pressure in unit 0,
                // humidity to one decimal, the PID text, and battery to two decimals.
                Assert.Equal("\"" + records[0].TimeStamp.ToShortDateString() + "\"," + records[0].TimeStamp.ToString("HH:mm:ss") + "," +
                    records[0].GetTemperature(0) + "," + records[0].Humidity.ToString("#0.0") + "," + records[0].GetPressure(0) + "," +
                    records[0].GetPIDSignal() + "," + records[0].Environment.Battery.ToString("#0.00"), rows[0]);

                // Marking every archived monitor to plot PID gives the group export a PID column,
                // which is then matched at the second record's time.
                foreach (CorvusInfo c in archive.Corvi) c.PlotPID = true;
                string group = Path.Combine(dir.Path, "group.csv");
                ExportUtilities.ExportGroupCSV(group, archive.Corvi.Cast<IPlottableItem>().ToList());
                string time = records[1].TimeStamp.ToString("HH:mm:ss");
                Assert.Contains(File.ReadAllLines(group), l => l.Contains(time + "," + records[1].GetPIDSignal()));
            }
        }

        [Fact]
        public void ClearedStoreHasNothingToDownload()
        {
            using (new TestFolder())
            {
                IAQ iaq = Dock.Monitor();
                Log(iaq, 1);
                Thread.Sleep(2000);
                // Two seconds of logging at one second must have used some of the store. After
                // ClearStore, StoreUsed must be 0, and the download must find nothing.
                Assert.True(iaq.Connection.ReadStoreInfo().StoreUsed > 0);
                iaq.StopLogging();
                iaq.ClearStore();
                Assert.Equal(0u, iaq.Connection.ReadStoreInfo().StoreUsed);
                Assert.Equal("No Data to download", Download(iaq));
            }
        }

        [Fact]
        public void DownloadWhoseCsvCannotBeWrittenReportsTheFailure()
        {
            using (new TestFolder())
            {
                IAQ iaq = Dock.Monitor();
                Log(iaq, 1);
                Thread.Sleep(2000);
                iaq.StopLogging();
                // A folder stands where the log's CSV is to be written.
                Directory.CreateDirectory(Path.Combine(Configuration.Folders.InstrumentFolder(iaq.SerialNo, iaq.Group), iaq.SerialNo + " log.csv"));
                // The download must end with a result other than success or no-data, because the
                // folder blocks the CSV file.
                string result = Download(iaq, " log.csv");
                Assert.NotEqual("No Data to download", result);
                Assert.NotEqual("Downloaded", result);
            }
        }

        [Fact]
        public void FirmwareUpgradeIsSentAndAccepted()
        {
            using (var dir = new TestFolder())
            {
                IAQ iaq = Dock.Monitor();
                // The upgrader and the code image are byte patterns (i * 7 and i * 13, cut to a
                // byte), 4096 and 9000 bytes long, written under relative names.
                File.WriteAllBytes("C-upgrader.bin", Enumerable.Range(0, 4096).Select(i => (byte)(i * 7)).ToArray());
                File.WriteAllBytes("code.bin", Enumerable.Range(0, 9000).Select(i => (byte)(i * 13)).ToArray());
                Assert.True(iaq.SendUpgrade(dir.Path, "code.bin", false, new DockJobTests()));
            }
        }

        /// <summary>
        /// Each case gives an exception type, its exact message, and the commands that make the
        /// monitor answer with that error. Some cases first switch the PID lamp or calibration mode
        /// on.
        /// </summary>
        public static IEnumerable<object[]> ErrorReplies()
        {
            yield return new object[] { typeof(CommsFailException), "Memory fail", (Action<IAQDev>)(d => d.ReadFlash(0xFFF0)) };
            yield return new object[] { typeof(CommsFailException), "Checksum fail", (Action<IAQDev>)(d => d.DoUpgrade(1, 2)) };
            yield return new object[] { typeof(LampFailException), "PID Lamp fail", (Action<IAQDev>)(d => { d.PIDControl(true, false, false); d.ReadPIDSignal(); }) };
            yield return new object[] { typeof(LampFailException), "In Burn Cycle", (Action<IAQDev>)(d => d.ReadCalData()) };
            yield return new object[] { typeof(LampFailException), "Lamp strike fail", (Action<IAQDev>)(d => { d.CalibrationMode(true); d.PIDControl(true, false, false); d.ReadCalData(); }) };
        }

        [Theory]
        [MemberData(nameof(ErrorReplies))]
        public void ErrorRepliesRaiseTheirExceptions(Type type, string message, Action<IAQDev> command)
        {
            using (new TestFolder())
            {
                // Every case runs against a freshly docked monitor, so one case's state does not
                // carry into the next.
                IAQDev dev = Dock.Monitor().Connection;
                Exception e = Assert.Throws(type, () => command(dev));
                Assert.Equal(message, e.Message);
            }
        }
    }
}
