namespace IAQUI.controls
{
    partial class ctlTestLog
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
            this.components = new System.ComponentModel.Container();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.btnConnect = new System.Windows.Forms.Button();
            this.btnStoreInfo = new System.Windows.Forms.Button();
            this.btnStartLog = new System.Windows.Forms.Button();
            this.btnStopLog = new System.Windows.Forms.Button();
            this.btnReadLogState = new System.Windows.Forms.Button();
            this.btnWriteLogState = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tbInterval = new System.Windows.Forms.TextBox();
            this.tbPreLogPeriod = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnDownload = new System.Windows.Forms.Button();
            this.btnClearLog = new System.Windows.Forms.Button();
            this.btnSetClock = new System.Windows.Forms.Button();
            this.btnGetClock = new System.Windows.Forms.Button();
            this.btnLogLogState = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox1.Location = new System.Drawing.Point(162, 13);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBox1.Size = new System.Drawing.Size(556, 459);
            this.textBox1.TabIndex = 3;
            // 
            // btnConnect
            // 
            this.btnConnect.Location = new System.Drawing.Point(12, 13);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(118, 23);
            this.btnConnect.TabIndex = 2;
            this.btnConnect.Text = "Test Connected";
            this.btnConnect.UseVisualStyleBackColor = true;
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // btnStoreInfo
            // 
            this.btnStoreInfo.Location = new System.Drawing.Point(12, 59);
            this.btnStoreInfo.Name = "btnStoreInfo";
            this.btnStoreInfo.Size = new System.Drawing.Size(118, 26);
            this.btnStoreInfo.TabIndex = 9;
            this.btnStoreInfo.Text = "Read Store Info";
            this.btnStoreInfo.UseVisualStyleBackColor = true;
            this.btnStoreInfo.Click += new System.EventHandler(this.btnStoreInfo_Click);
            // 
            // btnStartLog
            // 
            this.btnStartLog.Location = new System.Drawing.Point(12, 118);
            this.btnStartLog.Name = "btnStartLog";
            this.btnStartLog.Size = new System.Drawing.Size(118, 26);
            this.btnStartLog.TabIndex = 10;
            this.btnStartLog.Text = "Start Logging";
            this.btnStartLog.UseVisualStyleBackColor = true;
            this.btnStartLog.Click += new System.EventHandler(this.btnStartLog_Click);
            // 
            // btnStopLog
            // 
            this.btnStopLog.Location = new System.Drawing.Point(12, 150);
            this.btnStopLog.Name = "btnStopLog";
            this.btnStopLog.Size = new System.Drawing.Size(118, 26);
            this.btnStopLog.TabIndex = 11;
            this.btnStopLog.Text = "Stop Logging";
            this.btnStopLog.UseVisualStyleBackColor = true;
            this.btnStopLog.Click += new System.EventHandler(this.btnStopLog_Click);
            // 
            // btnReadLogState
            // 
            this.btnReadLogState.Location = new System.Drawing.Point(12, 182);
            this.btnReadLogState.Name = "btnReadLogState";
            this.btnReadLogState.Size = new System.Drawing.Size(118, 26);
            this.btnReadLogState.TabIndex = 12;
            this.btnReadLogState.Text = "Read Log State";
            this.btnReadLogState.UseVisualStyleBackColor = true;
            this.btnReadLogState.Click += new System.EventHandler(this.btnReadLogState_Click);
            // 
            // btnWriteLogState
            // 
            this.btnWriteLogState.Location = new System.Drawing.Point(12, 294);
            this.btnWriteLogState.Name = "btnWriteLogState";
            this.btnWriteLogState.Size = new System.Drawing.Size(118, 26);
            this.btnWriteLogState.TabIndex = 13;
            this.btnWriteLogState.Text = "Write Log State";
            this.btnWriteLogState.UseVisualStyleBackColor = true;
            this.btnWriteLogState.Click += new System.EventHandler(this.btnWriteLogState_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 257);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(42, 13);
            this.label1.TabIndex = 14;
            this.label1.Text = "Interval";
            // 
            // tbInterval
            // 
            this.tbInterval.Location = new System.Drawing.Point(93, 254);
            this.tbInterval.Name = "tbInterval";
            this.tbInterval.Size = new System.Drawing.Size(37, 20);
            this.tbInterval.TabIndex = 15;
            // 
            // tbPreLogPeriod
            // 
            this.tbPreLogPeriod.Location = new System.Drawing.Point(93, 275);
            this.tbPreLogPeriod.Name = "tbPreLogPeriod";
            this.tbPreLogPeriod.Size = new System.Drawing.Size(37, 20);
            this.tbPreLogPeriod.TabIndex = 17;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 278);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(78, 13);
            this.label2.TabIndex = 16;
            this.label2.Text = "Pre-log PID On";
            // 
            // btnDownload
            // 
            this.btnDownload.Location = new System.Drawing.Point(12, 342);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Size = new System.Drawing.Size(118, 26);
            this.btnDownload.TabIndex = 18;
            this.btnDownload.Text = "Download Log";
            this.btnDownload.UseVisualStyleBackColor = true;
            this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
            // 
            // btnClearLog
            // 
            this.btnClearLog.Location = new System.Drawing.Point(12, 376);
            this.btnClearLog.Name = "btnClearLog";
            this.btnClearLog.Size = new System.Drawing.Size(118, 26);
            this.btnClearLog.TabIndex = 19;
            this.btnClearLog.Text = "Clear Log";
            this.btnClearLog.UseVisualStyleBackColor = true;
            this.btnClearLog.Click += new System.EventHandler(this.btnClearLog_Click);
            // 
            // btnSetClock
            // 
            this.btnSetClock.Location = new System.Drawing.Point(12, 427);
            this.btnSetClock.Name = "btnSetClock";
            this.btnSetClock.Size = new System.Drawing.Size(118, 26);
            this.btnSetClock.TabIndex = 20;
            this.btnSetClock.Text = "Set Clock";
            this.btnSetClock.UseVisualStyleBackColor = true;
            this.btnSetClock.Click += new System.EventHandler(this.btnSetClock_Click);
            // 
            // btnGetClock
            // 
            this.btnGetClock.Location = new System.Drawing.Point(12, 459);
            this.btnGetClock.Name = "btnGetClock";
            this.btnGetClock.Size = new System.Drawing.Size(118, 26);
            this.btnGetClock.TabIndex = 21;
            this.btnGetClock.Text = "Get Clock";
            this.btnGetClock.UseVisualStyleBackColor = true;
            this.btnGetClock.Click += new System.EventHandler(this.btnGetClock_Click);
            // 
            // btnLogLogState
            // 
            this.btnLogLogState.Location = new System.Drawing.Point(12, 214);
            this.btnLogLogState.Name = "btnLogLogState";
            this.btnLogLogState.Size = new System.Drawing.Size(118, 26);
            this.btnLogLogState.TabIndex = 22;
            this.btnLogLogState.Text = "Start Logging state";
            this.btnLogLogState.UseVisualStyleBackColor = true;
            this.btnLogLogState.Click += new System.EventHandler(this.btnLogLogState_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ctlTestLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnLogLogState);
            this.Controls.Add(this.btnGetClock);
            this.Controls.Add(this.btnSetClock);
            this.Controls.Add(this.btnClearLog);
            this.Controls.Add(this.btnDownload);
            this.Controls.Add(this.tbPreLogPeriod);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tbInterval);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnWriteLogState);
            this.Controls.Add(this.btnReadLogState);
            this.Controls.Add(this.btnStopLog);
            this.Controls.Add(this.btnStartLog);
            this.Controls.Add(this.btnStoreInfo);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.btnConnect);
            this.Name = "ctlTestLog";
            this.Size = new System.Drawing.Size(735, 487);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button btnConnect;
        private System.Windows.Forms.Button btnStoreInfo;
        private System.Windows.Forms.Button btnStartLog;
        private System.Windows.Forms.Button btnStopLog;
        private System.Windows.Forms.Button btnReadLogState;
        private System.Windows.Forms.Button btnWriteLogState;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbInterval;
        private System.Windows.Forms.TextBox tbPreLogPeriod;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnDownload;
        private System.Windows.Forms.Button btnClearLog;
        private System.Windows.Forms.Button btnSetClock;
        private System.Windows.Forms.Button btnGetClock;
        private System.Windows.Forms.Button btnLogLogState;
        private System.Windows.Forms.Timer timer1;
    }
}
