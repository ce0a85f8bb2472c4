namespace IAQUI.controls
{
    partial class ctlUpgrade
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.btnConnect = new System.Windows.Forms.Button();
            this.btnUpgradeFile = new System.Windows.Forms.Button();
            this.btnSendFile = new System.Windows.Forms.Button();
            this.btnReadFile = new System.Windows.Forms.Button();
            this.btnSendUpg = new System.Windows.Forms.Button();
            this.btnUpgrade = new System.Windows.Forms.Button();
            this.btnSendRadio = new System.Windows.Forms.Button();
            this.btnSendRadioCode = new System.Windows.Forms.Button();
            this.btnRadioUpgrade = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox1.Location = new System.Drawing.Point(153, 3);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBox1.Size = new System.Drawing.Size(533, 472);
            this.textBox1.TabIndex = 3;
            // 
            // btnConnect
            // 
            this.btnConnect.Location = new System.Drawing.Point(13, 3);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(118, 23);
            this.btnConnect.TabIndex = 2;
            this.btnConnect.Text = "Test Connected";
            this.btnConnect.UseVisualStyleBackColor = true;
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // btnUpgradeFile
            // 
            this.btnUpgradeFile.Location = new System.Drawing.Point(13, 78);
            this.btnUpgradeFile.Name = "btnUpgradeFile";
            this.btnUpgradeFile.Size = new System.Drawing.Size(118, 23);
            this.btnUpgradeFile.TabIndex = 4;
            this.btnUpgradeFile.Text = "Select Upg File";
            this.btnUpgradeFile.UseVisualStyleBackColor = true;
            this.btnUpgradeFile.Click += new System.EventHandler(this.btnUpgradeFile_Click);
            // 
            // btnSendFile
            // 
            this.btnSendFile.Location = new System.Drawing.Point(13, 116);
            this.btnSendFile.Name = "btnSendFile";
            this.btnSendFile.Size = new System.Drawing.Size(118, 23);
            this.btnSendFile.TabIndex = 5;
            this.btnSendFile.Text = "Send File";
            this.btnSendFile.UseVisualStyleBackColor = true;
            this.btnSendFile.Click += new System.EventHandler(this.btnSendFile_Click);
            // 
            // btnReadFile
            // 
            this.btnReadFile.Location = new System.Drawing.Point(13, 284);
            this.btnReadFile.Name = "btnReadFile";
            this.btnReadFile.Size = new System.Drawing.Size(118, 23);
            this.btnReadFile.TabIndex = 6;
            this.btnReadFile.Text = "Read Back File";
            this.btnReadFile.UseVisualStyleBackColor = true;
            this.btnReadFile.Click += new System.EventHandler(this.btnReadFile_Click);
            // 
            // btnSendUpg
            // 
            this.btnSendUpg.Location = new System.Drawing.Point(13, 145);
            this.btnSendUpg.Name = "btnSendUpg";
            this.btnSendUpg.Size = new System.Drawing.Size(118, 23);
            this.btnSendUpg.TabIndex = 7;
            this.btnSendUpg.Text = "Send Upgrader";
            this.btnSendUpg.UseVisualStyleBackColor = true;
            this.btnSendUpg.Click += new System.EventHandler(this.btnSendUpg_Click);
            // 
            // btnUpgrade
            // 
            this.btnUpgrade.Location = new System.Drawing.Point(13, 174);
            this.btnUpgrade.Name = "btnUpgrade";
            this.btnUpgrade.Size = new System.Drawing.Size(118, 23);
            this.btnUpgrade.TabIndex = 8;
            this.btnUpgrade.Text = "Do Upgrade";
            this.btnUpgrade.UseVisualStyleBackColor = true;
            this.btnUpgrade.Click += new System.EventHandler(this.btnUpgrade_Click);
            // 
            // btnSendRadio
            // 
            this.btnSendRadio.Location = new System.Drawing.Point(13, 392);
            this.btnSendRadio.Name = "btnSendRadio";
            this.btnSendRadio.Size = new System.Drawing.Size(118, 23);
            this.btnSendRadio.TabIndex = 9;
            this.btnSendRadio.Text = "Send Radio Upg File";
            this.btnSendRadio.UseVisualStyleBackColor = true;
            this.btnSendRadio.Click += new System.EventHandler(this.btnSendRadio_Click);
            // 
            // btnSendRadioCode
            // 
            this.btnSendRadioCode.Location = new System.Drawing.Point(13, 447);
            this.btnSendRadioCode.Name = "btnSendRadioCode";
            this.btnSendRadioCode.Size = new System.Drawing.Size(118, 23);
            this.btnSendRadioCode.TabIndex = 10;
            this.btnSendRadioCode.Text = "Send Radio File";
            this.btnSendRadioCode.UseVisualStyleBackColor = true;
            this.btnSendRadioCode.Click += new System.EventHandler(this.btnSendRadioCode_Click);
            // 
            // btnRadioUpgrade
            // 
            this.btnRadioUpgrade.Location = new System.Drawing.Point(13, 338);
            this.btnRadioUpgrade.Name = "btnRadioUpgrade";
            this.btnRadioUpgrade.Size = new System.Drawing.Size(118, 23);
            this.btnRadioUpgrade.TabIndex = 11;
            this.btnRadioUpgrade.Text = "Do Radio Upgrade";
            this.btnRadioUpgrade.UseVisualStyleBackColor = true;
            this.btnRadioUpgrade.Click += new System.EventHandler(this.btnRadioUpgrade_Click);
            // 
            // ctlUpgrade
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnRadioUpgrade);
            this.Controls.Add(this.btnSendRadioCode);
            this.Controls.Add(this.btnSendRadio);
            this.Controls.Add(this.btnUpgrade);
            this.Controls.Add(this.btnSendUpg);
            this.Controls.Add(this.btnReadFile);
            this.Controls.Add(this.btnSendFile);
            this.Controls.Add(this.btnUpgradeFile);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.btnConnect);
            this.Name = "ctlUpgrade";
            this.Size = new System.Drawing.Size(702, 492);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button btnConnect;
        private System.Windows.Forms.Button btnUpgradeFile;
        private System.Windows.Forms.Button btnSendFile;
        private System.Windows.Forms.Button btnReadFile;
        private System.Windows.Forms.Button btnSendUpg;
        private System.Windows.Forms.Button btnUpgrade;
        private System.Windows.Forms.Button btnSendRadio;
        private System.Windows.Forms.Button btnSendRadioCode;
        private System.Windows.Forms.Button btnRadioUpgrade;
    }
}
