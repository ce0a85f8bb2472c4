namespace IAQUI
{
    partial class ctlSetup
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lbIRN = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.cbMaster = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox9 = new System.Windows.Forms.GroupBox();
            this.rbPresskPa = new System.Windows.Forms.RadioButton();
            this.rbPressmBar = new System.Windows.Forms.RadioButton();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.rbDegF = new System.Windows.Forms.RadioButton();
            this.rbDegC = new System.Windows.Forms.RadioButton();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.lblIntervalWarning = new System.Windows.Forms.Label();
            this.rbCont = new System.Windows.Forms.RadioButton();
            this.rb30s = new System.Windows.Forms.RadioButton();
            this.rb1m = new System.Windows.Forms.RadioButton();
            this.rb10m = new System.Windows.Forms.RadioButton();
            this.rb1h = new System.Windows.Forms.RadioButton();
            this.cbClearAll = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.lblMemoryFullTime = new System.Windows.Forms.Label();
            this.lblNumberInstruments = new System.Windows.Forms.Label();
            this.lblMasterMemory = new System.Windows.Forms.Label();
            this.btnSend = new System.Windows.Forms.Button();
            this.lblResult = new System.Windows.Forms.Label();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.cbBurnIn = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox9.SuspendLayout();
            this.groupBox8.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lbIRN);
            this.groupBox1.Controls.Add(this.tbName);
            this.groupBox1.Location = new System.Drawing.Point(17, 18);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(352, 68);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Name";
            // 
            // lbIRN
            // 
            this.lbIRN.AutoSize = true;
            this.lbIRN.Location = new System.Drawing.Point(49, 42);
            this.lbIRN.Name = "lbIRN";
            this.lbIRN.Size = new System.Drawing.Size(29, 13);
            this.lbIRN.TabIndex = 1;
            this.lbIRN.Text = "IRN ";
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(52, 19);
            this.tbName.MaxLength = 31;
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(275, 20);
            this.tbName.TabIndex = 0;
            this.tbName.TextChanged += new System.EventHandler(this.tbName_TextChanged);
            // 
            // cbMaster
            // 
            this.cbMaster.AutoSize = true;
            this.cbMaster.Location = new System.Drawing.Point(28, 22);
            this.cbMaster.Name = "cbMaster";
            this.cbMaster.Size = new System.Drawing.Size(77, 17);
            this.cbMaster.TabIndex = 2;
            this.cbMaster.Text = "Set Master";
            this.cbMaster.UseVisualStyleBackColor = true;
            this.cbMaster.CheckedChanged += new System.EventHandler(this.cbMaster_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.groupBox9);
            this.groupBox2.Controls.Add(this.groupBox8);
            this.groupBox2.Location = new System.Drawing.Point(17, 92);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(352, 109);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Units";
            // 
            // groupBox9
            // 
            this.groupBox9.Controls.Add(this.rbPresskPa);
            this.groupBox9.Controls.Add(this.rbPressmBar);
            this.groupBox9.Location = new System.Drawing.Point(257, 19);
            this.groupBox9.Name = "groupBox9";
            this.groupBox9.Size = new System.Drawing.Size(85, 84);
            this.groupBox9.TabIndex = 2;
            this.groupBox9.TabStop = false;
            this.groupBox9.Text = "Pressure";
            // 
            // rbPresskPa
            // 
            this.rbPresskPa.AutoSize = true;
            this.rbPresskPa.Location = new System.Drawing.Point(16, 52);
            this.rbPresskPa.Name = "rbPresskPa";
            this.rbPresskPa.Size = new System.Drawing.Size(44, 17);
            this.rbPresskPa.TabIndex = 1;
            this.rbPresskPa.TabStop = true;
            this.rbPresskPa.Text = "kPa";
            this.rbPresskPa.UseVisualStyleBackColor = true;
            this.rbPresskPa.CheckedChanged += new System.EventHandler(this.rbPresskPa_CheckedChanged);
            // 
            // rbPressmBar
            // 
            this.rbPressmBar.AutoSize = true;
            this.rbPressmBar.Location = new System.Drawing.Point(16, 26);
            this.rbPressmBar.Name = "rbPressmBar";
            this.rbPressmBar.Size = new System.Drawing.Size(49, 17);
            this.rbPressmBar.TabIndex = 0;
            this.rbPressmBar.TabStop = true;
            this.rbPressmBar.Text = "mBar";
            this.rbPressmBar.UseVisualStyleBackColor = true;
            this.rbPressmBar.CheckedChanged += new System.EventHandler(this.rbPressmBar_CheckedChanged);
            // 
            // groupBox8
            // 
            this.groupBox8.Controls.Add(this.rbDegF);
            this.groupBox8.Controls.Add(this.rbDegC);
            this.groupBox8.Location = new System.Drawing.Point(83, 19);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(85, 84);
            this.groupBox8.TabIndex = 1;
            this.groupBox8.TabStop = false;
            this.groupBox8.Text = "Temperature";
            // 
            // rbDegF
            // 
            this.rbDegF.AutoSize = true;
            this.rbDegF.Location = new System.Drawing.Point(16, 52);
            this.rbDegF.Name = "rbDegF";
            this.rbDegF.Size = new System.Drawing.Size(35, 17);
            this.rbDegF.TabIndex = 1;
            this.rbDegF.TabStop = true;
            this.rbDegF.Text = "°F";
            this.rbDegF.UseVisualStyleBackColor = true;
            this.rbDegF.CheckedChanged += new System.EventHandler(this.rbDegF_CheckedChanged);
            // 
            // rbDegC
            // 
            this.rbDegC.AutoSize = true;
            this.rbDegC.Location = new System.Drawing.Point(16, 26);
            this.rbDegC.Name = "rbDegC";
            this.rbDegC.Size = new System.Drawing.Size(36, 17);
            this.rbDegC.TabIndex = 0;
            this.rbDegC.TabStop = true;
            this.rbDegC.Text = "°C";
            this.rbDegC.UseVisualStyleBackColor = true;
            this.rbDegC.CheckedChanged += new System.EventHandler(this.rbDegC_CheckedChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.cbBurnIn);
            this.groupBox3.Controls.Add(this.lblIntervalWarning);
            this.groupBox3.Controls.Add(this.rbCont);
            this.groupBox3.Controls.Add(this.rb30s);
            this.groupBox3.Controls.Add(this.rb1m);
            this.groupBox3.Controls.Add(this.rb10m);
            this.groupBox3.Controls.Add(this.rb1h);
            this.groupBox3.Controls.Add(this.cbClearAll);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Location = new System.Drawing.Point(17, 207);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(462, 227);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Datalog";
            // 
            // lblIntervalWarning
            // 
            this.lblIntervalWarning.AutoSize = true;
            this.lblIntervalWarning.ForeColor = System.Drawing.Color.Red;
            this.lblIntervalWarning.Location = new System.Drawing.Point(11, 164);
            this.lblIntervalWarning.Name = "lblIntervalWarning";
            this.lblIntervalWarning.Size = new System.Drawing.Size(425, 13);
            this.lblIntervalWarning.TabIndex = 16;
            this.lblIntervalWarning.Text = "WARNING: Lamp warrantee cannot be guaranteed on logging frequency under 1 minute";
            // 
            // rbCont
            // 
            this.rbCont.AutoSize = true;
            this.rbCont.Location = new System.Drawing.Point(85, 136);
            this.rbCont.Name = "rbCont";
            this.rbCont.Size = new System.Drawing.Size(77, 17);
            this.rbCont.TabIndex = 15;
            this.rbCont.TabStop = true;
            this.rbCont.Text = "continuous";
            this.rbCont.UseVisualStyleBackColor = true;
            this.rbCont.CheckedChanged += new System.EventHandler(this.rbCont_CheckedChanged);
            // 
            // rb30s
            // 
            this.rb30s.AutoSize = true;
            this.rb30s.Location = new System.Drawing.Point(85, 113);
            this.rb30s.Name = "rb30s";
            this.rb30s.Size = new System.Drawing.Size(45, 17);
            this.rb30s.TabIndex = 14;
            this.rb30s.TabStop = true;
            this.rb30s.Text = "30 s";
            this.rb30s.UseVisualStyleBackColor = true;
            this.rb30s.CheckedChanged += new System.EventHandler(this.rb30s_CheckedChanged);
            // 
            // rb1m
            // 
            this.rb1m.AutoSize = true;
            this.rb1m.Location = new System.Drawing.Point(85, 90);
            this.rb1m.Name = "rb1m";
            this.rb1m.Size = new System.Drawing.Size(50, 17);
            this.rb1m.TabIndex = 13;
            this.rb1m.TabStop = true;
            this.rb1m.Text = "1 min";
            this.rb1m.UseVisualStyleBackColor = true;
            this.rb1m.CheckedChanged += new System.EventHandler(this.rb1m_CheckedChanged);
            // 
            // rb10m
            // 
            this.rb10m.AutoSize = true;
            this.rb10m.Location = new System.Drawing.Point(85, 67);
            this.rb10m.Name = "rb10m";
            this.rb10m.Size = new System.Drawing.Size(56, 17);
            this.rb10m.TabIndex = 12;
            this.rb10m.TabStop = true;
            this.rb10m.Text = "10 min";
            this.rb10m.UseVisualStyleBackColor = true;
            this.rb10m.CheckedChanged += new System.EventHandler(this.rb10m_CheckedChanged);
            // 
            // rb1h
            // 
            this.rb1h.AutoSize = true;
            this.rb1h.Location = new System.Drawing.Point(85, 44);
            this.rb1h.Name = "rb1h";
            this.rb1h.Size = new System.Drawing.Size(55, 17);
            this.rb1h.TabIndex = 11;
            this.rb1h.TabStop = true;
            this.rb1h.Text = "1 hour";
            this.rb1h.UseVisualStyleBackColor = true;
            this.rb1h.CheckedChanged += new System.EventHandler(this.rb1h_CheckedChanged);
            // 
            // cbClearAll
            // 
            this.cbClearAll.AutoSize = true;
            this.cbClearAll.Location = new System.Drawing.Point(85, 19);
            this.cbClearAll.Name = "cbClearAll";
            this.cbClearAll.Size = new System.Drawing.Size(212, 17);
            this.cbClearAll.TabIndex = 10;
            this.cbClearAll.Text = "Clear memory on all devices on start log";
            this.cbClearAll.UseVisualStyleBackColor = true;
            this.cbClearAll.CheckedChanged += new System.EventHandler(this.cbClearAll_CheckedChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(18, 44);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(42, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Interval";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.lblMemoryFullTime);
            this.groupBox6.Controls.Add(this.lblNumberInstruments);
            this.groupBox6.Controls.Add(this.lblMasterMemory);
            this.groupBox6.Location = new System.Drawing.Point(507, 207);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(254, 212);
            this.groupBox6.TabIndex = 5;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Log Duration";
            // 
            // lblMemoryFullTime
            // 
            this.lblMemoryFullTime.AutoSize = true;
            this.lblMemoryFullTime.Location = new System.Drawing.Point(25, 123);
            this.lblMemoryFullTime.Name = "lblMemoryFullTime";
            this.lblMemoryFullTime.Size = new System.Drawing.Size(103, 13);
            this.lblMemoryFullTime.TabIndex = 9;
            this.lblMemoryFullTime.Text = "Memory will be full in";
            // 
            // lblNumberInstruments
            // 
            this.lblNumberInstruments.AutoSize = true;
            this.lblNumberInstruments.Location = new System.Drawing.Point(25, 94);
            this.lblNumberInstruments.Name = "lblNumberInstruments";
            this.lblNumberInstruments.Size = new System.Drawing.Size(156, 13);
            this.lblNumberInstruments.TabIndex = 8;
            this.lblNumberInstruments.Text = "Number of Instruments in Group";
            // 
            // lblMasterMemory
            // 
            this.lblMasterMemory.AutoSize = true;
            this.lblMasterMemory.Location = new System.Drawing.Point(25, 65);
            this.lblMasterMemory.Name = "lblMasterMemory";
            this.lblMasterMemory.Size = new System.Drawing.Size(123, 13);
            this.lblMasterMemory.TabIndex = 7;
            this.lblMasterMemory.Text = "Master Memory Capacity";
            // 
            // btnSend
            // 
            this.btnSend.Location = new System.Drawing.Point(621, 124);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(140, 43);
            this.btnSend.TabIndex = 6;
            this.btnSend.Text = "Write to Device";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // lblResult
            // 
            this.lblResult.AutoSize = true;
            this.lblResult.Location = new System.Drawing.Point(504, 182);
            this.lblResult.Name = "lblResult";
            this.lblResult.Size = new System.Drawing.Size(10, 13);
            this.lblResult.TabIndex = 7;
            this.lblResult.Text = " ";
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.cbMaster);
            this.groupBox7.Location = new System.Drawing.Point(396, 18);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(365, 68);
            this.groupBox7.TabIndex = 2;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Network";
            // 
            // cbBurnIn
            // 
            this.cbBurnIn.AutoSize = true;
            this.cbBurnIn.Location = new System.Drawing.Point(83, 195);
            this.cbBurnIn.Name = "cbBurnIn";
            this.cbBurnIn.Size = new System.Drawing.Size(135, 17);
            this.cbBurnIn.TabIndex = 17;
            this.cbBurnIn.Text = "Sensor Preconditioning";
            this.cbBurnIn.UseVisualStyleBackColor = true;
            // 
            // ctlSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox7);
            this.Controls.Add(this.lblResult);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.groupBox6);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "ctlSetup";
            this.Size = new System.Drawing.Size(790, 483);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox9.ResumeLayout(false);
            this.groupBox9.PerformLayout();
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lbIRN;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblResult;
        private System.Windows.Forms.CheckBox cbMaster;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.GroupBox groupBox9;
        private System.Windows.Forms.RadioButton rbPresskPa;
        private System.Windows.Forms.RadioButton rbPressmBar;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.RadioButton rbDegF;
        private System.Windows.Forms.RadioButton rbDegC;
        private System.Windows.Forms.Label lblMemoryFullTime;
        private System.Windows.Forms.Label lblNumberInstruments;
        private System.Windows.Forms.Label lblMasterMemory;
        private System.Windows.Forms.CheckBox cbClearAll;
        private System.Windows.Forms.Label lblIntervalWarning;
        private System.Windows.Forms.RadioButton rbCont;
        private System.Windows.Forms.RadioButton rb30s;
        private System.Windows.Forms.RadioButton rb1m;
        private System.Windows.Forms.RadioButton rb10m;
        private System.Windows.Forms.RadioButton rb1h;
        private System.Windows.Forms.CheckBox cbBurnIn;
    }
}
