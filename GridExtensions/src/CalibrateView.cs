/*
 * Shows a device's calibration state in a grid cell with a Calibrate button, and redraws whenever
 * the device reports a logging-state change. OnCubChanging and OnCubChanged move the LogStateEvent
 * subscription from the old device to the new one. The handler goes through SafeRefresh, so a
 * refresh raised on a device thread runs on the UI thread. When collapsed, the cell draws its
 * button row, then the calibration date and time or a red uncalibrated message. When expanded, it
 * adds the zero and span calibration points below the buttons.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SourceGrid.Cells.Views;
using SourceGrid.Cells.Controllers;
using SourceGrid;
using Language;
using IAQDevice;
using System.Reflection;
using System.IO;
using Utilities;
using Configuration;
using System.ComponentModel;

namespace GridExtensions {
    public class CalibrateView : ButtonExpandableView {
        private System.Windows.Forms.Timer _timer;
        private int _calibCounter;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Detaches the handler from the current device before the base call. Removing with a
        /// freshly constructed delegate works because delegates compare equal by target and method.
        /// </summary>
        protected override void OnCubChanging() {
            if(TheCub != null) {
                TheCub.LogStateEvent -= new IAQ.PresentEventDelegate(TheCub_LogStateEvent);
                SafeRefresh();                 // when cub disappears, update red calibration message in grid
            }
            base.OnCubChanging();
        }

        /// <summary>
        /// Subscribes to the new device so later logging-state changes redraw the cell. The
        /// immediate refresh covers the state the device already has when it is attached.
        /// </summary>
        protected override void OnCubChanged() {
            if(TheCub != null) {
                TheCub.LogStateEvent += new IAQ.PresentEventDelegate(TheCub_LogStateEvent);
                SafeRefresh();                 // when cub appears, update red calibration message in grid
            }
            base.OnCubChanged();
        }

        /// <summary>
        /// The present flag is ignored. Any event just triggers a redraw, which rereads everything
        /// from TheCub.
        /// </summary>
        private void TheCub_LogStateEvent(bool present) {
            SafeRefresh();  // for events from the Cub, running in a different thread, use safe refresh
        }


        private delegate void SafeRefreshDelegate();

        /// <summary>
        /// Off the UI thread, this re-invokes itself through Control.Invoke, so the second call
        /// passes the InvokeRequired check and reaches Refresh. Invoke blocks the calling device
        /// thread until the repaint finishes.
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
        /// Binds the cell to the Calibration field and adds a single image button with ID
        /// "Calibrate", loaded from an embedded resource. GetManifestResourceStream returns null if
        /// the name does not match an embedded file exactly.
        /// </summary>
        public CalibrateView(SourceGrid.Grid grid, IAQ cub, int row, int col):base(grid,cub,IAQ.Fields.Calibration, row,col) {
            InitializeComponent();
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Corvus - Button - Calibration.gif");
            AddButton(new System.Drawing.Bitmap(stream), "Calibrate");
            bool b = SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.NoCalibNoConfig);
        }
        
        /// <summary>
        /// A button is enabled only if the base view allows it and the ID-specific device check
        /// passes. Any ID other than "Calibrate" or "PCAL" falls through to false, as does a base
        /// refusal.
        /// </summary>
        protected override bool isButtonEnabled(string ID) {
            if(base.isButtonEnabled(ID)) {
                switch(ID) {
                    case "Calibrate":
                        if(TheCub.CanCalibrate && TheCub.Present) {
                            return true;
                        }
                        else {
                            return false;
                        }
                    
                    case "PCAL":        // we can only remote calibrate a remote unit (not a Master)
                        if(TheCub.Present && !TheCub.IsMaster) {
                            return true;
                        }
                        else {
                            return false;
                        }
                }
            }
            return false;
        }

        /// <summary>
        /// Width is a sample date string's width plus the button widths plus 8, and height is the
        /// button height plus 8. For example, text 60 wide and buttons 24 by 20 give 92 by 28. The
        /// text height itself is discarded.
        /// </summary>
        public override SizeF Measure(System.Drawing.Graphics g) {
            SizeF s = g.MeasureString("88-88-8888", Font);
            Rectangle r = this.ClientRectangle;
            SizeF buttons = SizeButtons(g, r);
            s.Height = buttons.Height + 8;
            s.Width = s.Width + buttons.Width + 8;
            return s;
        }

        protected override void DrawShrunk(Graphics g, Rectangle r, Color c) {
            base.DrawButtons(g);
            // Text starts 4 pixels in, then steps past each button plus a 4-pixel gap. With two
            // 20-wide buttons, x ends at r.X + 52.
            int x = r.X;
            int y = r.Y;
            x += 4;
            foreach(GridButton button in _buttons) {
                x += button.ClientRectangle.Width;
                x += 4;
            }
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Center;
            sf.Trimming = StringTrimming.None;
            sf.FormatFlags = StringFormatFlags.NoWrap;
            RectangleF rect;

            // A valid calibration splits the area into halves: the date on top and the time below,
            // each vertically centred in its half. An invalid calibration shows the red message
            // only for a known device and otherwise leaves the area blank.
            if(TheCub.IsCalValid) {
                rect = new RectangleF(x, y, r.Width - x, r.Height / 2);
                g.DrawString(TheCub.CalibrationDate.ToShortDateString(), Font, Brushes.Black, rect, sf);

                rect = new RectangleF(x, y + r.Height / 2, r.Width - x, r.Height / 2);
                g.DrawString(TheCub.CalibrationDate.ToShortTimeString(), Font, Brushes.Black, rect, sf);
            }
            else {
                if(TheCub.IsDeviceKnown) {
                    rect = new RectangleF(x, y, r.Width - x, r.Height);
                    g.DrawString(Language.Language.Uncalibrated, Font, Brushes.Red, rect, sf);
                }
            }
            sf.Dispose();
        }

        /// <summary>
        /// ForeColor is chosen before the base draw and passed to it, so the expanded base drawing
        /// is red for an invalid calibration and black otherwise.
        /// </summary>
        protected override void DrawExpanded(Graphics g, Rectangle r, Color c) {
            if(TheCub.IsCalValid) {
                ForeColor = Color.Black;
            }
            else {
                ForeColor = Color.Red;
            }

            base.DrawExpanded(g, r, ForeColor);
            // Calibration points are hidden while _progressing is set, and are drawn only for a
            // valid calibration.
            if(!_progressing) {
                if(TheCub.IsCalValid) {
                    SizeF s = g.MeasureString("XXX", Font);
                    // Rows start below the buttons at the buttonBottom offset from the cell top.
                    // Each row has a black label in the left half and a blue high,low pair
                    // starting at the midpoint. The second row is one line height lower, measured
                    // from a three-character sample.
                    float y = r.Y + buttonBottom;
                    StringFormat sf = new StringFormat();
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Near;
                    sf.Trimming = StringTrimming.None;
                    sf.FormatFlags = StringFormatFlags.NoWrap;
                    RectangleF rect = new RectangleF(r.X, y, r.Width, r.Height-y);
                    rect.X = r.X;
                    g.DrawString(Language.Language.Zero+":", Font, new SolidBrush(Color.Black), rect, sf);
                    rect.X += r.Width / 2;
                    
                    string pts = TheCub.CalAt0High.ToString() + "," + TheCub.CalAt0Low.ToString();
                    g.DrawString(pts, Font, new SolidBrush(Color.Blue), rect, sf);
                    rect.Y += s.Height;
                    rect.X = r.X;
                    g.DrawString(Language.Language.Span + " (" + StringUtils.FormatReading(TheCub.CalSpan, false) + "):", Font, new SolidBrush(Color.Black), rect, sf);
                    rect.X += r.Width / 2;
                    pts = TheCub.CalAt100High.ToString() + "," + TheCub.CalAt100Low.ToString();
                    g.DrawString(pts, Font, new SolidBrush(Color.Blue), rect, sf);
                }
            }
        }

        /// <summary>
        /// Unsubscribes from the device during disposal so its later events no longer reach this
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            if(disposing && TheCub != null) {
                TheCub.LogStateEvent -= new IAQ.PresentEventDelegate(TheCub_LogStateEvent);
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
  
    }
}
