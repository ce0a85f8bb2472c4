/*
 * Provides a test panel for the device jig: each button fetches the jig from
 * IAQContainer.Instance, makes one call, and appends the result or the exception message to the
 * read-only text box through AppendLine. The control also implements IProgress, so Download
 * reports progress into the same box, marshalled onto the UI thread. A toggle button starts or
 * stops timer1, which polls the log state and appends each reading to a file chosen by the user.
 */
using System;
using System.Timers;
using System.Windows.Forms;
using IAQDevice;
using Interfaces;
using Utilities;

namespace IAQUI.controls
{
    public partial class ctlTestLog : UserControl, IProgress
    {
        public ctlTestLog()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Moves the caret to the end and replaces the empty selection there, so the text is added
        /// at the end with a line break before it instead of replacing the box's contents.
        /// </summary>
        void AppendLine(string line)
        {
            textBox1.SelectionStart = textBox1.Text.Length;
            line = Environment.NewLine + line;
            textBox1.SelectedText = line;
            textBox1.SelectionStart = textBox1.Text.Length;
        }
        private void btnConnect_Click(object sender, EventArgs e)
        {
            try
            {
                // A null jig and any failure while reading the code info both end in the same Not
                // Connected text, which replaces the whole box.
                var jig = IAQContainer.Instance.GetJig();
                if (jig != null)
                {
                    // Assigning Text clears earlier output before the serial and firmware line is
                    // appended.
                    textBox1.Text = "Connected";
                    var codeinfo = jig.ReadCodeInfo();
                    AppendLine("Serial: " + codeinfo.SerialNumber + " Firmware Version: " + codeinfo.Version);
                }
                else
                    throw new Exception("Not connected");
            }
            catch (Exception)
            {
                textBox1.Text = "Not Connected";
            }
        }

        private void btnStoreInfo_Click(object sender, EventArgs e)
        {
            try
            {
                // This handler and those below it do no null check; a missing jig throws on the
                // first call and the message is appended as an error.
                var jig = IAQContainer.Instance.GetJig();
                var si = jig.ReadStoreInfo();
                AppendLine("Used: " + si.StoreUsed + " Total: " + si.StoreSize);
            }
            catch (Exception ex)
            {
               AppendLine("Error: " + ex.Message);
            }
        }

        private void btnStartLog_Click(object sender, EventArgs e)
        {
            try
            {
                var jig = IAQContainer.Instance.GetJig();
                // The same call with false stops logging in btnStopLog_Click.
                jig.LogControl(true);
                AppendLine("Log started");
            }
            catch (Exception ex)
            {
                AppendLine("Error: " + ex.Message);
            }
        }

        private void btnStopLog_Click(object sender, EventArgs e)
        {
            try
            {
                var jig = IAQContainer.Instance.GetJig();
                jig.LogControl(false);
                AppendLine("Log stopped");
            }
            catch (Exception ex)
            {
                AppendLine("Error: " + ex.Message);
            }
        }

        private void btnReadLogState_Click(object sender, EventArgs e)
        {
            try
            {
                var jig = IAQContainer.Instance.GetJig();
                var state = jig.ReadLogState();
                AppendLine("State : Interval: " + state.Interval + " Txfer done: " + state.DataTxferDone+"State: "+state.State+" Counter: "+state.Counter);
            }
            catch (Exception ex)
            {
                AppendLine("Error: " + ex.Message);
            }
        }

        private void btnWriteLogState_Click(object sender, EventArgs e)
        {
            try
            {
                LogState ls = new LogState();
                // Parsing runs before the jig is fetched, so empty text, non-digits or values
                // above 65535 fail without touching the device.
                ls.Interval = UInt16.Parse(tbInterval.Text);
                ls.DataTxferDone = 0;
                var jig = IAQContainer.Instance.GetJig();
                jig.WriteLogState(ls);
                AppendLine("State written");
            }
            catch (Exception ex)
            {
                AppendLine("Error: " + ex.Message);
            }

        }

