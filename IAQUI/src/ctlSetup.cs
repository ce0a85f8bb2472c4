/*
 * Loads an IAQ device's name, master flag, units, logging interval and burn-in setting into this
 * setup panel, estimates how long its store will take to fill, and writes the edited settings
 * back. Load must run first, because it sets _iaq and _info, which the interval handlers, the
 * memory estimate and the send button all read. Changing the master box or the interval recomputes
 * the estimate through ComputeMaximumLogsCanFit and CountIAQInGroup, while most other edits only
 * clear the result label. btnSend_Click builds a fresh LogState, works out a radio on-time from
 * the interval and group size, then writes log state, configuration and clock in that order. A
 * presence event raised on another thread is marshalled to the UI thread and may raise
 * SetupCloseEvent.
 */
using System;
using System.Windows.Forms;
using Configuration;

using IAQDevice;

namespace IAQUI
{
    public partial class ctlSetup : UserControl
    {
        // Get a logger
        private static readonly log4net.ILog log =
            log4net.LogManager.GetLogger(
            typeof(ctlSetup));

        /// <summary>
        /// Device being edited; set by Load and null until then.
        /// </summary>
        IAQ _iaq;
        /// <summary>
        /// Store size and used count read in Load; ComputeMaximumLogsCanFit treats both as 512-byte
        /// blocks.
        /// </summary>
        StoreInfo _info;

        public delegate void SetupCloseEventDelegate();
        /// <summary>
        /// Backing delegate for SetupCloseEvent, invoked from _iaq_PresentEvent.
        /// </summary>
        private SetupCloseEventDelegate _setupCloseEvent;
        
        /// <summary>
        /// Matches _iaq_PresentEvent so the handler can re-invoke itself on the UI thread.
        /// </summary>
        delegate void PresentEventDelegate(bool present);

        public ctlSetup()
        {
            InitializeComponent();
            // Replaces the designer text of the burn-in box with the localized string.
            cbBurnIn.Text = Language.Language.SensorPreConditioning;
        }

        public void Load(IAQ iaq)
        {
            lblResult.Text = "";
            tbName.Text = iaq.Name;
            _iaq = iaq;
            lbIRN.Text = "IRN: " + iaq.SerialNo;
            _iaq.PresentEvent += new IAQDevice.IAQ.PresentEventDelegate(_iaq_PresentEvent);
            // Store info is read before any interval button is checked below, because each
            // interval handler calls ComputeMemoryFullTime, which reads _info.
            LogState state = iaq.Connection.ReadLogState();
            _info = iaq.Connection.ReadStoreInfo();

            // Maps stored interval seconds to a button: 0 continuous, 30, 60 and 600 match their
            // buttons, and any other value, including 3600, shows as 1 hour.
            if (state.Interval == 0)
            {
                rbCont.Checked = true;
            }
            else if (state.Interval == 30)
            {
                rb30s.Checked = true;
            }
            else if (state.Interval == 60)
            {
                rb1m.Checked = true;
            }
            else if (state.Interval == 600)
            {
                rb10m.Checked = true;
            }
            else
            {
                rb1h.Checked = true;
            }

            // Both branches hide the continuous and 30 s buttons, so only 1 hour, 10 min and 1 min
            // are visible.
            if (SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.RtcSet))
            {
                rbCont.Visible = false;
                rb30s.Visible = false;
            }
            else
            {
                rbCont.Visible = false;
                rb30s.Visible = false;
            }

            cbMaster.Checked = iaq.IsMaster;
            cbBurnIn.Checked = state.DoBurnIn;
            // Firmware below 0.43.0 hides the burn-in box; btnSend_Click then sends DoBurnIn as
            // true for those devices.
            if (_iaq.FirmwareVersion < new Version(0, 43, 0))
            {
                cbBurnIn.Visible = false;
            }
            else
            {
                cbBurnIn.Visible = true;
            }
            // Units are stored as numbers: 0 selects °C or mBar, any other value selects °F or
            // kPa.
            rbDegC.Checked = (iaq.TemperatureUnits == 0);
            rbDegF.Checked = !rbDegC.Checked;
            cbClearAll.Checked = iaq.ClearAll;
            cbClearAll.Visible = false;
            rbPressmBar.Checked = (iaq.PressureUnits == 0);
            rbPresskPa.Checked = !rbPressmBar.Checked;

