/*
 * A test panel that sends one command per button or checkbox to the device returned by
 * IAQContainer.Instance.GetJig() and writes the results as text lines into the read-only textBox1.
 * No device reference is kept between clicks; each device action fetches the jig again. Every
 * handler except Clear catches its own exceptions and reports them as text. The memory buttons
 * share one decimal address typed into textBox2, and the radio button's caption is the only record
 * of the radio state.
 */
using System;
using System.Windows.Forms;

using IAQDevice;

namespace IAQUI.controls
{
	public partial class ctlTestIAQ : UserControl
    {
        /// <summary>
        /// Source of the 32 random bytes written by btnWriteMemory_Click, kept for the control's
        /// lifetime instead of being created on every click.
        /// </summary>
        private Random _random = new Random();
        public ctlTestIAQ()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Puts the newline before the text, so output after a clear starts on the second row.
        /// Refresh repaints at once, so lines show before the next synchronous device call. Each
        /// append reassigns the whole Text.
        /// </summary>
        private void AppendLine(string line)
        {
            textBox1.Text += Environment.NewLine;
            textBox1.Text += line;
            textBox1.Refresh();
        }

        /// <summary>
        /// Any failure, whether a null jig or ReadCodeInfo throwing, replaces the output with "Not
        /// Connected" and drops the exception message.
        /// </summary>
        private void btnConnect_Click(object sender, EventArgs e)
        {
            try
            {
                IAQDev iaqDev = IAQContainer.Instance.GetJig();
                if (iaqDev != null)
                {
                    textBox1.Text = "Connected";
                    MsgCodeInfo Ver = iaqDev.ReadCodeInfo();
                    AppendLine("Serial: " + Ver.SerialNumber + " Firmware Version: " + Ver.Version + 
                        " Radio Version: " + Ver.RadioVersion);

                }
                else
                    throw new Exception("Not connected");
            }
            catch(Exception)
            {
                textBox1.Text = "Not Connected";
            }
        }

        /// <summary>
        /// A null jig makes the next call throw NullReferenceException, which is caught and shown
        /// as an Error line. "#0.00" keeps at least one integer digit and two decimals, so 21.456
        /// shows as "21.46".
        /// </summary>
        private void btnEnvironmental_Click(object sender, EventArgs e)
        {
            try
            {
                IAQDev iaqDev = IAQContainer.Instance.GetJig();
                Environmental env = iaqDev.ReadEnvironmental();
                AppendLine("Temperature: " + env.Temperature.ToString("#0.00") + " degC");
                AppendLine("Humidity: " + env.Humidity.ToString("#0.00") + " %");
                AppendLine("Pressure: " + env.Pressure.ToString("#0") + " mbar");
                AppendLine("Battery: " + env.Battery.ToString("#0.00") + " V");
                AppendLine("Current: " + env.Current.ToString("#0.00") + " mA");
            }
            catch(Exception ex)
            {
                AppendLine("Error: " + ex.Message);
            }
        }

        private void btnPID_Click(object sender, EventArgs e)
        {
            try
            {
                IAQDev iaqDev = IAQContainer.Instance.GetJig();
                // The PID line is appended before ReadLamp runs, so a lamp failure still leaves
                // the PID value on screen.
                uint pid = iaqDev.ReadPIDSignal();
                AppendLine("PID: " + pid);
                short lamp = iaqDev.ReadLamp();
                AppendLine("Lamp: " + lamp);
            }
            catch (Exception ex)
            {
                AppendLine("Error: " + ex.Message);
            }
        }

        private void btnReadMemory_Click(object sender, EventArgs e)
        {
            try
            {
                // Parses plain decimal text; empty, negative or non-numeric input throws and is
                // shown as an Error line.
                uint address = uint.Parse(textBox2.Text);

                IAQDev iaqDev = IAQContainer.Instance.GetJig();
                // Splits the flat address into a 512-byte page and an offset; for example, 1000
                // gives page 1, offset 488.
                byte[] bytes = iaqDev.ReadMemory(address / 512, (ushort)(address % 512));
                AppendLine("Read: <" + address + ">: " + BitConverter.ToString(bytes));

            }
            catch (Exception ex)
            {
                AppendLine("Error: " + ex.Message);
            }
        }

