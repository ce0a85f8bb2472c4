/*
 * Upgrade test panel that talks to the jig device from IAQContainer and logs progress into the
 * read-only text box. The user first selects an image file. Sending it writes 32-byte chunks into
 * device memory, flushes each 512-byte block and keeps a 16-bit byte sum. Sending the upgrader
 * erases and programs a fixed flash range from C-upgrader.bin beside that file, with its own sum.
 * Do Upgrade passes both stored sums to the device, so both sends must come before it. Every
 * handler catches exceptions and logs their message.
 */
using System;
using System.IO;
using System.Windows.Forms;
using IAQDevice;
namespace IAQUI.controls
{
    public partial class ctlUpgrade : UserControl
    {
        public ctlUpgrade()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adds the line after a line break, then repaints at once so progress shows while a long
        /// loop holds the UI thread.
        /// </summary>
        private void AppendLine(string line)
        {
            textBox1.Text += Environment.NewLine;
            textBox1.Text += line;
            textBox1.Refresh();
        }
        /// <summary>
        /// Any failure, including a null jig, replaces the whole log with Not Connected.
        /// </summary>
        private void btnConnect_Click(object sender, EventArgs e)
        {
            try
            {
                IAQDev dev = IAQContainer.Instance.GetJig();
                if (dev != null)
                {
                    textBox1.Text = "Connected";
                    MsgCodeInfo info = dev.ReadCodeInfo();
                    AppendLine("Serial: " + info.SerialNumber + " Firmware Version: " + info.Version);
                }
                else
                {
                    throw new Exception("Not connected");
                }

            }
            catch (Exception)
            {
                textBox1.Text = "Not Connected";
            }
        }
        /// <summary>
        /// Set by file selection and read by the send handlers and SendRadioFile, so they fail into
        /// their catch blocks if no file was chosen.
        /// </summary>
        private string _filename;
        /// <summary>
        /// Sums of the last image and upgrader sends, handed to the device by Do Upgrade;
        /// SendRadioFile also overwrites _sum.
        /// </summary>
        private ushort _sum;
        private ushort _upgraderSum;
        private void btnUpgradeFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            if (DialogResult.OK == dlg.ShowDialog(this))
            {
                _filename = dlg.FileName;
                AppendLine("Upgrade File: " + _filename);
            }
        }
        /// <summary>
        /// Adds every byte into a ushort, which wraps modulo 65536; for example, bytes 255 and 2
        /// give 257, and a zero-filled block gives 0.
        /// </summary>
        private ushort sumblock(byte[] block)
        {
            ushort sum = 0;
            for (int i = 0; i < block.Length; i++)
            {
                sum += block[i];
            }
            return sum;
        }
        private void btnSendFile_Click(object sender, EventArgs e)
        {

            try
            {
                IAQDev dev = IAQContainer.Instance.GetJig();
                
               using (FileStream fs = new FileStream(_filename, FileMode.Open))
               {
                   textBox1.Text += Environment.NewLine;
                   textBox1.Text += "Sending ";
                   uint block;
                   _sum = 0;
                   // Covers 28672 bytes as 56 blocks of 512, each written as 16 chunks of 32 bytes
                   // and flushed once complete.
                   for (block = 0; block < 28672; block += 512)
                   {
                       uint address = block;
                       for (int i = 0; i < 16; i++)
                       {
                           byte[] data = new byte[32];
                           fs.Read(data, 0, data.Length );
                           _sum += sumblock(data);
                           // The linear address is split into block index and offset within the
                           // block; for example, 544 becomes block 1, offset 32.
                           dev.WriteMemory(address / 512, (ushort)(address % 512), data);
                           address += 32;
                       }
                       dev.FlushMemory(block / 512);
                       textBox1.Text += ".";
                       textBox1.Refresh();
                   }
                   AppendLine("Sum: " + _sum);
               }
                
             }
            catch (Exception ex)
            {
                AppendLine("Exception: " + ex.Message);
            }
        }

