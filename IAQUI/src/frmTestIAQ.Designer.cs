namespace IAQUI
{
    partial class frmTestIAQ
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabTest = new System.Windows.Forms.TabPage();
            this.tabLog = new System.Windows.Forms.TabPage();
            this.tabUpgrade = new System.Windows.Forms.TabPage();
            this.tabNetwork = new System.Windows.Forms.TabPage();
            this.ctlTestIAQ1 = new IAQUI.controls.ctlTestIAQ();
            this.ctlTestLog1 = new IAQUI.controls.ctlTestLog();
            this.ctlUpgrade1 = new IAQUI.controls.ctlUpgrade();
            this.ctlNetwork1 = new IAQUI.controls.ctlNetwork();
            this.tabControl1.SuspendLayout();
            this.tabTest.SuspendLayout();
            this.tabLog.SuspendLayout();
            this.tabUpgrade.SuspendLayout();
            this.tabNetwork.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabTest);
            this.tabControl1.Controls.Add(this.tabLog);
            this.tabControl1.Controls.Add(this.tabUpgrade);
            this.tabControl1.Controls.Add(this.tabNetwork);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(750, 600);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabTest
            // 
            this.tabTest.Controls.Add(this.ctlTestIAQ1);
            this.tabTest.Location = new System.Drawing.Point(4, 22);
            this.tabTest.Name = "tabTest";
            this.tabTest.Size = new System.Drawing.Size(742, 574);
            this.tabTest.TabIndex = 0;
            this.tabTest.Text = "Test";
            this.tabTest.UseVisualStyleBackColor = true;
            // 
            // tabLog
            // 
            this.tabLog.Controls.Add(this.ctlTestLog1);
            this.tabLog.Location = new System.Drawing.Point(4, 22);
            this.tabLog.Name = "tabLog";
            this.tabLog.Size = new System.Drawing.Size(742, 574);
            this.tabLog.TabIndex = 1;
            this.tabLog.Text = "Log";
            this.tabLog.UseVisualStyleBackColor = true;
            // 
            // tabUpgrade
            // 
            this.tabUpgrade.Controls.Add(this.ctlUpgrade1);
            this.tabUpgrade.Location = new System.Drawing.Point(4, 22);
            this.tabUpgrade.Name = "tabUpgrade";
            this.tabUpgrade.Size = new System.Drawing.Size(742, 574);
            this.tabUpgrade.TabIndex = 2;
            this.tabUpgrade.Text = "Upgrade";
            this.tabUpgrade.UseVisualStyleBackColor = true;
            // 
            // tabNetwork
            // 
            this.tabNetwork.Controls.Add(this.ctlNetwork1);
            this.tabNetwork.Location = new System.Drawing.Point(4, 22);
            this.tabNetwork.Name = "tabNetwork";
            this.tabNetwork.Size = new System.Drawing.Size(742, 574);
            this.tabNetwork.TabIndex = 3;
            this.tabNetwork.Text = "Network";
            this.tabNetwork.UseVisualStyleBackColor = true;
            // 
            // ctlTestIAQ1
            // 
            this.ctlTestIAQ1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlTestIAQ1.Location = new System.Drawing.Point(0, 0);
            this.ctlTestIAQ1.Name = "ctlTestIAQ1";
            this.ctlTestIAQ1.Size = new System.Drawing.Size(742, 574);
            this.ctlTestIAQ1.TabIndex = 0;
            // 
            // ctlTestLog1
            // 
            this.ctlTestLog1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlTestLog1.Location = new System.Drawing.Point(0, 0);
            this.ctlTestLog1.Name = "ctlTestLog1";
            this.ctlTestLog1.Size = new System.Drawing.Size(742, 574);
            this.ctlTestLog1.TabIndex = 0;
            // 
            // ctlUpgrade1
            // 
            this.ctlUpgrade1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlUpgrade1.Location = new System.Drawing.Point(0, 0);
            this.ctlUpgrade1.Name = "ctlUpgrade1";
            this.ctlUpgrade1.Size = new System.Drawing.Size(742, 574);
            this.ctlUpgrade1.TabIndex = 0;
            // 
            // ctlNetwork1
            // 
            this.ctlNetwork1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlNetwork1.IsOnTestScreen = true;
            this.ctlNetwork1.Location = new System.Drawing.Point(0, 0);
            this.ctlNetwork1.Name = "ctlNetwork1";
            this.ctlNetwork1.Size = new System.Drawing.Size(742, 574);
            this.ctlNetwork1.TabIndex = 0;
            // 
            // frmTestIAQ
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(750, 600);
            this.Controls.Add(this.tabControl1);
            this.MinimizeBox = false;
            this.Name = "frmTestIAQ";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Test IAQ";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmTestIAQ_FormClosing);
            this.tabControl1.ResumeLayout(false);
            this.tabTest.ResumeLayout(false);
            this.tabLog.ResumeLayout(false);
            this.tabUpgrade.ResumeLayout(false);
            this.tabNetwork.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabTest;
        private System.Windows.Forms.TabPage tabLog;
        private System.Windows.Forms.TabPage tabUpgrade;
        private System.Windows.Forms.TabPage tabNetwork;
        private IAQUI.controls.ctlTestIAQ ctlTestIAQ1;
        private IAQUI.controls.ctlTestLog ctlTestLog1;
        private IAQUI.controls.ctlUpgrade ctlUpgrade1;
        private IAQUI.controls.ctlNetwork ctlNetwork1;
    }
}
