namespace IAQUI.controls
{
	partial class ctlTestIAQ
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnConnect = new System.Windows.Forms.Button();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.btnEnvironmental = new System.Windows.Forms.Button();
			this.btnPID = new System.Windows.Forms.Button();
			this.btnReadMemory = new System.Windows.Forms.Button();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.btnWriteMemory = new System.Windows.Forms.Button();
			this.btnEraseMemory = new System.Windows.Forms.Button();
			this.btnStoreInfo = new System.Windows.Forms.Button();
			this.cbPID = new System.Windows.Forms.CheckBox();
			this.cbPIDLamp = new System.Windows.Forms.CheckBox();
			this.cbPIDGain = new System.Windows.Forms.CheckBox();
			this.btnClear = new System.Windows.Forms.Button();
			this.cbEnableHighCharge = new System.Windows.Forms.CheckBox();
			this.btnChargeState = new System.Windows.Forms.Button();
			this.btnRadio = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btnConnect
			// 
			this.btnConnect.Location = new System.Drawing.Point(17, 18);
			this.btnConnect.Name = "btnConnect";
			this.btnConnect.Size = new System.Drawing.Size(118, 23);
			this.btnConnect.TabIndex = 0;
			this.btnConnect.Text = "Test Connected";
			this.btnConnect.UseVisualStyleBackColor = true;
			this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
			// 
			// textBox1
			// 
			this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textBox1.Location = new System.Drawing.Point(167, 18);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBox1.Size = new System.Drawing.Size(494, 528);
			this.textBox1.TabIndex = 1;
			// 
			// btnEnvironmental
			// 
			this.btnEnvironmental.Location = new System.Drawing.Point(17, 47);
			this.btnEnvironmental.Name = "btnEnvironmental";
			this.btnEnvironmental.Size = new System.Drawing.Size(118, 52);
			this.btnEnvironmental.TabIndex = 2;
			this.btnEnvironmental.Text = "Read Environmental sensors";
			this.btnEnvironmental.UseVisualStyleBackColor = true;
			this.btnEnvironmental.Click += new System.EventHandler(this.btnEnvironmental_Click);
			// 
			// btnPID
			// 
			this.btnPID.Location = new System.Drawing.Point(17, 105);
			this.btnPID.Name = "btnPID";
			this.btnPID.Size = new System.Drawing.Size(118, 52);
			this.btnPID.TabIndex = 3;
			this.btnPID.Text = "Read PID";
			this.btnPID.UseVisualStyleBackColor = true;
			this.btnPID.Click += new System.EventHandler(this.btnPID_Click);
			// 
			// btnReadMemory
			// 
			this.btnReadMemory.Location = new System.Drawing.Point(17, 263);
			this.btnReadMemory.Name = "btnReadMemory";
			this.btnReadMemory.Size = new System.Drawing.Size(118, 26);
			this.btnReadMemory.TabIndex = 4;
			this.btnReadMemory.Text = "Read Memory";
			this.btnReadMemory.UseVisualStyleBackColor = true;
			this.btnReadMemory.Click += new System.EventHandler(this.btnReadMemory_Click);
			// 
			// textBox2
			// 
			this.textBox2.Location = new System.Drawing.Point(17, 237);
			this.textBox2.Name = "textBox2";
			this.textBox2.Size = new System.Drawing.Size(118, 20);
			this.textBox2.TabIndex = 5;
			// 
			// btnWriteMemory
			// 
			this.btnWriteMemory.Location = new System.Drawing.Point(17, 295);
			this.btnWriteMemory.Name = "btnWriteMemory";
			this.btnWriteMemory.Size = new System.Drawing.Size(118, 26);
			this.btnWriteMemory.TabIndex = 6;
			this.btnWriteMemory.Text = "Write Memory";
			this.btnWriteMemory.UseVisualStyleBackColor = true;
			this.btnWriteMemory.Click += new System.EventHandler(this.btnWriteMemory_Click);
			// 
			// btnEraseMemory
			// 
			this.btnEraseMemory.Location = new System.Drawing.Point(17, 327);
			this.btnEraseMemory.Name = "btnEraseMemory";
			this.btnEraseMemory.Size = new System.Drawing.Size(118, 26);
			this.btnEraseMemory.TabIndex = 7;
			this.btnEraseMemory.Text = "Erase Memory";
			this.btnEraseMemory.UseVisualStyleBackColor = true;
			this.btnEraseMemory.Click += new System.EventHandler(this.btnEraseMemory_Click);
			// 
			// btnStoreInfo
			// 
			this.btnStoreInfo.Location = new System.Drawing.Point(17, 372);
			this.btnStoreInfo.Name = "btnStoreInfo";
			this.btnStoreInfo.Size = new System.Drawing.Size(118, 26);
			this.btnStoreInfo.TabIndex = 8;
			this.btnStoreInfo.Text = "Read Store Info";
			this.btnStoreInfo.UseVisualStyleBackColor = true;
			this.btnStoreInfo.Click += new System.EventHandler(this.btnStoreInfo_Click);
			// 
			// cbPID
			// 
			this.cbPID.AutoSize = true;
			this.cbPID.Location = new System.Drawing.Point(17, 163);
			this.cbPID.Name = "cbPID";
			this.cbPID.Size = new System.Drawing.Size(77, 17);
			this.cbPID.TabIndex = 9;
			this.cbPID.Text = "PID Power";
			this.cbPID.UseVisualStyleBackColor = true;
			this.cbPID.CheckedChanged += new System.EventHandler(this.cbPID_CheckedChanged);
			// 
			// cbPIDLamp
			// 
			this.cbPIDLamp.AutoSize = true;
			this.cbPIDLamp.Location = new System.Drawing.Point(17, 186);
			this.cbPIDLamp.Name = "cbPIDLamp";
			this.cbPIDLamp.Size = new System.Drawing.Size(73, 17);
			this.cbPIDLamp.TabIndex = 10;
			this.cbPIDLamp.Text = "PID Lamp";
			this.cbPIDLamp.UseVisualStyleBackColor = true;
			this.cbPIDLamp.CheckedChanged += new System.EventHandler(this.cbPIDLamp_CheckedChanged);
			// 
			// cbPIDGain
			// 
			this.cbPIDGain.AutoSize = true;
			this.cbPIDGain.Location = new System.Drawing.Point(17, 209);
			this.cbPIDGain.Name = "cbPIDGain";
			this.cbPIDGain.Size = new System.Drawing.Size(94, 17);
			this.cbPIDGain.TabIndex = 11;
			this.cbPIDGain.Text = "PID High Gain";
			this.cbPIDGain.UseVisualStyleBackColor = true;
			this.cbPIDGain.CheckedChanged += new System.EventHandler(this.cbPIDGain_CheckedChanged);
			// 
			// btnClear
			// 
			this.btnClear.Location = new System.Drawing.Point(17, 445);
			this.btnClear.Name = "btnClear";
			this.btnClear.Size = new System.Drawing.Size(118, 26);
			this.btnClear.TabIndex = 12;
			this.btnClear.Text = "Clear Window";
			this.btnClear.UseVisualStyleBackColor = true;
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
			// 
			// cbEnableHighCharge
			// 
			this.cbEnableHighCharge.AutoSize = true;
			this.cbEnableHighCharge.Location = new System.Drawing.Point(17, 498);
			this.cbEnableHighCharge.Name = "cbEnableHighCharge";
			this.cbEnableHighCharge.Size = new System.Drawing.Size(121, 17);
			this.cbEnableHighCharge.TabIndex = 13;
			this.cbEnableHighCharge.Text = "Enable High Charge";
			this.cbEnableHighCharge.UseVisualStyleBackColor = true;
			this.cbEnableHighCharge.CheckedChanged += new System.EventHandler(this.cbEnableHighCharge_CheckedChanged);
			// 
			// btnChargeState
			// 
			this.btnChargeState.Location = new System.Drawing.Point(17, 521);
			this.btnChargeState.Name = "btnChargeState";
			this.btnChargeState.Size = new System.Drawing.Size(118, 26);
			this.btnChargeState.TabIndex = 14;
			this.btnChargeState.Text = "Charge State";
			this.btnChargeState.UseVisualStyleBackColor = true;
			this.btnChargeState.Click += new System.EventHandler(this.btnChargeState_Click);
			// 
			// btnRadio
			// 
			this.btnRadio.Location = new System.Drawing.Point(17, 404);
			this.btnRadio.Name = "btnRadio";
			this.btnRadio.Size = new System.Drawing.Size(118, 26);
			this.btnRadio.TabIndex = 15;
			this.btnRadio.Text = "Radio On";
			this.btnRadio.UseVisualStyleBackColor = true;
			this.btnRadio.Click += new System.EventHandler(this.btnRadio_Click);
			// 
			// ctlTestIAQ
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnRadio);
			this.Controls.Add(this.btnChargeState);
			this.Controls.Add(this.cbEnableHighCharge);
			this.Controls.Add(this.btnClear);
			this.Controls.Add(this.cbPIDGain);
			this.Controls.Add(this.cbPIDLamp);
			this.Controls.Add(this.cbPID);
			this.Controls.Add(this.btnStoreInfo);
			this.Controls.Add(this.btnEraseMemory);
			this.Controls.Add(this.btnWriteMemory);
			this.Controls.Add(this.textBox2);
			this.Controls.Add(this.btnReadMemory);
			this.Controls.Add(this.btnPID);
			this.Controls.Add(this.btnEnvironmental);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.btnConnect);
			this.Name = "ctlTestIAQ";
			this.Size = new System.Drawing.Size(679, 566);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Button btnConnect;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Button btnEnvironmental;
		private System.Windows.Forms.Button btnPID;
		private System.Windows.Forms.Button btnReadMemory;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.Button btnWriteMemory;
		private System.Windows.Forms.Button btnEraseMemory;
		private System.Windows.Forms.Button btnStoreInfo;
		private System.Windows.Forms.CheckBox cbPID;
		private System.Windows.Forms.CheckBox cbPIDLamp;
		private System.Windows.Forms.CheckBox cbPIDGain;
		private System.Windows.Forms.Button btnClear;
		private System.Windows.Forms.CheckBox cbEnableHighCharge;
		private System.Windows.Forms.Button btnChargeState;
		private System.Windows.Forms.Button btnRadio;
	}
}
