/*
 * Drives the main window's views in-process rather than through a running program. The chart and
 * map are fed by monitors whose logs are written as CSV files into group folders. The network view
 * and the test screen talk to simulated monitors, which are docked by creating files in a dock
 * folder. Private fields, timer handlers and protected mouse and click methods are reached by
 * reflection, so no real window input is needed. Every test runs inside a TestFolder, so
 * configuration folders and all written files start empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CDCComms;
using IAQDevice;
using IAQUI;
using Xunit;

namespace Tests
{
    /// <summary>The main window's other views: chart, map, wireless network, help, support, test screen.</summary>
    public class ViewTests
    {
        /// <summary>
        /// Reads a private instance field by name; if the name is wrong, GetField returns null and
        /// the GetValue call throws.
        /// </summary>
        static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Searches all descendants, not only direct children, and takes the first match; if
        /// nothing matches, the [0] index throws.
        /// </summary>
        static T Find<T>(Control c, string name) where T : Control
        {
            return (T)c.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Calls a protected Control method such as OnMouseDown with a single left click at (x, y)
        /// in the control's own coordinates, which fires its handlers without a real mouse.
        /// </summary>
        static void Raise(Control c, string what, int x, int y)
        {
            typeof(Control).GetMethod(what, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        /// <summary>A monitor of group G1 with a log of one PID reading a minute, as its CSV.</summary>
        static IAQ Logged(string serial, params double[] ppm)
        {
            // Writes the five header lines and then one row per reading, one minute apart from
            // 12:00:00. Temperature 21.5, humidity 45.0, pressure 1013.2 and battery 4.05 are
            // fixed, and PID is written with three decimals. For example, Logged(s, 0.5, 0.7)
            // writes rows at 12:00:00 and 12:01:00 to "<serial> 1.csv".
            string folder = Configuration.Folders.InstrumentFolder(serial, "G1");
            Directory.CreateDirectory(folder);
            DateTime t = new DateTime(2024, 3, 5, 12, 0, 0);
            // The start date uses the same current-culture short date format as the rows, so the
            // file reads back consistently on any machine.
            List<string> lines = new List<string> { "Start Date,\"" + t.ToShortDateString() + "\",,,,,", "Start Time,12:00:00,,,,,",
                "Interval,60,sec,,,,", "Date,Time,Temperature,Humidity,Pressure,PID,Battery", ",,degC,%,mBar,ppm,V" };
            foreach (double p in ppm)
            {
                lines.Add("\"" + t.ToShortDateString() + "\"," + t.ToString("HH:mm:ss") + ",21.5,45.0,1013.2," + p.ToString("0.000") + ",4.05");
                t = t.AddMinutes(1);
            }
            File.WriteAllLines(Path.Combine(folder, serial + " 1.csv"), lines);
            return new IAQ(serial, folder, "G1");
        }

        [Fact]
        public void ChartPlotsEachCheckedQuantityOnItsAxisAndScalesSetTheRange()
        {
            using (new TestFolder())
            {
                // a has three readings, b has two, the third monitor has one but nothing checked,
                // and noData has no log at all.
                IAQ a = Logged("Q000000000000000000C1", 0.5, 0.7, 0.9);
                IAQ b = Logged("Q000000000000000000C2", 1.5, 1.0);
                IAQ unchecked_ = Logged("Q000000000000000000C3", 9.0);
                IAQ noData = new IAQ("Q000000000000000000C4");
                a.PlotPID = true; a.PlotTemperature = true;
                b.PlotHumidity = true; b.PlotPressure = true;
                noData.PlotPID = true;

                ctlChart chart = new ctlChart();
                chart.Reset("Corvus Group G1", new List<IPlottableItem> { a, b, unchecked_, noData });
                var graph = (ZedGraph.ZedGraphControl)Field(chart, "zedGraphControl1");
                var pane = graph.GraphPane;
                // One Y axis is made per checked quantity: a gives PID and Temp, and b gives RH
                // and Atm. The unchecked monitor and the one with no data add nothing, so there
                // are four curves with 3, 3, 2 and 2 points.
                Assert.Equal(new[] { "PID", "Temp", "RH", "Atm" }, pane.YAxisList.Select(x => x.Title.Text));
                Assert.Equal(new[] { 3, 3, 2, 2 }, pane.CurveList.Select(c => c.Points.Count));
                // Curve 3 is b's pressure, and its first point carries the fixed 1013.2 written by
                // Logged.
                Assert.Equal(1013.2, pane.CurveList[3].Points[0].Y, 3);

                using (frmScales scales = new frmScales())
                {
                    scales.Items = new List<IPlottableItem> { a, b };
                    scales.Graph = graph;
                    scales.Show();
                    ((ctlScale)Field(scales, "ctlScale4")).Max = 5;
                    Assert.Equal(5, pane.YAxisList[0].Scale.Max);
                }

                // The same pane is reused, so a reset with no items must clear the earlier curves
                // and extra axes, leaving a single axis.
                chart.Reset("Empty", new List<IPlottableItem>());
                Assert.Single(pane.YAxisList);
                Assert.Empty(pane.CurveList);
            }
        }

        [Fact]
        public void MapPlacesItemsColouredByTheLimitAndLoadsThemAgain()
        {
            using (new TestFolder())
            {
                // D1's latest reading is 3.0 ppm, D2's is 0.2 ppm, and D3 has no log.
                List<IPlottableItem> items = new List<IPlottableItem> { Logged("Q000000000000000000D1", 0.2, 3.0), Logged("Q000000000000000000D2", 0.2), new IAQ("Q000000000000000000D3") };
                ctlMapView map = new ctlMapView();
                map.Reset(String.Empty, "G1", items);
                // With the limit at 1 ppm, the colours asserted later follow each monitor's latest
                // reading: 3.0 is over the limit (Salmon), 0.2 is under it (LightGreen), and no
                // data gives LightGray.
                Find<NumericUpDown>(map, "udLimit").Value = 1;
                Label d1 = Find<Label>(map, "Q000000000000000000D1");
                // Pressing at (5, 5) and releasing at (205, 105) drags D1's label by 200 px right
                // and 100 px down.
                Raise(d1, "OnMouseDown", 5, 5);
                Raise(d1, "OnMouseMove", 205, 105);
                Raise(d1, "OnMouseUp", 205, 105);
                // Releasing the drag writes the positions and the limit to map.xml in the group
                // folder, and the second map below reads them back from there.
                Assert.True(File.Exists(Path.Combine(Configuration.Folders.GroupFolder("G1"), "map.xml")));

                ctlMapView again = new ctlMapView();
                again.Reset(String.Empty, "G1", items);
                Label back = Find<Label>(again, "Q000000000000000000D1");
                Assert.Equal(new System.Drawing.Point(210, 110), back.Location);
                Assert.Equal(1m, Find<NumericUpDown>(again, "udLimit").Value);
                // The label text shows the latest reading, formatted to three decimals.
                Assert.Contains("3.000 ppm", back.Text);
                Assert.Equal(System.Drawing.Color.Salmon, back.BackColor);
                Assert.Equal(System.Drawing.Color.LightGreen, Find<Label>(again, "Q000000000000000000D2").BackColor);
                Assert.Equal(System.Drawing.Color.LightGray, Find<Label>(again, "Q000000000000000000D3").BackColor);
            }
        }

        /// <summary>A new simulated monitor docked and given its group (and mastership) through its config.</summary>
        static IAQ Dock(string dock, string serial, bool master, out IAQDev dev)
        {
            // Creates an empty dock file named by the serial, opens it as a simulated device and
            // announces it to the shared IAQs registry. It then sets the group to NET and the
            // mastership, writes that config to the device, and returns the registry's IAQ.
            string path = Path.Combine(dock, serial);
            File.WriteAllBytes(path, new byte[0]);
            dev = new IAQDev(new DockDevice(path));
            IAQs.Get().IAQArrived(serial, dev);
            IAQ iaq = IAQs.Get().GetIAQ(serial);
            iaq.Group = "NET";
            iaq.IsMaster = master;
            iaq.WriteConfig(false);
            return iaq;
        }

        [Fact]
        public void NetworkShowsTheMastersSlavesWithBatteriesAndTestDetails()
        {
            using (TestFolder tf = new TestFolder())
            {
                new IAQUI.controls.ctlNetwork().Unload();

                string dock = Path.Combine(tf.Path, "dock");
                Directory.CreateDirectory(Path.Combine(dock, "radio"));
                IAQDev slaveDev, masterDev;
                // The slave is docked first so that its config is written. It is then closed and
                // its file moved into the dock's radio subfolder before the master is docked.
                Dock(dock, "Q000000000000000000E2", false, out slaveDev);
                slaveDev.Close();
                File.Move(Path.Combine(dock, "Q000000000000000000E2"), Path.Combine(dock, "radio", "Q000000000000000000E2"));
                IAQ master = Dock(dock, "Q000000000000000000E1", true, out masterDev);
                // After a 600 ms pause, the master is announced again; after that its map holds
                // two entries, its own and the slave's.
                Thread.Sleep(600);
                IAQs.Get().IAQArrived(master, masterDev);
                Assert.Equal(2, master.Map.Entries.Count);

                var net = new IAQUI.controls.ctlNetwork();
                net.Load(master);
                TreeView tree = Find<TreeView>(net, "treeView1");
                Assert.StartsWith("Q000000000000000000E1", tree.Nodes.Cast<TreeNode>().Single().Text);
                // The timer handler is called directly three times instead of waiting on the
                // timer. After that, the slave node shows a battery voltage other than 0.00 V and
                // no flags.
                MethodInfo tick = net.GetType().GetMethod("timer1_Tick", BindingFlags.NonPublic | BindingFlags.Instance);
                for (int i = 0; i < 3; i++)
                    tick.Invoke(net, new object[] { null, EventArgs.Empty });
                string slave = tree.Nodes[0].Nodes.Cast<TreeNode>().Single().Text;
                Assert.StartsWith("Q000000000000000000E2", slave);
                Assert.Contains(Language.Language.Battery, slave);
                Assert.DoesNotContain(": 0.00 V", slave);
                Assert.DoesNotContain("flags", slave);

                // On the test screen, the same load adds the slave's flags to its node text.
                net.IsOnTestScreen = true;
                net.Load(master);
                Assert.Contains("flags 1", tree.Nodes[0].Nodes[0].Text);
                net.Unload();
                masterDev.Close();
            }
        }

        [Fact]
        public void HelpShowsTheVersionAndNoHolderWithoutALicence()
        {
            using (new TestFolder())
            {
                var help = new TigerCubPC.CtlHelp();
                help.ShowHelp();
                Assert.Equal("CorvusPC", Find<Label>(help, "lblProgram").Text);
                Assert.StartsWith(Language.Language.Version + " ", Find<Label>(help, "lblVersion").Text);
                // With no licence in the fresh folder, the registered-holder label stays empty.
                Assert.Equal("", Find<Label>(help, "lblRegistered").Text);

                var support = new TechSupport.ctlSupport();
                object closed = null;
                support.Closed += s => closed = s;
                // The close button's protected OnClick is invoked by reflection; the control
                // raises Closed with itself as the argument.
                Field(support, "btnClose").GetType().GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(Field(support, "btnClose"), new object[] { EventArgs.Empty });
                Assert.Same(support, closed);
            }
        }

        [Fact]
        public void TestScreenRunsEachPageAgainstTheDockedMonitor()
        {
            using (TestFolder tf = new TestFolder())
            {
                Directory.CreateDirectory(Path.Combine(tf.Path, "dock"));
                File.WriteAllBytes(Path.Combine(tf.Path, "dock", "Q000000000000000000F1"), new byte[0]);
                using (frmTestIAQ jig = new frmTestIAQ())
                {
                    jig.Show();
                    TabControl tabs = Find<TabControl>(jig, "tabControl1");
                    Control test = Find<Control>(jig, "ctlTestIAQ1"), logs = Find<Control>(jig, "ctlTestLog1"), upg = Find<Control>(jig, "ctlUpgrade1");

                    // Each page is driven by clicking its buttons in order. Connect must come
                    // before Store Info, whose text ends with the memory figures of an empty
                    // simulated monitor.
                    Find<Button>(test, "btnConnect").PerformClick();
                    Find<Button>(test, "btnStoreInfo").PerformClick();
                    string shown = Find<TextBox>(test, "textBox1").Text;
                    Assert.StartsWith("Connected" + Environment.NewLine + "Serial: Q000000000000000000F1 ", shown);
                    Assert.EndsWith("Used: 0 Total: 512", shown);

                    tabs.SelectedIndex = 1;
                    Find<Button>(logs, "btnStartLog").PerformClick();
                    Find<Button>(logs, "btnReadLogState").PerformClick();
                    // After Start Log, the log state reads back as 1.
                    Assert.Contains("State: 1 ", Find<TextBox>(logs, "textBox1").Text);

                    tabs.SelectedIndex = 2;
                    Find<Button>(logs, "btnStopLog").PerformClick();
                    // The firmware image is 9000 bytes of 0..255 repeating, since (byte)i wraps.
                    // The upgrader file is 4096 bytes and sits in the working folder under a fixed
                    // name.
                    File.WriteAllBytes(Path.Combine(tf.Path, "fw.bin"), Enumerable.Range(0, 9000).Select(i => (byte)i).ToArray());
                    File.WriteAllBytes(Path.Combine(tf.Path, "C-upgrader.bin"), Enumerable.Range(0, 4096).Select(i => (byte)(i * 7)).ToArray());
                    // Setting _filename directly stands in for choosing the file in a dialog; the
                    // three buttons then send the file, send the upgrader and start the upgrade,
                    // in that order.
                    upg.GetType().GetField("_filename", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(upg, Path.Combine(tf.Path, "fw.bin"));
                    foreach (string b in new[] { "btnSendFile", "btnSendUpg", "btnUpgrade" })
                        Find<Button>(upg, b).PerformClick();
                    Assert.EndsWith("Upgrade done", Find<TextBox>(upg, "textBox1").Text);
                    jig.Close();
                }
                // With the dock file removed, the shared IAQContainer is started and closed once
                // more, so it ends closed.
                File.Delete(Path.Combine(tf.Path, "dock", "Q000000000000000000F1"));
                IAQContainer.Instance.Start();
                IAQContainer.Instance.Close();
            }
        }
    }
}
