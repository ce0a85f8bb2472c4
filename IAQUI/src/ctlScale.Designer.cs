namespace IAQUI
{
    partial class ctlScale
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
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblUnits = new System.Windows.Forms.Label();
            this.udTop = new System.Windows.Forms.NumericUpDown();
            this.udBottom = new System.Windows.Forms.NumericUpDown();
            this.btnAuto = new System.Windows.Forms.Button();
            this.pbScale = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.udTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbScale)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(3, 9);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(83, 23);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Title";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblUnits
            // 
            this.lblUnits.Location = new System.Drawing.Point(3, 32);
            this.lblUnits.Name = "lblUnits";
            this.lblUnits.Size = new System.Drawing.Size(83, 24);
            this.lblUnits.TabIndex = 1;
            this.lblUnits.Text = "Units";
            this.lblUnits.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // udTop
            // 
            this.udTop.Location = new System.Drawing.Point(6, 59);
            this.udTop.Name = "udTop";
            this.udTop.Size = new System.Drawing.Size(80, 20);
            this.udTop.TabIndex = 2;
            // 
            // udBottom
            // 
            this.udBottom.Location = new System.Drawing.Point(6, 151);
            this.udBottom.Name = "udBottom";
            this.udBottom.Size = new System.Drawing.Size(80, 20);
            this.udBottom.TabIndex = 3;
            // 
            // btnAuto
            // 
            this.btnAuto.Location = new System.Drawing.Point(6, 177);
            this.btnAuto.Name = "btnAuto";
            this.btnAuto.Size = new System.Drawing.Size(80, 26);
            this.btnAuto.TabIndex = 4;
            this.btnAuto.Text = "Auto Scale";
            this.btnAuto.UseVisualStyleBackColor = true;
            this.btnAuto.Click += new System.EventHandler(this.btnAuto_Click);
            // 
            // pbScale
            // 
            this.pbScale.Location = new System.Drawing.Point(29, 86);
            this.pbScale.Name = "pbScale";
            this.pbScale.Size = new System.Drawing.Size(35, 54);
            this.pbScale.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbScale.TabIndex = 5;
            this.pbScale.TabStop = false;
            // 
            // ctlScale
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pbScale);
            this.Controls.Add(this.btnAuto);
            this.Controls.Add(this.udBottom);
            this.Controls.Add(this.udTop);
            this.Controls.Add(this.lblUnits);
            this.Controls.Add(this.lblTitle);
            this.Name = "ctlScale";
            this.Size = new System.Drawing.Size(89, 220);
            ((System.ComponentModel.ISupportInitialize)(this.udTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbScale)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblUnits;
        private System.Windows.Forms.NumericUpDown udTop;
        private System.Windows.Forms.NumericUpDown udBottom;
        private System.Windows.Forms.Button btnAuto;
        private System.Windows.Forms.PictureBox pbScale;
    }
}