            // Called last so enables and the estimate reflect the master flag just loaded.
            SetNetworkDependentEnables();
            ComputeMemoryFullTime();
        }

        void _iaq_PresentEvent(bool present)
        {
            // The event may arrive on a non-UI thread; Invoke re-runs this method on the control's
            // thread and blocks until it finishes.
            if (this.InvokeRequired)
            {
                PresentEventDelegate d = new PresentEventDelegate(_iaq_PresentEvent);
                this.Invoke(d, new object[] { present });
            }
            else
            {
                // Reads _iaq.Present rather than the argument, and raises the close event only
                // while the panel is visible.
                if (!_iaq.Present && this.Visible)
                {
                    if (_setupCloseEvent != null)
                    {
                        _setupCloseEvent();
                    }
                }
            }
        }

        /// <summary>
        /// Explicit accessors over the private delegate, so subscribers can add and remove handlers
        /// but only this class raises it.
        /// </summary>
        public event SetupCloseEventDelegate SetupCloseEvent
        {
            add
            {
                _setupCloseEvent += value;
            }
            remove
            {
                _setupCloseEvent -= value;
            }
        }

        /// <summary>
        /// Writes the display to the device
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSend_Click(object sender, EventArgs e)
        {
            // Passed to WriteConfig to say whether the master role was toggled by this edit.
            bool masterChange = false;
            LogState state = new LogState(); 

            // ClearAll is sent as true and the device is saved as networked and mains powered
            // regardless of what cbClearAll shows.
            _iaq.ClearAll = true;
            _iaq.Name = tbName.Text;

            if (_iaq.IsMaster != cbMaster.Checked)
            {
                masterChange = true;
            }
            _iaq.IsMaster = cbMaster.Checked;
            _iaq.IsStandAlone = false;
            _iaq.MainsPowered = true;
            _iaq.TemperatureUnits =
                rbDegC.Checked
                ? 0
                : 1;
            _iaq.PressureUnits =
                rbPressmBar.Checked
                ? 0
                : 1;

            // Start and end are both set to now; TransmissionInterval is a fixed value that
            // UnConvertTime turns into the radio interval used below.
            state.TransmissionEnd = DateTime.Now;
            state.TransmissionInterval = new DateTime(2010, 1, 1, 1, 10, 0);
            state.TransmissionStart = DateTime.Now;

            int intervalS;
            if (rb1h.Checked)
            {
                intervalS = 60 * 60;
            }
            else if (rb10m.Checked)
            {
                intervalS = 10 * 60;
            }
            else if (rb1m.Checked)
            {
                intervalS = 1 * 60;
            }
            else if (rb30s.Checked)
            {
                intervalS = 30;
            }
            else
            {
                // Continuous is sent as 0 seconds, while ComputeMemoryFullTime treats it as 1 s
                // for its estimate.
                intervalS = 0; // Cont.
            }
            // IsStandAlone was just cleared, so this check depends only on IsMaster.
            if (_iaq.IsStandAlone || _iaq.IsMaster)
            {
                if (intervalS > 65535)
                {
                    CubMessageBox.Show("Maximum interval is 18 hours, 12 minutes, 15 seconds");
                    return;
                }
            }
            // The ushort casts keep their values because CalculateTransmissionOnTime clamps to
            // 300..65535 and the interval is at most 3600.
            state.TransmissionOnTime = (ushort)CalculateTransmissionOnTime(intervalS, state.UnConvertTime(state.TransmissionInterval));
            state.Interval = (ushort)intervalS;
            state.DataTxferDone = 0;
            state.DoBurnIn = cbBurnIn.Checked;
            if (_iaq.FirmwareVersion < new Version(0, 43, 0))
            {
                state.DoBurnIn = true;
            }

            // Log state, config and clock are written in that order; an exception from any one
            // skips the rest, is logged, and shows the failure text.
            try
            {
                _iaq.Connection.WriteLogState(state);
                _iaq.WriteConfig(masterChange);
                _iaq.Connection.SetClock(DateTime.Now);
                lblResult.Text = "Configuration written";
            }
            catch (Exception ex)
            {
                lblResult.Text = "Failed to write configuration";
                log.Error(ex);
            }
        }