        private void btnSendUpg_Click(object sender, EventArgs e)
        {
            try
            {
                IAQDev dev = IAQContainer.Instance.GetJig();
                string upgraderFilename;
                FileInfo info = new FileInfo(_filename);
                // The upgrader image is looked up in the same folder as the selected file.
                upgraderFilename = Path.Combine( info.DirectoryName,"C-upgrader.bin");
                uint address;
                _upgraderSum = 0;
                using (FileStream fs = new FileStream(upgraderFilename, FileMode.Open))
                {
                    textBox1.Text += Environment.NewLine;
                    textBox1.Text += "Sending ";
                    // Writes 4096 bytes, from 32768 to 36863, in 128 chunks of 32 bytes.
                    for ( address = 0x8000;  address < 36864; address += 32)
                    {
                        // Each 512-byte page is erased before its first chunk is written, giving 8
                        // erases over the range.
                        if (address % 512 == 0)
                        {
                            dev.EraseFlash((ushort)address);
                        }
                        byte[] data = new byte[32];
                        fs.Read(data, 0, data.Length);
                        _upgraderSum += sumblock(data);
                        dev.WriteFlash((ushort)address, data);
                        textBox1.Text += ".";
                        textBox1.Refresh();
                    }


                    AppendLine("Sum: " + _upgraderSum);
                }
               
            }
            catch (Exception ex)
            {
                AppendLine("Exception: " + ex.Message);
            }
        }

        private void btnUpgrade_Click(object sender, EventArgs e)
        {
            try
            {
                IAQDev dev = IAQContainer.Instance.GetJig();
                // Uses whatever sums the last sends left; both are zero if nothing was sent.
                dev.DoUpgrade(_sum, _upgraderSum);
                AppendLine("Upgrade done");
            }
            catch (Exception ex )
            {
                AppendLine("Exception: " + ex.Message);
            }


        }

        private void btnReadFile_Click(object sender, EventArgs e)
        {
            try
            {
                IAQDev dev = IAQContainer.Instance.GetJig();
                
 
             
                // Reads back the same 28672-byte region as Send File, in the same chunk order,
                // into read.bin in the working directory, replacing any earlier copy.
                using (FileStream fs = new FileStream("read.bin", FileMode.Create))
                {
                    textBox1.Text += Environment.NewLine;
                    textBox1.Text += "Reading ";
                    uint block;
                    for (block = 0; block < 28672; block += 512)
                    {
                        uint address = block;
                        for (int i = 0; i < 16; i++)
                        {
                            byte[] data = dev.ReadMemory(address / 512, (ushort)(address % 512));
                            fs.Write(data, 0, data.Length);
                            address += 32;
                        }
                        textBox1.Text += ".";
                        textBox1.Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                AppendLine("Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Works like Send File, but the length comes from the file, addresses are offset by
        /// start_address, and the last chunks are padded with 0xFF.
        /// </summary>
        private void SendRadioFile(UInt32 start_address)
        {

            try
            {
                FileInfo info = new FileInfo(_filename);
                int len = (int)info.Length;
                // Rounds the length up to whole 512-byte blocks, adding a full block when it is
                // already a multiple: 1000 gives 1024, 1024 gives 1536.
                len /= 512;
                len++;
                len *= 512;
                int imagesize = 0;
                IAQDev dev = IAQContainer.Instance.GetJig();
                using (FileStream fs = new FileStream(_filename, FileMode.Open))
                {
                    byte[] id = new byte[4];
                    // The first four bytes are consumed here and never written to the device.
                    fs.Read(id, 0, 4);
                    textBox1.Text += Environment.NewLine;
                    textBox1.Text += "Sending ";
                    UInt32 block;
                    _sum = 0;
                    for (block = 0; block < len; block += 512)
                    {
                        UInt32 address = start_address + block;
                        for (int i = 0; i < 16; i++)
                        {
                            byte[] data = new byte[32];
                            // Chunks are prefilled with 0xFF so any bytes not read from the file
                            // are sent as 0xFF and counted in the sum.
                            for (int k = 0; k < data.Length; k++)
                            {
                                data[k] = 0xff;
                            }
                            int toread = 32;
                            // Caps the read at the bytes still left by the file length; once none
                            // remain, whole chunks of 0xFF are sent.
                            if (imagesize + toread > info.Length)
                            {
                                toread = (int)info.Length - imagesize;
                            }
                            if (toread > 0)
                            {
                                fs.Read(data, 0, toread);
                            }
                            imagesize += toread;

                            _sum += sumblock(data);
                            dev.WriteMemory(address / 512, (UInt16)(address % 512), data);
                            address += 32;
                        }
                        dev.FlushMemory((start_address + block) / 512);
                        textBox1.Text += ".";
                        textBox1.Refresh();
                    }
                    AppendLine("Sum: " + _sum);
                }

            }
            catch (Exception ex)
            {
                AppendLine("Exception: " + ex.Message);
            }
        }
        private void btnSendRadio_Click(object sender, EventArgs e)
        {
            SendRadioFile(0);
        }

        private void btnSendRadioCode_Click(object sender, EventArgs e)
        {
            // Starts at 65536, which is block 128, offset 0.
            SendRadioFile(1<<16);
        }

        private void btnRadioUpgrade_Click(object sender, EventArgs e)
        {
 
        }
    }
}
