/*
 * Runs one download for the monitor in IAQ through Device, optionally after a wait. When the form
 * is shown it either starts at once or starts timerWait, which polls the device's log state every
 * second until the deadline passes, the transfer flag is set, a read fails, or Download Now is
 * clicked. StartDownload then subscribes to DownloadComplete and calls Device.Download with this
 * form as the progress sink. Progress and completion re-post themselves with BeginInvoke when
 * called off the UI thread. _busy stops the dialog from closing while the download runs. Device,
 * IAQ and Config must be set before Show.
 */
using System;
using System.Windows.Forms;
using Configuration;
using IAQDevice;

namespace IAQUI
{
    /// <summary>
    /// Downloads a monitor's store into its instrument folder (one "serial date.csv" per monitor
    /// found in the store, the newest of which LoadMostRecentData loads, and an archive). With
    /// WaitForTxfer it first waits, at most the radio on-time, for the group's data to reach the
    /// master. With AutoClose it closes itself when the download ends.
    /// </summary>
    public partial class frmAutoDownload : Form, Interfaces.IProgress
    {
        static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(frmAutoDownload));

        public bool AutoClose { get; set; }
        public IAQDev Device { get; set; }
        public Config Config { get; set; }
        public IAQ IAQ { get; set; }
        public bool WaitForTxfer { get; set; }

        bool _busy;
        DateTime _waitUntil;

        public frmAutoDownload()
        {
            InitializeComponent();
            this.Text = Language.Language.Data;
            btnOK.Text = Language.Language.OK;
            btnDownloadNow.Text = Language.Language.DownloadNow;
        }

        private void frmAutoDownload_Shown(object sender, EventArgs e)
        {
            lblName.Text = IAQ.NameOrId;
            if (WaitForTxfer)
            {
                try
                {
                    // The deadline is now plus TransmissionOnTime seconds, so a value of 30 waits
                    // at most 30 seconds. If this read throws, the catch logs it and execution
                    // falls through to an immediate download.
                    _waitUntil = DateTime.Now.AddSeconds(Device.ReadLogState().TransmissionOnTime);
                    lblStatus.Text = Language.Language.WaitingForDataSync;
                    btnDownloadNow.Visible = true;
                    timerWait.Enabled = true;
                    return;
                }
                catch (Exception ex)
                {
                    log.Error("Reading log state: " + ex.Message);
                }
            }
            StartDownload();
        }

        private void timerWait_Tick(object sender, EventArgs e)
        {
            // A failed read also ends the wait, so a lost link never leaves the dialog polling
            // forever.
            bool done = DateTime.Now > _waitUntil;
            try
            {
                done |= Device.ReadLogState().DataTxferDone != 0;
            }
            catch (Exception ex)
            {
                log.Error("Reading log state: " + ex.Message);
                done = true;
            }
            if (done)
                StartDownload();
        }

        private void btnDownloadNow_Click(object sender, EventArgs e)
        {
            StartDownload();
        }

        private void StartDownload()
        {
            // The timer is stopped and the button hidden first, so a later tick or click cannot
            // start a second download.
            timerWait.Enabled = false;
            btnDownloadNow.Visible = false;
            _busy = true;
            lblStatus.Text = Language.Language.DownloadingTo + " " + Folders.InstrumentFolder(IAQ.SerialNo, IAQ.Group);
            try
            {
                // The handler is subscribed before Download runs, so a completion raised during
                // the call is caught. A synchronous throw goes to Device_DownloadComplete with its
                // message, which unsubscribes and clears _busy.
                Device.DownloadComplete += Device_DownloadComplete;
                // The suffix is a space, the current time as yyyy-MM-dd HH-mm-ss, and ".csv";
                // hyphens replace colons so it is valid in a file name.
                Device.Download(" " + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + ".csv", this, Config);
            }
            catch (Exception ex)
            {
                Device_DownloadComplete(ex.Message);
            }
        }

        public void Progress(string message, int offset, int total)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<string, int, int>(Progress), message, offset, total);
                return;
            }
            // Maximum is at least 1 and Value is clamped to [0, Maximum], so odd counts never
            // throw. For example, total 0 and offset 5 give Maximum 1 and Value 1.
            progressBar1.Maximum = Math.Max(total, 1);
            progressBar1.Value = Math.Max(0, Math.Min(offset, progressBar1.Maximum));
        }

        private void Device_DownloadComplete(string result)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new IAQDev.DownloadCompleteDelegate(Device_DownloadComplete), result);
                return;
            }
            // Unsubscribing stops a reused Device from calling back into this form.
            Device.DownloadComplete -= Device_DownloadComplete;
            log.Debug("Download of " + IAQ.SerialNo + ": " + result);
            _busy = false;
            lblStatus.Text = result;
            progressBar1.Value = progressBar1.Maximum;
            btnOK.Enabled = true;
            // Setting DialogResult closes the dialog. _busy is already false, so FormClosing lets
            // it close.
            if (AutoClose)
                this.DialogResult = DialogResult.OK;
        }

        private void frmAutoDownload_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The download writes the instrument's files; the dialog stays until it ends.
            e.Cancel = _busy;
            if (!e.Cancel)
                timerWait.Enabled = false;
        }
    }
}
