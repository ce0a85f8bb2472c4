/*
 * Shows a wireless icon in a grid cell: in colour when the device has a radio link, gray
 * otherwise. A left click on the icon becomes a "Wireless" press. The control follows the device's
 * presence event, subscribing in OnCubChanged and unsubscribing in OnCubChanging and Dispose, and
 * repaints through SafeRefresh on the GUI thread. Both bitmaps are loaded once in the constructor
 * and disposed with the control. DrawShrunk stores the icon area in _rectImage, which OnMouseUp
 * hit-tests.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters;
using System.Windows.Forms;
using System.Xml.Serialization;

using SourceGrid;
using SourceGrid.Cells.Models;
using SourceGrid.Cells.Views;
using SourceGrid.VisualModels;
using SourceGrid.Cells;
using SourceGrid.Cells.Editors;

using IAQDevice;
using DevAge.Drawing;
using DevAge.Drawing.VisualElements;

using Language;
using Configuration;
namespace GridExtensions
{
    public class WirelessStatus : ButtonExpandableView
    {
        #region member variables
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Only connected's size is used for measuring, layout and hit-testing; notconnected is
        /// drawn at its own size from the same corner.
        /// </summary>
        private System.Drawing.Bitmap connected;
        private System.Drawing.Bitmap notconnected;
        #endregion

        #region Public Member Variables
        public System.Windows.Forms.Timer _timer;
        public bool _flash;
        #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                // The timer and both bitmaps are created in the constructor, so they are non-null
                // here.
                _timer.Dispose();
                connected.Dispose();
                notconnected.Dispose();
                if (TheCub != null)
                    TheCub.PresentEvent -= new IAQDevice.IAQ.PresentEventDelegate(_theCub_PresentEvent);
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Initialize
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "WirelessStatus";
            this.Size = new System.Drawing.Size(70, 50);
            this.ResumeLayout(false);
        }
        #endregion

        #region Cub
        protected override void OnCubChanging()
        {
            if ((TheCub != null))
            {
                // Detaches from the current TheCub before the base class handles the change.
                TheCub.PresentEvent -= new IAQDevice.IAQ.PresentEventDelegate(_theCub_PresentEvent);
            }
            base.OnCubChanging();
        }
        protected override void OnCubChanged()
        {
            if ((TheCub != null))
            {
                // Repaints at once so the icon matches the device's current link state.
                this.TheCub.PresentEvent += new IAQDevice.IAQ.PresentEventDelegate(_theCub_PresentEvent);
                this.SafeRefresh();
            }
            base.OnCubChanged();
        }
        void _theCub_PresentEvent(bool present)
        {
            SafeRefresh();
        }
        #endregion

        #region SafeRefresh
        private delegate void SafeRefreshDelegate();
        private void SafeRefresh()
        {
            // Presence events may come from another thread. Invoke repeats this call on the GUI
            // thread and waits until it is done.
            if (this.InvokeRequired) // I was not in the GUI thread 
            {
                SafeRefreshDelegate d = new SafeRefreshDelegate(SafeRefresh);
                this.Invoke(d);
            }
            else
            {
                this.Refresh();
            }
        }
        #endregion

        #region Construct
        public WirelessStatus(SourceGrid.Grid grid, IAQ cub, int row, int col)
            : base(grid, cub, IAQ.Fields.Wireless, row, col)
        {
            System.IO.Stream s;
            _grid = grid;
            TheCub = cub;
            Row = row;
            Col = col;

            InitializeComponent();
            this.BackColor = System.Drawing.Color.White;

            _timer = new System.Windows.Forms.Timer();
            _timer.Interval = 500;
            _timer.Tick += new EventHandler(_timer_Tick);
            _timer.Enabled = false;
            _flash = false;

            // Each name must match an embedded resource exactly, or the stream is null and
            // building the Bitmap fails.
            s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Corvus - Button wireless.gif");
            connected = new System.Drawing.Bitmap(s);
            s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Corvus - Button wireless grey.gif");
            notconnected = new System.Drawing.Bitmap(s);

        }
        #endregion

        #region Timer
        private void _timer_Tick(object sender, EventArgs e)
        {
            // Each tick flips the phase and repaints.
            _flash = !_flash;
            this.Refresh();
        }

        #endregion

        #region OnResize
        protected override void OnResize(EventArgs e)
        {
            // Repaints on resize because the icon's vertical centring depends on the height.
            this.Refresh();
            base.OnResize(e);
        }
        #endregion

        #region Measure
        public override System.Drawing.SizeF Measure(Graphics g)
        {
            // The cell asks for exactly the connected image's size, with no margin.
            return new SizeF(connected.Size.Width, connected.Size.Height);
        }
        #endregion

        #region DrawShrunk
        Rectangle _rectImage;
        protected override void DrawShrunk(System.Drawing.Graphics g, Rectangle wr, System.Drawing.Color c)
        {
            SizeF sizeF = new SizeF(connected.Size.Width, connected.Size.Height);

            // The icon sits at the left edge, centred vertically. A 50 high area and a 32 high
            // icon give y = wr.Y + 9.
            _rectImage = new Rectangle(wr.X, wr.Y + (int)((wr.Height - sizeF.Height) / 2), (int)sizeF.Width, (int)sizeF.Height);
            // Shown as connected when the device is present via radio, or when it is present as a
            // master that has slaves. Every other case draws the gray icon.
            if (TheCub.PresentViaRadio || (TheCub.Present && TheCub.IsMaster && TheCub.HasSlaves))
            {
                g.DrawImageUnscaled(connected, _rectImage);
            }
            else
            {
                g.DrawImageUnscaled(notconnected, _rectImage);
            }
        }
        #endregion

        #region OnMouse
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // The click must be a left click, made while _progressing is not set, inside the icon
            // area from the last paint.
            if ((e.Button == System.Windows.Forms.MouseButtons.Left) && (!_progressing) && _rectImage.Contains(e.Location))
            {
                this.OnButtonPressed("Wireless");
            }
        }
        #endregion
    }
}
