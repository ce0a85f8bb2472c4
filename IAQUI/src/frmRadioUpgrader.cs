/*
 * Collects one or two upgrade jobs, writes their release notes into the read-only box, subscribes
 * to the monitor's progress and then blocks in ShowDialog. When the dialog is first shown, the
 * BackgroundWorker sends each job in list order. Progress callbacks are marshalled to the UI
 * thread to move the label and bar. Completion shows success or the failure reason and enables the
 * only button. Closing is refused while the worker is busy, so the dialog cannot be dismissed
 * mid-write.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IAQDevice;

namespace IAQUI
{
    /// <summary>
    /// Sends firmware or radio firmware to a docked monitor, showing the release notes and the
    /// monitor's progress, then success or failure. Start shows the dialog modally; the upgrade
    /// itself runs on a worker thread.
    /// </summary>
    public partial class frmRadioUpgrader : Form
    {
        static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(frmRadioUpgrader));

        /// <summary>
        /// Filled by Start and then read by both Run and the worker. The list order is the order in
        /// which jobs are sent.
        /// </summary>
        List<RadioUpgradeInfo> _jobs = new List<RadioUpgradeInfo>();
        /// <summary>
        /// Only used for the progress subscription. The worker talks to each job's own Iaq.
        /// </summary>
        IAQ _iaq;

        public frmRadioUpgrader()
        {
            InitializeComponent();
            this.Text = Language.Language.Upgrade;
            grpNotes.Text = Language.Language.Release_Notes;
            btnClose.Text = Language.Language.Finish;
        }

        /// <summary>
        /// The radio goes first: a firmware upgrade ends with the monitor restarting.
        /// </summary>
        public void Start(IAQ iaq, AutoUpgradeData data)
        {
            // If neither part is valid, the list stays empty and the worker finishes at once
            // without error, so the dialog ends as a success with a full bar.
            if (data.IsRadioValid)
            {
                _jobs.Add(new RadioUpgradeInfo(iaq, data.RadioFolder, data.RadioFilename, iaq, true, data.RadioReleaseNotes));
            }
            if (data.IsFirmwareValid)
            {
                _jobs.Add(new RadioUpgradeInfo(iaq, data.FirmwareFolder, data.FirmwareFilename, iaq, false, data.FirmwareReleaseNotes));
            }
            Run(iaq);
        }

        /// <summary>
        /// Queues a single job. The title is passed in the position where the other overload passes
        /// release notes.
        /// </summary>
        public void Start(IAQ iaq, string folder, string file, bool isRadio, string title)
        {
            _jobs.Add(new RadioUpgradeInfo(iaq, folder, file, iaq, isRadio, title));
            Run(iaq);
        }

        /// <summary>
        /// Returns only after the dialog closes. The finally block removes the subscription even if
        /// ShowDialog throws.
        /// </summary>
        private void Run(IAQ iaq)
        {
            _iaq = iaq;
            // Each job adds a heading line (radio or firmware) followed by its notes.
            foreach (RadioUpgradeInfo job in _jobs)
                txtNotes.AppendText((job.IsRadio ? Language.Language.RadioFirmware : Language.Language.Firmware) + Environment.NewLine + job.ReleaseNotes + Environment.NewLine);
            lblStage.Text = Language.Language.Sending;
            // This subscription must come before ShowDialog, because Shown fires inside ShowDialog
            // and starts the worker; progress raised earlier would go unseen.
            _iaq.ProgressEvent += iaq_ProgressEvent;
            try
            {
                this.ShowDialog();
            }
            finally
            {
                _iaq.ProgressEvent -= iaq_ProgressEvent;
            }
        }

        private void frmRadioUpgrader_Shown(object sender, EventArgs e)
        {
            // Starting here rather than in Run means the window handle already exists, which
            // BeginInvoke in the progress handler needs.
            worker.RunWorkerAsync();
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The first job that returns false throws, and the remaining jobs are skipped.
            // BackgroundWorker passes the exception to RunWorkerCompleted as e.Error.
            foreach (RadioUpgradeInfo job in _jobs)
            {
                log.Debug("Upgrading " + job.Iaq.SerialNo + " with " + job.Filename + (job.IsRadio ? " (radio)" : ""));
                bool ok = job.IsRadio
                    ? job.Iaq.SendRadioUpgrade(job.Path, job.Filename, true, job.Progress)
                    : job.Iaq.SendUpgrade(job.Path, job.Filename, true, job.Progress);
                if (!ok)
                    throw new Exception(job.Iaq.UpgradeFailReason);
            }
        }

        /// <summary>
        /// Raised on the sending thread, so it re-posts itself with BeginInvoke, which does not
        /// block the worker. Maximum is set before Value because a Value outside the range throws.
        /// For example, Total 0 gives Maximum 1; Offset 150 of Total 100 gives Value 100; Offset -3
        /// gives 0.
        /// </summary>
        private void iaq_ProgressEvent(ProgressEventArgs args)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new IAQ.ProgressEventHandler(iaq_ProgressEvent), args);
                return;
            }
            // A blank stage keeps the previous label text.
            if (!String.IsNullOrEmpty(args.Stage))
                lblStage.Text = args.Stage;
            progressBar1.Maximum = Math.Max(args.Total, 1);
            progressBar1.Value = Math.Max(0, Math.Min(args.Offset, progressBar1.Maximum));
        }

        /// <summary>
        /// Runs on the UI thread.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                log.Error("Upgrade failed: " + e.Error.Message);
                lblStage.ForeColor = Color.Red;
                lblStage.Text = Language.Language.UpgradeFailed + ": " + e.Error.Message;
            }
            else
            {
                progressBar1.Value = progressBar1.Maximum;
            }
            // The button starts disabled and the form has no control box, so enabling it here is
            // the normal way to close. It closes with OK on success and Abort on failure.
            btnClose.DialogResult = (e.Error == null) ? DialogResult.OK : DialogResult.Abort;
            btnClose.Enabled = true;
        }

        /// <summary>
        /// Once the worker has completed, IsBusy is false, so the enabled Finish button always
        /// closes the dialog.
        /// </summary>
        private void frmRadioUpgrader_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The monitor is being written; the dialog stays until the upgrade ends.
            e.Cancel = worker.IsBusy;
        }
    }
}
