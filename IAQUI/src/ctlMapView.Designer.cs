namespace IAQUI
{
    partial class ctlMapView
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblLimit = new System.Windows.Forms.Label();
            this.udLimit = new System.Windows.Forms.NumericUpDown();
            this.btnImage = new System.Windows.Forms.Button();
            this.panelMap = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udLimit)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnImage);
            this.panel1.Controls.Add(this.udLimit);
            this.panel1.Controls.Add(this.lblLimit);
            this.panel1.Controls.Add(this.lblTitle);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(640, 33);
            this.panel1.TabIndex = 0;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(4, 9);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(0, 13);
            this.lblTitle.TabIndex = 0;
            // 
            // lblLimit
            // 
            this.lblLimit.AutoSize = true;
            this.lblLimit.Location = new System.Drawing.Point(200, 9);
            this.lblLimit.Name = "lblLimit";
            this.lblLimit.Size = new System.Drawing.Size(0, 13);
            this.lblLimit.TabIndex = 1;
            // 
            // udLimit
            // 
            this.udLimit.DecimalPlaces = 3;
            this.udLimit.Location = new System.Drawing.Point(290, 6);
            this.udLimit.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.udLimit.Name = "udLimit";
            this.udLimit.Size = new System.Drawing.Size(80, 20);
            this.udLimit.TabIndex = 2;
            this.udLimit.ValueChanged += new System.EventHandler(this.udLimit_ValueChanged);
            // 
            // btnImage
            // 
            this.btnImage.Location = new System.Drawing.Point(390, 4);
            this.btnImage.Name = "btnImage";
            this.btnImage.Size = new System.Drawing.Size(90, 25);
            this.btnImage.TabIndex = 3;
            this.btnImage.Text = "Picture...";
            this.btnImage.UseVisualStyleBackColor = true;
            this.btnImage.Click += new System.EventHandler(this.btnImage_Click);
            // 
            // panelMap
            // 
            this.panelMap.AutoScroll = true;
            this.panelMap.BackColor = System.Drawing.Color.White;
            this.panelMap.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.panelMap.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMap.Location = new System.Drawing.Point(0, 33);
            this.panelMap.Name = "panelMap";
            this.panelMap.Size = new System.Drawing.Size(640, 407);
            this.panelMap.TabIndex = 1;
            // 
            // ctlMapView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelMap);
            this.Controls.Add(this.panel1);
            this.Name = "ctlMapView";
            this.Size = new System.Drawing.Size(640, 440);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udLimit)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblLimit;
        private System.Windows.Forms.NumericUpDown udLimit;
        private System.Windows.Forms.Button btnImage;
        private System.Windows.Forms.Panel panelMap;
    }
}