        private void btnDownload_Click(object sender, EventArgs e)
        {
            try
            {
                var sr = new SaveFileDialog();
                sr.Filter = "CSV (*.csv)|*.csv";
                sr.Title = "File Name to export data";
                if (DialogResult.OK == sr.ShowDialog(this))
                {
                    var jig = IAQContainer.Instance.GetJig();
                    // Four reads of 32 bytes from flash addresses 6400, 6432, 6464 and 6496 fill
                    // the 128-byte buffer in order; a read shorter than 32 bytes makes Array.Copy
                    // throw and the download is not started.
                    var body = new byte[128];
                    for (var i = 0; i < 4; i++)
                    {
                        var bytes = jig.ReadFlash((UInt16)(6400 + i * 32));
                        Array.Copy(bytes, 0, body, i * 32, 32);
                    }
                    var config = new Config(body, jig.SerialNumber);
                    // Passing this as the progress sink routes Download's progress calls to
                    // Progress below.
                    jig.Download(sr.FileName, this, config);
                    AppendLine("Done");
                }
            }
            catch (Exception ex)
            {
                AppendLine("Error: " + ex.Message);
            }
        }

        delegate void ProgressDelegate(string message, int value, int maximum);
        /// <summary>
        /// When called from another thread, Invoke re-runs this method on the UI thread and waits
        /// for it before returning, because the text box may only be touched there. The appended
        /// line shows value followed by a percent sign.
        /// </summary>
        public void Progress(String message, int value, int maximum)
        {
            if (InvokeRequired)
            {
                ProgressDelegate del = Progress;
                Invoke(del, message, value, maximum);
                return;
            }

            AppendLine("Downloaded: " + value + " %"); 
        }

        private void btnClearLog_Click(object sender, EventArgs e)
        {
            try
            {
                var jig = IAQContainer.Instance.GetJig();
                jig.ClearStore();
                AppendLine("Log cleared");
            }
            catch (Exception ex)
            {
                AppendLine("Error: " + ex.Message);
            }
        }

        private void btnSetClock_Click(object sender, EventArgs e)
        {
            try
            {
                var jig = IAQContainer.Instance.GetJig();
                jig.SetClock(DateTime.Now);
                AppendLine("Clock Set");
            }
            catch (Exception ex)
            {
                AppendLine("Error: " + ex.Message);
            }
        }

        private void btnGetClock_Click(object sender, EventArgs e)
        {
            try
            {
                var jig = IAQContainer.Instance.GetJig();
                var dt = jig.GetClock();
                AppendLine("Clock: "+dt.ToShortDateString()+" " +dt.ToString("HH:mm:ss"));
            }
            catch (Exception ex)
            {
                AppendLine("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Acts as a toggle: when polling is on, a click turns it off; otherwise a file is chosen,
        /// and polling starts only if that dialog returns OK.
        /// </summary>
        private void btnLogLogState_Click(object sender, EventArgs e)
        {
            if (timer1.Enabled)
            {
                timer1.Enabled = false;
                btnLogLogState.Text = "Start logging state";
                return;
            }
            var fn = new SaveFileDialog();
            fn.Title = "File to save state";
            if (fn.ShowDialog(this) == DialogResult.OK)
            {
                // The file name is stored before the timer is enabled because every tick writes to
                // it.
                log_filename = fn.FileName;
                timer1.Enabled = true;
                btnLogLogState.Text = "Stop logging state";
            }

        }
        string log_filename;
        /// <summary>
        /// Runs on the UI thread once every 1000 ms. Each tick opens the file in append mode and
        /// closes it again, so earlier runs into the same file are kept. Any failure stops polling,
        /// shows the error and resets the button text.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                var jig = IAQContainer.Instance.GetJig();
                var state = jig.ReadLogState();
                AppendLine("State : " + state.State);
                using (var sw = new System.IO.StreamWriter(log_filename, true))
                {
                    // Each tick writes one line holding only the State value, the same value
                    // appended to the text box.
                    sw.WriteLine(state.State.ToString());
                }
            }
            catch (Exception ex)
            {
                AppendLine("Error: " + ex.Message);
                timer1.Enabled = false;
                btnLogLogState.Text = "Start logging state";
            }
        }
    }
}