        /// <summary>
        /// Divides the radio interval by 49 times the log interval, adds one, multiplies by 5, adds
        /// 15, multiplies by the group size when master, then clamps to 300..65535. Example: radio
        /// 4900 and log 60 give 4900 / 2940 = 1, then 2, 10, 25, raised to 300; continuous (0,
        /// treated as 1) gives 100, 101, 505, 520, and 1560 with 3 devices.
        /// </summary>
        private int CalculateTransmissionOnTime(int log_interval,uint radio_interval)
        {
            int transmission_on_time;

            // Continuous logging passes 0, which would make the divisor below zero.
            if (log_interval == 0)
            {
                log_interval = 1;
            }
            transmission_on_time = (int)radio_interval / (49 * log_interval);
            transmission_on_time = transmission_on_time + 1;
            transmission_on_time = transmission_on_time * 5;
            transmission_on_time = transmission_on_time + 15;
            // Take account of the number of devices in the group
            // which must respond
            int devices = 1;
            if (cbMaster.Checked)
            {
                devices = CountIAQInGroup();
            }
            transmission_on_time = transmission_on_time * devices;
            if (transmission_on_time < 300)
            {
                transmission_on_time = 300;
            }
            if (transmission_on_time > 65535)
            {
                transmission_on_time = 65535;
            }
            return transmission_on_time;
        }

        private void udPreLog_ValueChanged(object sender, EventArgs e)
        {
            lblResult.Text = "";
        }

        private void tbName_TextChanged(object sender, EventArgs e)
        {
            lblResult.Text = "";
        }

        private void rbStandalone_CheckedChanged(object sender, EventArgs e)
        {
            SetNetworkDependentEnables();
            ComputeMemoryFullTime();
        }

        private void rbNetworked_CheckedChanged(object sender, EventArgs e)
        {
            SetNetworkDependentEnables();
            ComputeMemoryFullTime();
        }

        /// <summary>
        /// Interval buttons and clear-all are enabled only while the master box is checked;
        /// cbClearAll stays hidden in both cases.
        /// </summary>
        private void SetNetworkDependentEnables()
        {
            cbClearAll.Visible = false;
            cbMaster.Enabled = true;
            if(cbMaster.Checked)
            {
                cbClearAll.Enabled = true;
                rb1h.Enabled = true;
                rb10m.Enabled = true;
                rb1m.Enabled = true;
                rb30s.Enabled = true;
                rbCont.Enabled = true;
            }
            else
            {
                cbClearAll.Enabled = false;
                rb1h.Enabled = false;
                rb10m.Enabled = false;
                rb1m.Enabled = false;
                rb30s.Enabled = false;
                rbCont.Enabled = false;
            }
        }

        /// <summary>
        /// Also refreshes the instrument count label, so each caller updates the display just by
        /// asking for the count.
        /// </summary>
        private int CountIAQInGroup()
        {
            int num = _iaq.CountIAQInGroup();
            lblNumberInstruments.Text = "Number of instruments in group: " + num;
            return num;
        }

        /// <summary>
        /// Free blocks (StoreSize minus StoreUsed) times 49 logs per block, divided across the
        /// group when master. Example: 1000 free blocks and 2 instruments give 49000 / 2 = 24500
        /// logs. The label shows total size: 2,097,152 blocks × 512 bytes = 1 GiB, shown as "1GB".
        /// </summary>
        private int ComputeMaximumLogsCanFit()
        {
            int instruments = 1;
            if (cbMaster.Checked)
            {
                instruments = CountIAQInGroup();
            }

            // Number of free blocks, each can hold 49 logs
            float bytes = _info.StoreSize;
            bytes = bytes * 512;
            bytes = bytes / (1024 * 1024 * 1024);
            uint blocks = _info.StoreSize - _info.StoreUsed;
            blocks = blocks * 49;
            blocks = blocks / ((uint)instruments);
            lblMasterMemory.Text = "Maximum memory in Master: " + bytes.ToString("#0") + "GB";
            return (int)blocks;
        }

