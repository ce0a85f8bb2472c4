namespace IAQUI
{
    partial class frmScales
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmScales));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.ctlScale4 = new IAQUI.ctlScale();
            this.ctlScale3 = new IAQUI.ctlScale();
            this.ctlScale2 = new IAQUI.ctlScale();
            this.ctlScale1 = new IAQUI.ctlScale();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ctlScale4);
            this.groupBox1.Controls.Add(this.ctlScale3);
            this.groupBox1.Controls.Add(this.ctlScale2);
            this.groupBox1.Controls.Add(this.ctlScale1);
            this.groupBox1.Location = new System.Drawing.Point(12, 30);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(437, 277);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Data Scale";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(467, 39);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(103, 55);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // ctlScale4
            // 
            this.ctlScale4.DecimalPlaces = 3;
            this.ctlScale4.Image = ((System.Drawing.Image)(resources.GetObject("ctlScale4.Image")));
            this.ctlScale4.Location = new System.Drawing.Point(327, 33);
            this.ctlScale4.Max = 0;
            this.ctlScale4.Min = 0;
            this.ctlScale4.Name = "ctlScale4";
            this.ctlScale4.RangeMax = 10000;
            this.ctlScale4.RangeMin = -100;
            this.ctlScale4.Size = new System.Drawing.Size(89, 220);
            this.ctlScale4.TabIndex = 3;
            this.ctlScale4.Title = "PID";
            this.ctlScale4.Units = "ppm";
            // 
            // ctlScale3
            // 
            this.ctlScale3.DecimalPlaces = 1;
            this.ctlScale3.Image = ((System.Drawing.Image)(resources.GetObject("ctlScale3.Image")));
            this.ctlScale3.Location = new System.Drawing.Point(220, 33);
            this.ctlScale3.Max = 0;
            this.ctlScale3.Min = 0;
            this.ctlScale3.Name = "ctlScale3";
            this.ctlScale3.RangeMax = 1000;
            this.ctlScale3.RangeMin = -100;
            this.ctlScale3.Size = new System.Drawing.Size(89, 220);
            this.ctlScale3.TabIndex = 2;
            this.ctlScale3.Title = "Temperature";
            this.ctlScale3.Units = "degC";
            // 
            // ctlScale2
            // 
            this.ctlScale2.DecimalPlaces = 0;
            this.ctlScale2.Image = ((System.Drawing.Image)(resources.GetObject("ctlScale2.Image")));
            this.ctlScale2.Location = new System.Drawing.Point(113, 33);
            this.ctlScale2.Max = 0;
            this.ctlScale2.Min = 0;
            this.ctlScale2.Name = "ctlScale2";
            this.ctlScale2.RangeMax = 2000;
            this.ctlScale2.RangeMin = 0;
            this.ctlScale2.Size = new System.Drawing.Size(89, 220);
            this.ctlScale2.TabIndex = 1;
            this.ctlScale2.Title = "Pressure";
            this.ctlScale2.Units = "mBar";
            // 
            // ctlScale1
            // 
            this.ctlScale1.DecimalPlaces = 0;
            this.ctlScale1.Image = ((System.Drawing.Image)(resources.GetObject("ctlScale1.Image")));
            this.ctlScale1.Location = new System.Drawing.Point(6, 33);
            this.ctlScale1.Max = 0;
            this.ctlScale1.Min = 0;
            this.ctlScale1.Name = "ctlScale1";
            this.ctlScale1.RangeMax = 100;
            this.ctlScale1.RangeMin = 0;
            this.ctlScale1.Size = new System.Drawing.Size(89, 220);
            this.ctlScale1.TabIndex = 0;
            this.ctlScale1.Title = "Humidity";
            this.ctlScale1.Units = "%";
            // 
            // frmScales
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(582, 330);
            this.ControlBox = false;
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBox1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmScales";
            this.Text = "Scales";
            this.Load += new System.EventHandler(this.frmScales_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnOK;
        private ctlScale ctlScale4;
        private ctlScale ctlScale3;
        private ctlScale ctlScale2;
        private ctlScale ctlScale1;
    }
}
