/*
 * Shows a device's connection status as an icon in a grid cell, picking one of three embedded
 * bitmaps when the cell draws collapsed. The constructor loads the bitmaps and wires a click on
 * the picture box, which selects this cell, focuses it and asks a present device to alert; a click
 * on the control itself also triggers the alert. OnCubChanging and OnCubChanged move the
 * PresentEvent subscription between devices. Presence events are marshalled to the UI thread
 * through SafeRefresh before repainting.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SourceGrid.Cells.Views;
using SourceGrid.Cells.Controllers;
using SourceGrid;
using IAQDevice;
using System.Reflection;
using System.IO;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GridExtensions {
    public class CubStatus : ButtonExpandableView {
        public delegate void ButtonEventHandler(IAQ cub, string text);
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBox1;
        private Bitmap _bitmapDock;
        private Bitmap _bitmapAbsent;
        private Bitmap _bitmapMaster;
        private bool _flash;

        private delegate void SafeRefreshDelegate();


        /// <summary>
        /// The three bitmaps are created and owned by this control, so they are disposed here along
        /// with detaching from the device's presence event.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            if(disposing) {
                if(TheCub != null) {
                    TheCub.PresentEvent -= new IAQ.PresentEventDelegate(_theCub_PresentEvent);
                }
                _bitmapDock.Dispose();
                _bitmapAbsent.Dispose();
                _bitmapMaster.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(2, 2);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(35, 37);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // CubStatus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Name = "CubStatus";
            this.Size = new System.Drawing.Size(42, 44);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }


        /// <summary>
        /// Detaches from the outgoing device before the base call, so presence events of the old
        /// device stop repainting this cell.
        /// </summary>
        protected override void OnCubChanging() {
            if(TheCub != null) {
                TheCub.PresentEvent -= new IAQ.PresentEventDelegate(_theCub_PresentEvent);
            }
            base.OnCubChanging();
        }

        protected override void OnCubChanged() {
            if(TheCub != null) {
                TheCub.PresentEvent += new IAQ.PresentEventDelegate(_theCub_PresentEvent);

                SafeRefresh();                 // when cub appears, update status unit and calibration message in grid
            }
            base.OnCubChanged();
        }


        private void _theCub_PresentEvent(bool present) {
            SafeRefresh();  // for events from the Cub, running in a different thread, use safe refresh
        }

        /// <summary>
        /// Called from a device thread, this marshals to the UI thread with a blocking Invoke, then
        /// repaints there.
        /// </summary>
        private void SafeRefresh() {
            if(this.InvokeRequired) {
                SafeRefreshDelegate srd = new SafeRefreshDelegate(SafeRefresh);
                this.Invoke(srd);
                return;
            }
            this.Refresh();
        }

        /// <summary>
        /// InitializeComponent creates pictureBox1, so setting its colour and hooking its click
        /// must come after that call.
        /// </summary>
        public CubStatus(SourceGrid.Grid grid, IAQ cub, int row, int col)
            : base(grid,cub,IAQ.Fields.Logging, row,col)
        {
            _grid = grid;
            TheCub = cub;
            Row = row;
            Col = col;

            InitializeComponent();

            BackColor = Color.White;
            pictureBox1.BackColor = Color.White;

            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Corvus unit.gif");
            _bitmapDock = new System.Drawing.Bitmap(stream);
            stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Corvus no unit.gif");
            _bitmapAbsent = new System.Drawing.Bitmap(stream);
            stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Corvus master unit.gif");
            _bitmapMaster = new System.Drawing.Bitmap(stream);

            pictureBox1.MouseClick += new MouseEventHandler(pictureBox1_MouseClick);
        }

        /// <summary>
        /// Clicks land on the picture box rather than the control underneath. This handler
        /// therefore reselects the cell at Row, Col, takes focus and triggers the device alert
        /// itself.
        /// </summary>
        void pictureBox1_MouseClick(object sender, MouseEventArgs e) {
            _grid.Selection.ResetSelection(false);
            _grid.Selection.SelectCell(new SourceGrid.Position(Row,Col), true);
            Focus();
            PostAlertCub();
        }

        protected override void OnMouseClick(MouseEventArgs e) {
            PostAlertCub();
            base.OnMouseClick(e);
        }



        /// <summary>
        /// Order of checks: a present master shows the master icon, any other present device the
        /// docked icon, a device present only via radio also the docked icon, and otherwise the
        /// absent icon. Only the picture box image changes; nothing is painted onto g.
        /// </summary>
        protected override void DrawShrunk(Graphics g, Rectangle r, Color c) {
            if(TheCub.Present){
                if(TheCub.IsMaster) {
                    pictureBox1.Image = _bitmapMaster;
                }
                else {
                    pictureBox1.Image = _bitmapDock;
                }
                return;
            }
            if(TheCub.PresentViaRadio) {
                pictureBox1.Image = _bitmapDock;
                return;
            }

            pictureBox1.Image = _bitmapAbsent;
        }

        protected override void OnResize(EventArgs e) {
            Refresh();
            base.OnResize(e);
        }

        /// <summary>
        /// Size follows the absent bitmap with 4 extra pixels of width. For example, a 35 by 37
        /// bitmap gives 39 by 37.
        /// </summary>
        public override SizeF Measure(System.Drawing.Graphics g) {
            return new SizeF(_bitmapAbsent.Size.Width+4, _bitmapAbsent.Size.Height);
        }
        

        /// <summary>
        /// Only a present device is asked to alert, so clicks on an absent device do nothing.
        /// </summary>
        private void PostAlertCub() {
            if(TheCub.Present) {
                TheCub.AlertCub();
            }
        }

        private ButtonEventHandler _buttonEventHandlers;

        /// <summary>
        /// MethodImplOptions.Synchronized locks the instance around add and remove, so handlers can
        /// be attached or detached from several threads.
        /// </summary>
        public event ButtonEventHandler ButtonEvent {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                _buttonEventHandlers += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                _buttonEventHandlers -= value;
            }
        }


    }
}