        /// <summary>
        /// Multiplies the logs that fit by the interval and picks a unit: over two days shows days,
        /// over two hours shows hours, otherwise minutes. Example: 24500 logs at 60 s is 1,470,000
        /// s, above 172,800, so "17 days".
        /// </summary>
        void ComputeMemoryFullTime()
        {
            int logs = ComputeMaximumLogsCanFit();

            int intervalS;
            if (rb1h.Checked)
            {
                intervalS = 60 * 60;
            }
            else if (rb10m.Checked)
            {
                intervalS = 10 * 60;
            }
            else if (rb1m.Checked)
            {
                intervalS = 1 * 60;
            }
            else if (rb30s.Checked)
            {
                intervalS = 30;
            }
            else
            {
                intervalS = 1; // Cont.
            }
            float timeS = ((float)logs) * ((float)intervalS);

            lblMemoryFullTime.Text = "Memory will be full in approx ";

            if (timeS > 2 * 24 * 60 * 60)
            {
                timeS = timeS / (24 * 60 * 60);
                lblMemoryFullTime.Text += timeS.ToString("#0") + " days";
            }
            else if (timeS > 2 * 60 * 60)
            {
                timeS = timeS / (60 * 60);
                lblMemoryFullTime.Text += timeS.ToString("#0") + " hours";
            }
            else
            {
                timeS = timeS / 60;
                lblMemoryFullTime.Text += timeS.ToString("#0") + " minutes";
            }
        }

        private void dtStartTransmission_ValueChanged(object sender, EventArgs e)
        {
            lblResult.Text = "";
        }

        private void dtInterval_ValueChanged(object sender, EventArgs e)
        {
            lblResult.Text = "";
        }

        private void dtEndTransmission_ValueChanged(object sender, EventArgs e)
        {
            lblResult.Text = "";
        }

        private void rbDegC_CheckedChanged(object sender, EventArgs e)
        {
            lblResult.Text = "";
        }

        private void rbDegF_CheckedChanged(object sender, EventArgs e)
        {
            lblResult.Text = "";
        }

        private void rbPressmBar_CheckedChanged(object sender, EventArgs e)
        {
            lblResult.Text = "";
        }

        private void rbPresskPa_CheckedChanged(object sender, EventArgs e)
        {
            lblResult.Text = "";
        }


        private void rbPowerMains_CheckedChanged(object sender, EventArgs e)
        {
            lblResult.Text = "";
        }

        private void rbPowerBattery_CheckedChanged(object sender, EventArgs e)
        {
            lblResult.Text = "";
        }

        /// <summary>
        /// Toggling master changes the group size used in the estimate, so enables and estimate are
        /// both recomputed.
        /// </summary>
        private void cbMaster_CheckedChanged(object sender, EventArgs e)
        {
            SetNetworkDependentEnables();
            ComputeMemoryFullTime();
            lblResult.Text = "";
        }

        private void cbClearAll_CheckedChanged(object sender, EventArgs e)
        {
            
        }

        private void rb1h_CheckedChanged(object sender, EventArgs e)
        {
            lblIntervalWarning.Visible = false;
            lblResult.Text = "";
            ComputeMemoryFullTime();
        }

        private void rb10m_CheckedChanged(object sender, EventArgs e)
        {
            lblIntervalWarning.Visible = false;
            lblResult.Text = "";
            ComputeMemoryFullTime();
       }

        private void rb1m_CheckedChanged(object sender, EventArgs e)
        {
            lblIntervalWarning.Visible = false;
            lblResult.Text = "";
            ComputeMemoryFullTime();
        }

        /// <summary>
        /// Intervals under one minute show the warning label; the 1 min and longer handlers hide
        /// it.
        /// </summary>
        private void rb30s_CheckedChanged(object sender, EventArgs e)
        {
            lblIntervalWarning.Visible = true;
            lblResult.Text = "";
            ComputeMemoryFullTime();
        }

        private void rbCont_CheckedChanged(object sender, EventArgs e)
        {
            lblIntervalWarning.Visible = true;
            lblResult.Text = "";
            ComputeMemoryFullTime();
        }
    }
}
