/*
 * Runs each calibration step on a BackgroundWorker so the dialog stays responsive. The Start
 * button passes the step index to DoWork, which talks to the device and returns a {low, high}
 * pair. The completion handler, back on the UI thread, either keeps the zero pair and re-arms the
 * dialog for span, or writes all four counts and the span to the monitor. Start must be called
 * first, since every handler uses _iaq.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Configuration;
using IAQDevice;

namespace IAQUI
{
    /// <summary>
    /// Calibrates a docked monitor's PID in two steps: zero gas, then span gas of the given
    /// concentration. Each step puts the lamp on, waits the purge time from the preferences and
    /// reads the calibration count at low and at high gain. The values reach the monitor
    /// (SaveCalibration) only after both steps; DialogResult is OK only then. A lamp or comms
    /// failure ends the calibration with a message.
    /// </summary>
    public partial class IAQCalibration : Form
    {
        static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(IAQCalibration));

        IAQ _iaq;
        /// <summary>
        /// _step is 0 for the zero run and 1 for the span run; _zero holds the zero pair until the
        /// span run finishes.
        /// </summary>
        int _step;
        uint[] _zero;

        public IAQCalibration()
        {
            InitializeComponent();
            this.Text = Language.Language.Calibration;
            lblSpan.Text = Language.Language.Span;
            btnStart.Text = Language.Language.Start;
            btnCancel.Text = Language.Language.Cancel;
        }

        public void Start(IAQ iaq)
        {
            _iaq = iaq;
            _step = 0;
            lblStep.Text = iaq.NameOrId + ": " + Language.Language.Zero;
            // A stored span that is not positive or is above the control's maximum falls back to
            // 100.
            numSpan.Value = (decimal)((iaq.CalSpan > 0 && iaq.CalSpan <= (double)numSpan.Maximum) ? iaq.CalSpan : 100.0);
            this.ShowDialog();
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            btnStart.Enabled = false;
            btnCancel.Enabled = false;
            numSpan.Enabled = false;
            // DoWork runs on another thread and branches only on this argument, not on _step.
            worker.RunWorkerAsync(_step);
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            IAQDev dev = _iaq.Connection;
            if ((int)e.Argument == 0)
            {
                // Calibration mode is entered only on the zero step; the span step relies on it
                // still being on.
                dev.CalibrationMode(true);
            }
            dev.PIDControl(true, true, false);
            // The lamp must be seen on before any reading is taken.
            for (int i = 0; !dev.GetCycleData().isLampSwitchedOn; i++)
            {
                // There are eleven polls with a one-second sleep between each, so about ten
                // seconds pass before the exception, which reaches the completion handler as
                // e.Error.
                if (i >= 10)
                    throw new LampFailException("PID Lamp fail");
                Thread.Sleep(1000);
            }
            int purge = Preferences.GetInt((int)e.Argument == 0 ? Preferences.ZeroPurgeTime : Preferences.SpanPurgeTime, 60);
            for (int s = 0; s < purge; s++)
            {
                // With a purge of 60, s = 30 reports 50. Integer division keeps the values within
                // 0..99, and a purge of zero or less skips the loop.
                worker.ReportProgress(s * 100 / purge);
                Thread.Sleep(1000);
            }
            worker.ReportProgress(100);
            // The first reading is at low gain, and the changed third PIDControl argument then
            // gives high gain, so the pair is always {low, high}.
            uint low = dev.ReadCalData();
            dev.PIDControl(true, true, true);
            uint high = dev.ReadCalData();
            e.Result = new uint[] { low, high };
        }

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBar1.Value = e.ProgressPercentage;
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Rethrowing sends a worker failure into the same catch as a failure while saving.
                if (e.Error != null)
                    throw e.Error;
                if (_step == 0)
                {
                    // Nothing is sent to the monitor yet, so cancelling at the span step leaves
                    // the stored calibration unchanged.
                    _zero = (uint[])e.Result;
                    _step = 1;
                    lblStep.Text = _iaq.NameOrId + ": " + Language.Language.Span;
                    progressBar1.Value = 0;
                    numSpan.Enabled = true;
                    btnStart.Enabled = true;
                    btnCancel.Enabled = true;
                    return;
                }
                uint[] span = (uint[])e.Result;
                _iaq.CalAt0Low = _zero[0];
                _iaq.CalAt0High = _zero[1];
                _iaq.CalAt100Low = span[0];
                _iaq.CalAt100High = span[1];
                _iaq.CalSpan = (double)numSpan.Value;
                _iaq.SaveCalibration();
                EndCalibrationMode();
                log.Info("Calibrated " + _iaq.SerialNo + ": " + _zero[0] + "," + _zero[1] + " / " + span[0] + "," + span[1] + " at " + _iaq.CalSpan);
                lblStep.Text = Language.Language.Finish;
                // Setting DialogResult closes the modal dialog. IsBusy is already false here, so
                // FormClosing lets it close.
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                log.Error("Calibration of " + _iaq.SerialNo + " failed: " + ex.Message);
                EndCalibrationMode();
                CubMessageBox.Show(Language.Language.Calibration + ": " + ex.Message, Language.Language.Calibration, MessageBoxButtons.OK);
                this.DialogResult = DialogResult.Abort;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // At step 0 Cancel can only be pressed before any run, so the device has not entered
            // calibration mode.
            if (_step > 0)
                EndCalibrationMode();
            this.DialogResult = DialogResult.Cancel;
        }

        private void EndCalibrationMode()
        {
            // Errors are only logged, so the dialog still closes after a comms failure.
            try
            {
                _iaq.Connection.PIDControl(false, false, false);
                _iaq.Connection.CalibrationMode(false);
            }
            catch (Exception ex)
            {
                log.Error("Leaving calibration mode: " + ex.Message);
            }
        }

        private void IAQCalibration_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is blocked while a step runs, so the worker never completes into a closed
            // form.
            e.Cancel = worker.IsBusy;
        }
    }
}