        private void btnWriteMemory_Click(object sender, EventArgs e)
        {
            try
            {
                uint address = uint.Parse(textBox2.Text);

                IAQDev iaqDev = IAQContainer.Instance.GetJig();
                // Writes random bytes, then flushes the same page, and echoes the bytes so a later
                // Read Memory at this address can be compared by eye.
                byte[] bytes = new byte[32];
                _random.NextBytes(bytes);
                iaqDev.WriteMemory(address / 512, (ushort)(address % 512), bytes);
                iaqDev.FlushMemory(address / 512);
                AppendLine("Write: <" + address + ">: " + BitConverter.ToString(bytes));

            }
            catch (Exception ex)
            {
                AppendLine("Error: " + ex.Message);
            }
        }

        private void btnEraseMemory_Click(object sender, EventArgs e)
        {
            try
            {
                uint address = uint.Parse(textBox2.Text);

                IAQDev iaqDev = IAQContainer.Instance.GetJig();
                // Unlike read and write, erase takes the flat address with a length of 32; only
                // the flush uses the page number.
                iaqDev.EraseMemory(address, 32);
                iaqDev.FlushMemory(address / 512);
                AppendLine("Erased: <" + address + ">");
            }
            catch (Exception ex)
            {
                AppendLine("Error: " + ex.Message);
            }
        }

        private void btnStoreInfo_Click(object sender, EventArgs e)
        {
            try
            {
                IAQDev iaqDev = IAQContainer.Instance.GetJig();
                StoreInfo si = iaqDev.ReadStoreInfo();
                AppendLine("Used: " + si.StoreUsed + " Total: " + si.StoreSize);
            }
            catch (Exception ex)
            {
                AppendLine("Error: " + ex.Message);
            }
        }

        private void cbPID_CheckedChanged(object sender, EventArgs e)
        {
            SetPIDState();
        }

        private void cbPIDLamp_CheckedChanged(object sender, EventArgs e)
        {
            SetPIDState();
        }

        private void cbPIDGain_CheckedChanged(object sender, EventArgs e)
        {
            SetPIDState();
        }

        /// <summary>
        /// Shared by all three PID checkboxes. It always sends the current state of all three
        /// boxes, so ticking one resends the other two. If the call fails, the box stays toggled
        /// even though the device was not changed.
        /// </summary>
        private void SetPIDState()
        {
            try
            {
                IAQDev iaqDev = IAQContainer.Instance.GetJig();
                iaqDev.PIDControl(cbPID.Checked, cbPIDLamp.Checked, cbPIDGain.Checked);
                AppendLine("PID: " + (cbPID.Checked ? "on" : "off") + " Lamp: " + (cbPIDLamp.Checked? "on" : "off") + " Gain: " + (cbPIDGain.Checked ? "hi" : "lo"));
            }
            catch (Exception ex)
            {
                AppendLine("Error: " + ex.Message);
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            textBox1.Text = "";
        }

        private void btnChargeState_Click(object sender, EventArgs e)
        {
            try
            {
                IAQDev iaqDev = IAQContainer.Instance.GetJig();
                ChargeState cs = iaqDev.GetChargeState();
                // Unlike the voltage and current lines, State is printed with its default string
                // form.
                AppendLine("Charge State: " + cs.State);
                AppendLine("Battery: " + cs.Battery.ToString("#0.00") + " V");
                AppendLine("Current: " + cs.Current.ToString("#0.00") + " mA");
            }
            catch (Exception ex)
            {
                AppendLine("Error: " + ex.Message);
            }
        }

        private void cbEnableHighCharge_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                IAQDev iaqDev = IAQContainer.Instance.GetJig();
                // The checkbox's new value is sent as-is; a failed call leaves the box showing a
                // state the device did not accept.
                iaqDev.EnableHighCharge(cbEnableHighCharge.Checked);
                AppendLine("High Charge : " + (cbEnableHighCharge.Checked ? "enabled" : "disabled"));
            }
            catch (Exception ex)
            {
                AppendLine("Error: " + ex.Message);
            }
        }

        private void btnRadio_Click(object sender, EventArgs e)
        {
            // The caption acts as the state flag. It flips even when the device call throws, so
            // after a failure the caption and the radio can disagree. The "Radio On" branch calls
            // ReadEMCTest.
            if (btnRadio.Text == "Radio On")
            {
                try
                {
                    IAQDev iaqDev = IAQContainer.Instance.GetJig();
                    iaqDev.ReadEMCTest();
                }
                catch (Exception ex)
                {
                    AppendLine(ex.Message);
                }
                btnRadio.Text = "Radio Off";
            }
            else
            {
                try
                {
                    IAQDev iaqDev = IAQContainer.Instance.GetJig();
                    iaqDev.KillRadio();
                }
                catch (Exception ex)
                {
                    AppendLine(ex.Message);
                }

                btnRadio.Text = "Radio On";
            }
        }
    }
}
