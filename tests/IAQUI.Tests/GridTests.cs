/*
 * Drives IAQGrid the way a user would. Monitors are docked as files under "dock", the grid's
 * buttons are pressed through its private handler, and every dialog that opens is answered by a
 * Windows Forms timer, which keeps ticking while a modal dialog runs its own message loop. A test
 * queues replies by form class name before the press that opens the form. Answer runs one reply
 * per tick with BeginInvoke, records each message box's text in _messages, and clicks Yes or OK on
 * it. Grid chart and map events are collected in _events as text. The same setup covers
 * ArchiveGrid, the setup page, and the main window's return from it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CDCComms;
using Configuration;
using IAQDevice;
using IAQUI;
using Xunit;

namespace Tests
{
    /// <summary>The monitor grid's jobs with simulated monitors docked, its dialogs answered as a user
    /// would; the history grid; the setup screen and the main window's return from it.</summary>
    public class GridTests : IDisposable
    {
        readonly TestFolder _tf = new TestFolder();
        readonly Form _host = new Form();
        readonly IAQGrid _grid = new IAQGrid { Dock = DockStyle.Fill };
        /// <summary>
        /// Every 100 ms Answer looks for a visible dialog to answer.
        /// </summary>
        readonly System.Windows.Forms.Timer _answer = new System.Windows.Forms.Timer { Interval = 100 };
        /// <summary>
        /// Each entry pairs a form class name with the action for the next form of that type.
        /// Entries are used once, in the order they were queued.
        /// </summary>
        readonly List<KeyValuePair<string, Action<Form>>> _replies = new List<KeyValuePair<string, Action<Form>>>();
        /// <summary>
        /// The message boxes that have already been recorded and clicked, so a box still open on a
        /// later tick is not recorded twice.
        /// </summary>
        readonly HashSet<Form> _seen = new HashSet<Form>();
        readonly List<string> _messages = new List<string>();
        readonly List<string> _events = new List<string>();
        /// <summary>
        /// An exception thrown while answering a dialog, rethrown by Press on the test thread.
        /// </summary>
        Exception _failure;

        public GridTests()
        {
            // Every monitor is an empty file under dock, named by its serial. Creating the file
            // docks the monitor, and deleting or moving it undocks it.
            Directory.CreateDirectory("dock");
            // Mono's file dialog falls back to the desktop folder when the last it used is gone, and saves nothing while that is missing.
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Desktop"));
            _host.Controls.Add(_grid);
            // Chart and map events are recorded as "chart title: items" or "map group: items", for
            // comparing whole lists.
            _grid.LogGroupEvent += (title, items) => _events.Add("chart " + title + ": " + Plots(items));
            _grid.MapGroupEvent += (file, group, items) => _events.Add("map " + group + ": " + Plots(items));
            _answer.Tick += Answer;
            _answer.Start();
        }

        public void Dispose()
        {
            _answer.Stop();
            // IAQs.Get() outlives the test, so IAQEvent is set to null through reflection to drop
            // every handler this test's grid added. The grid and the container are then closed
            // before the host form and the folder go.
            typeof(IAQs).GetField("IAQEvent", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(IAQs.Get(), null);
            _grid.Close();
            IAQContainer.Instance.Close();
            _host.Dispose();
            _tf.Dispose();
        }

        static string Plots(List<IPlottableItem> items)
        {
            // Each item is its serial followed by " PID" and/or " T" for what it plots, joined by
            // commas.
            return string.Join(",", items.Select(i => i.ItemSerial + (i.PlotPID ? " PID" : "") + (i.PlotTemperature ? " T" : "")));
        }

        /// <summary>Answers the next dialog of that type; a message box with no answer queued is
        /// recorded and answered Yes (or OK).</summary>
        void Reply(string form, Action<Form> act) { _replies.Add(new KeyValuePair<string, Action<Form>>(form, act)); }

        void Answer(object sender, EventArgs e)
        {
            // The visible forms are copied to a list first, because an answer can open or close
            // forms.
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(x => x.Visible).ToList())
            {
                int i = _replies.FindIndex(r => r.Key == f.GetType().Name);
                if (i >= 0)
                {
                    Action<Form> act = _replies[i].Value;
                    _replies.RemoveAt(i);
                    // The action runs later through BeginInvoke, so the tick returns before the
                    // action runs, even if the action pumps messages or waits. A throw is saved
                    // and the form is closed, so the Press waiting on the modal dialog can return.
                    f.BeginInvoke(new Action(() => { try { act(f); } catch (Exception ex) { _failure = ex; f.Close(); } }));
                    return;
                }
                if (f is CubMessageBox && _seen.Add(f))
                {
                    _messages.Add(Get<Label>(f, "lblText").Text);
                    // Yes is found before OK, so a box that has both is answered Yes.
                    Button b = f.Controls.Find("btnYes", true).Concat(f.Controls.Find("btnOK", true)).Cast<Button>().First();
                    f.BeginInvoke(new Action(b.PerformClick));
                    return;
                }
            }
        }

        static T Get<T>(Control c, string name) where T : Control { return (T)c.Controls.Find(name, true)[0]; }

        /// <summary>
        /// Pumps the message loop every 20 ms until the condition holds or the given seconds pass,
        /// then asserts the condition once more.
        /// </summary>
        static void Pump(Func<bool> until, int seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!until() && DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(20); }
            Assert.True(until(), "timed out");
        }

        void Press(IAQ cub, string button)
        {
            // Calls the grid's private button handler as a cell button click would. Modal dialogs
            // are shown and answered inside this call.
            typeof(IAQGrid).GetMethod("CubGrid_ButtonEvent", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_grid, new object[] { cub, button });
            if (_failure != null)
                throw new Exception("answering a dialog", _failure);
        }

        /// <summary>Each test's monitors have a group of their own: "G" and the serial's last three digits.</summary>
        static string Group(string serial) { return "G" + serial.Substring(serial.Length - 3); }

        /// <summary>Docks new simulated monitors and starts the grid as the main window does.</summary>
        IAQ[] Start(params string[] serials)
        {
            // The UI context is set and IAQs created before the dock files appear. Each monitor's
            // instrument folder is made under its test group, and Initialise starts the grid only
            // after the files exist.
            UiThread();
            IAQs.Get();
            foreach (string s in serials)
            {
                Directory.CreateDirectory(Folders.InstrumentFolder(s, Group(s)));
                File.WriteAllBytes(Path.Combine("dock", s), new byte[0]);
            }
            _grid.Initialise();
            _host.Show();
            return serials.Select(s => IAQs.Get().GetIAQ(s)).ToArray();
        }

        /// <summary>The test's thread is the program's UI thread: background work reports back to it.</summary>
        static void UiThread()
        {
            // Without this context, work started on other threads would have no way to post its
            // results back to the test thread.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        }

        static void Logged(string serial)
        {
            string folder = Folders.InstrumentFolder(serial, Group(serial));
            Directory.CreateDirectory(folder);
            // The file has the five header lines the program reads (start date, start time,
            // interval, column names, units), then two rows with PID 0.500 and 0.700 and
            // temperature 21.5 and 21.6.
            File.WriteAllLines(Path.Combine(folder, serial + " 1.csv"), new[] { "Start Date,\"3/5/2024\",,,,,", "Start Time,12:00:00,,,,,",
                "Interval,60,sec,,,,", "Date,Time,Temperature,Humidity,Pressure,PID,Battery", ",,degC,%,mBar,ppm,V",
                "\"3/5/2024\",12:00:00,21.5,45.0,1013.2,0.500,4.05", "\"3/5/2024\",12:01:00,21.6,45.1,1013.1,0.700,4.05" });
        }

        static void SaveAs(Form dialog, string path)
        {
            // The dialog gets a fixed pause before its .csv file-name box is filled and Save is
            // clicked.
            Thread.Sleep(1500);
            dialog.Controls.OfType<ComboBox>().First(c => c.Text.EndsWith(".csv")).Text = path;
            dialog.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
        }

        [Fact]
        public void RenameWritesTheNameToTheMonitorAndAnEmptyNameIsRefused()
        {
            IAQ cub = Start("Q00000000000000000A01")[0];
            bool emptyRefused = false;
            // OK with an empty name must leave the dialog open and the name unchanged. The second
            // OK, with "Kitchen", must close it.
            Reply("frmChangeName", f =>
            {
                Get<TextBox>(f, "tbName").Text = "";
                Get<Button>(f, "btnOK").PerformClick();
                emptyRefused = f.Visible && cub.Name == "";
                Get<TextBox>(f, "tbName").Text = "Kitchen";
                Get<Button>(f, "btnOK").PerformClick();
            });
            Press(cub, "Name");
            Assert.True(emptyRefused);
            Assert.Equal("Kitchen", cub.Name);
            // The first seven bytes read from the monitor's flash at that address must spell the
            // new name, so the rename reached the device.
            Assert.Equal("Kitchen", System.Text.Encoding.ASCII.GetString(cub.Connection.ReadFlash(0x1900), 0, 7));
        }

        [Fact]
        public void ChangeGroupMovesTheMonitorAndItsFolder()
        {
            IAQ cub = Start("Q00000000000000000A02")[0];
            string old = Folders.InstrumentFolder(cub.SerialNo, cub.Group);
            // The new group must be set, remembered as the last group, and the monitor's folder
            // moved from the old group's path to the new one.
            Reply("frmChangeGroup", f => { Get<ComboBox>(f, "cbGroup").Text = "B"; Get<Button>(f, "btnOK").PerformClick(); });
            Press(cub, "Group");
            Assert.Equal("B", cub.Group);
            Assert.Equal("B", Folders.GetLastGroup());
            Assert.True(Directory.Exists(Folders.InstrumentFolder(cub.SerialNo, "B")));
            Assert.False(Directory.Exists(old));
        }

        [Fact]
        public void OnlyAMonitorUndockedWithoutSafeDisconnectIsABadDisconnect()
        {
            IAQ[] cubs = Start("Q00000000000000000A03", "Q00000000000000000A04");
            // The first monitor is disconnected safely through its USB button, with Yes in the
            // disconnect dialog.
            Reply("frmDisconnect", f => Get<Button>(f, "btnYes").PerformClick());
            Press(cubs[0], "USB");
            int bad = 0;
            // Two replies are queued, so a second bad-disconnect dialog would also be answered and
            // counted, and the count of 1 proves only the second monitor raised one.
            Reply("frmBadDisconnect", f => { bad++; f.Close(); });
            Reply("frmBadDisconnect", f => { bad++; f.Close(); });
            File.Delete(Path.Combine("dock", cubs[0].SerialNo));
            File.Delete(Path.Combine("dock", cubs[1].SerialNo));
            Pump(() => !cubs[0].Present && !cubs[1].Present && bad > 0);
            // Waits up to two seconds until no bad-disconnect form is left open.
            Pump(() => false == Application.OpenForms.Cast<Form>().Any(f => f is frmBadDisconnect), 2);
            Assert.Equal(1, bad);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SetupWritesTheConfigurationOrReportsTheCommsFailure(bool commsFail)
        {
            IAQ cub = Start("Q00000000000000000A05")[0];
            ctlSetup setup = new ctlSetup();
            _host.Controls.Add(setup);
            // The grid's Config button loads the monitor into the setup page, where master mode
            // and the 10-minute interval are chosen before Send.
            _grid.ConfigButtonEvent += setup.Load;
            Press(cub, "Config");
            Get<CheckBox>(setup, "cbMaster").Checked = true;
            Get<RadioButton>(setup, "rb10m").Checked = true;
            // Closing the connection before Send makes the write fail, so the page must report the
            // failure.
            if (commsFail)
                IAQContainer.Instance.Close(cub.Connection);
            Get<Button>(setup, "btnSend").PerformClick();
            Assert.Equal(commsFail ? "Failed to write configuration" : "Configuration written", Get<Label>(setup, "lblResult").Text);
            if (!commsFail)
                Assert.Equal(600, cub.Connection.ReadLogState().Interval);
        }

        [Fact]
        public void StopLoggingOffersTheDownloadWhichWritesTheCsvAndTheArchive()
        {
            IAQ cub = Start("Q00000000000000000A06")[0];
            // The first Log press starts logging. The interval is then set to one second, so three
            // seconds produce records to download.
            Press(cub, "Log");
            LogState ls = cub.Connection.ReadLogState();
            ls.Interval = 1;
            cub.Connection.WriteLogState(ls);
            Thread.Sleep(3000);
            // On the download dialog shown after the second Log press, the first reply waits for
            // OK to be enabled and the second clicks it.
            Reply("frmAutoDownload", f => Pump(() => Get<Button>(f, "btnOK").Enabled));
            Reply("frmAutoDownload", f => Get<Button>(f, "btnOK").PerformClick());
            Press(cub, "Log");
            // The last two message boxes must be the logging-started and logging-stopped texts.
            Assert.Equal(new[] { Language.Language.LoggingStarted, Language.Language.LoggingStopped }, _messages.Skip(_messages.Count - 2));
            Assert.False(cub.IsLogging);
            // The download must have written one CSV for the monitor and one archive with its
            // archive.xml, and the monitor now holds at least two records.
            Assert.Single(Directory.GetFiles(Folders.InstrumentFolder(cub.SerialNo, cub.Group), cub.SerialNo + " *.csv"));
            Assert.True(File.Exists(Path.Combine(Directory.GetDirectories(Folders.ArchiveFolder()).Single(), "archive.xml")));
            Assert.True(cub.hasData && cub.Data.Records.Count >= 2);
        }

        [Fact]
        public void DataButtonsRaiseTheirEventsWithTheSelectedItemsAndNothingSelectedIsRefused()
        {
            IAQ cub = Start("Q00000000000000000A07")[0];
            // The first OK, with nothing ticked, raises the confirm_data message. Ticking column 1
            // selects PID, so the chart event and the map event (raised by the next press) each
            // list the monitor with PID.
            Reply("frmDataSelection", f =>
            {
                Get<Button>(f, "btnOK").PerformClick();
                Get<DataGridView>(f, "dgvItems").Rows[0].Cells[1].Value = true;
                Get<Button>(f, "btnOK").PerformClick();
            });
            Press(cub, "MultiData");
            Press(cub, "MultiMap");
            Assert.Contains(Language.Language.confirm_data, _messages);
            Assert.Equal(new[] { "chart Corvus Group " + cub.Group + ": " + cub.SerialNo + " PID", "map " + cub.Group + ": " + cub.SerialNo + " PID" }, _events);
        }

        [Fact]
        public void SingleAndGroupCsvExport()
        {
            // The monitor's CSV is written before the grid starts, so it already has data when
            // docked.
            Logged("Q00000000000000000A08");
            IAQ cub = Start("Q00000000000000000A08")[0];
            Assert.True(cub.hasData);
            Reply("DialogForm", f => SaveAs(f, Path.Combine(_tf.Path, "single.csv")));
            Press(cub, "SingleExport");
            // Column 2 selects temperature, so the group export holds 21.6 but not the PID reading
            // 0.700 that the single export contains.
            Reply("frmDataSelection", f => { Get<DataGridView>(f, "dgvItems").Rows[0].Cells[2].Value = true; Get<Button>(f, "btnOK").PerformClick(); });
            Reply("DialogForm", f => SaveAs(f, Path.Combine(_tf.Path, "group.csv")));
            Press(cub, "MultiExport");
            Assert.Contains("0.700", File.ReadAllText("single.csv"));
            string group = File.ReadAllText("group.csv");
            Assert.Contains("21.6", group);
            Assert.DoesNotContain("0.700", group);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CalibrationSavesBothStepsOrEndsWithAMessageOnALampFailure(bool lampFail)
        {
            // Purge times of 1 shorten both calibration steps.
            Preferences.Set(Preferences.ZeroPurgeTime, 1);
            Preferences.Set(Preferences.SpanPurgeTime, 1);
            IAQ cub = Start(lampFail ? "Q00000000000000000A09" : "Q00000000000000000A0A")[0];
            string group = cub.Group;
            DialogResult result = DialogResult.None;
            Reply("IAQCalibration", f =>
            {
                // Start is pressed once for each step, with a wait between them for the button to
                // be enabled again. In the lamp-failure case the monitor leaves calibration mode
                // before the second step.
                Button start = Get<Button>(f, "btnStart");
                start.PerformClick();
                Pump(() => start.Enabled);
                if (lampFail)
                    cub.Connection.CalibrationMode(false); // the monitor leaves calibration: "In Burn Cycle"
                start.PerformClick();
                Pump(() => f.DialogResult != DialogResult.None);
                result = f.DialogResult;
            });
            Press(cub, "Calibrate");
            // The confirm-and-delete warning comes first. In the lamp-failure case it is followed
            // by the failure message, so its index counts back by two.
            Assert.Equal(Language.Language.CalConfirm + Environment.NewLine + Language.Language.WarnDelete, _messages[_messages.Count - (lampFail ? 2 : 1)]);
            Assert.Equal(group, cub.Group);
            // The calibration is read back from the monitor, so the checks below see what the
            // device saved rather than what is held in memory.
            cub.ReadCalibration();
            if (lampFail)
            {
                Assert.Equal(DialogResult.Abort, result);
                Assert.Equal(Language.Language.Calibration + ": In Burn Cycle", _messages.Last());
                Assert.False(cub.IsCalValid);
                return;
            }
            Assert.Equal(DialogResult.OK, result);
            Assert.True(cub.IsCalValid);
            Assert.True(cub.CalAt100High > cub.CalAt100Low && cub.CalAt0Low > 0);
            Assert.Equal(100.0, cub.CalSpan);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FirmwareOrRadioUpdateSendsTheDownloadedUpdateWithPollingHeldOff(bool radio)
        {
            // A 9.0.0 update folder holds release notes and a zip with an upgrader and an image,
            // named and sized for either the radio or the firmware.
            string dir = Path.Combine(Folders.UpdatesFolder, radio ? "CorvusRadio" : "CorvusFirmware", "9.0.0");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "releasenotes.txt"), "new radio timing");
            byte[] upgrader = Enumerable.Range(0, radio ? 65536 : 4096).Select(i => (byte)(i * 7)).ToArray();
            using (var zip = new Ionic.Zip.ZipFile())
            {
                zip.AddEntry(radio ? "radioupgrader.bin" : "C-upgrader.bin", upgrader);
                zip.AddEntry(radio ? "radio.bin" : "corvus.bin", Enumerable.Range(0, radio ? 100000 : 9000).Select(i => (byte)i).ToArray());
                zip.Save(Path.Combine(dir, radio ? "CorvusRadio.zip" : "CorvusFirmware.zip"));
            }
            IAQ cub = Start(radio ? "Q00000000000000000A0D" : "Q00000000000000000A0B")[0];
            // The program reads its Updates folder when it starts.
            Upgrade.UpgradeChecker.GetChecker().GetNewVersionDownloaded(Upgrade.WSClient.TigerSoftwareType.CorvusRadio, new Version(0, 0));
            string notes = null, stage = null;
            bool heldOff = false;
            Reply("frmRadioUpgrader", f =>
            {
                // _inhibit_refresh is read while the upgrade dialog is open, to show that polling
                // was held off during the upgrade.
                heldOff = (bool)typeof(IAQGrid).GetField("_inhibit_refresh", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_grid);
                Pump(() => Get<Button>(f, "btnClose").Enabled, 60);
                notes = Get<TextBox>(f, "txtNotes").Text;
                stage = Get<Label>(f, "lblStage").Text;
                Get<Button>(f, "btnClose").PerformClick();
            });
            Press(cub, radio ? "UpdateRadio" : "Update");
            Assert.True(heldOff);
            Assert.Contains("new radio timing", notes);
            Assert.Equal("Done", stage);
            if (!radio)
                Assert.Equal(upgrader.Take(32), cub.Connection.ReadFlash(0x8000));
        }

        /// <summary>The main window, its grid initialised as its Load does; Load itself reads the entry
        /// assembly, which the test host does not have.</summary>
        class MainWindow : Form1
        {
            public static IAQGrid Grid(Form1 f) { return (IAQGrid)typeof(Form1).GetField("_iaqgrid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f); }
            /// <summary>
            /// Only Initialise runs on load, as the main window's own Load does for its grid.
            /// </summary>
            protected override void OnLoad(EventArgs e) { Grid(this).Initialise(); }
        }

        [Fact]
        public void ClosingSetupReturnsToTheTableItWasOpenedFrom()
        {
            UiThread();
            const string serial = "Q00000000000000000A0F";
            Directory.CreateDirectory(Folders.InstrumentFolder(serial, Group(serial)));
            File.WriteAllBytes(Path.Combine("dock", serial), new byte[0]);
            Form1 main = new MainWindow();
            main.Show();
            IAQGrid grid = MainWindow.Grid(main);
            // The main window's table button is reached by reflection, pressed, and then must be
            // checked again after setup closes.
            ToolStripButton table = (ToolStripButton)typeof(Form1).GetField("toolStripButtonTable", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
            try
            {
                IAQ cub = IAQs.Get().GetIAQ(serial);
                table.PerformClick();
                typeof(IAQGrid).GetMethod("CubGrid_ButtonEvent", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { cub, "Config" });
                Control setup = main.Controls.Find("setup", true)[0];
                Assert.True(setup.Visible);
                // Undocking the monitor closes its setup page.
                Reply("frmBadDisconnect", f => f.Close());
                // Moving the dock file away undocks the monitor. That must close the setup page
                // and show the grid again, still listing the monitor with a visible row.
                File.Move(Path.Combine("dock", serial), Path.Combine(_tf.Path, serial));
                Pump(() => !setup.Visible && grid.Visible);
                Assert.True(table.Checked);
                SourceGrid.Grid rows = (SourceGrid.Grid)typeof(IAQGrid).GetField("grid1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(grid);
                Assert.True(rows.Rows[cub.GridRow].Height > 0); // the table lists the undocked monitor
            }
            finally
            {
                // The grid is closed and the window disposed even when an assert fails, since the
                // window is not owned by the test's Dispose.
                grid.Close();
                main.Dispose();
            }
        }

        [Fact]
        public void HistoryListsArchivesForChartExportMapAndDelete()
        {
            UiThread();
            string path = Path.Combine("dock", "Q00000000000000000A0C");
            File.WriteAllBytes(path, new byte[0]);
            // The monitor is wrapped directly and announced through IAQArrived, without starting
            // an IAQGrid.
            IAQDev dev = new IAQDev(new DockDevice(path));
            IAQs.Get().IAQArrived("Q00000000000000000A0C", dev);
            IAQ cub = IAQs.Get().GetIAQ("Q00000000000000000A0C");
            cub.StartLogging();
            LogState ls = dev.ReadLogState();
            ls.Interval = 1;
            dev.WriteLogState(ls);
            Thread.Sleep(2500);
            cub.StopLogging();
            // The download dialog, with AutoClose set, downloads the store into an archive before
            // the device is closed.
            new frmAutoDownload { AutoClose = true, Device = dev, Config = cub.IAQConfig, IAQ = cub }.ShowDialog();
            dev.Close();

            ArchiveGrid history = new ArchiveGrid();
            _host.Controls.Add(history);
            history.LogGroupEvent += (title, items) => _events.Add("chart " + title + ": " + Plots(items));
            history.MapGroupEvent += (file, group, items) => _events.Add("map " + group + ": " + Plots(items));
            history.Refresh();
            MethodInfo press = typeof(ArchiveGrid).GetMethod("ArchiveGrid_ButtonEvent", BindingFlags.NonPublic | BindingFlags.Instance);
            // The archive handler is called with no monitor and the button text, with the suffix 1
            // as in the grid test's MultiData1.
            Action<string> button = b => press.Invoke(history, new object[] { null, b });
            Reply("frmDataSelection", f => { Get<DataGridView>(f, "dgvItems").Rows[0].Cells[2].Value = true; Get<Button>(f, "btnOK").PerformClick(); });
            button("MultiData1");
            Reply("frmDataSelection", f => { Get<DataGridView>(f, "dgvItems").Rows[0].Cells[1].Value = true; Get<Button>(f, "btnOK").PerformClick(); });
            Reply("DialogForm", f => SaveAs(f, Path.Combine(_tf.Path, "archive.csv")));
            button("MultiExport1");
            button("MultiMap1");
            // The chart event uses the temperature selection. The map event, opened without a
            // selection dialog, carries both the PID and temperature flags left set by the two
            // earlier selections.
            Assert.Equal(new[] { "chart Group " + cub.Group + ": " + cub.SerialNo + " T", "map " + cub.Group + ": " + cub.SerialNo + " PID T" }, _events);
            Assert.True(File.ReadAllLines("archive.csv").Length > 6);
            // A folder the user may not write to: the export says so.
            Reply("frmDataSelection", f => { Get<DataGridView>(f, "dgvItems").Rows[0].Cells[1].Value = true; Get<Button>(f, "btnOK").PerformClick(); });
            // /sys is not writable, so the export must report the path in a message instead of
            // writing.
            Reply("DialogForm", f => SaveAs(f, "/sys/archive.csv"));
            button("MultiExport1");
            Assert.Contains("/sys/archive.csv", _messages.Last());
            // Confirming the delete removes the archive, leaving no folder in the archive folder.
            button("MultiBin1");
            Assert.Contains(Language.Language.ConfirmDelete, _messages);
            Assert.Empty(Directory.GetDirectories(Folders.ArchiveFolder()));
        }
    }
}
