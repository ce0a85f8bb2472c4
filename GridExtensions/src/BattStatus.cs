/*
 * Shows a device's battery level as a coloured bar in a grid cell, with a current reading under it
 * when a licence feature is on. BattStatus subscribes to the device's battery and presence events
 * in OnCubChanged and unsubscribes in OnCubChanging and Dispose. Each event repaints through
 * SafeRefresh, which moves the repaint onto the GUI thread. Levels under 10 start a 500 ms timer
 * that toggles _flash, so the cell blinks red. BattStatusCellView lets the grid size the cell from
 * the control's own Measure.
 */
using System;
using System.ComponentModel;
using System.Drawing;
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
    /// <summary>
    /// Grid cell view whose content size comes from the linked BattStatus, not from the cell text.
    /// </summary>
    public class BattStatusCellView : SourceGrid.Cells.Views.Cell
    {
        BattStatus TheControl;
        public BattStatusCellView(BattStatus control, System.Drawing.Font f)
        {
            TheControl = control;
            Font = f;
        }

        /// <summary>
        /// Replaces the control used for measuring. It must not be null, because OnMeasureContent
        /// calls into it.
        /// </summary>
        public void SetControl(BattStatus control)
        {
            TheControl = control;
        }

        /// <summary>
        /// maxSize is ignored; the size is whatever the control's Measure returns.
        /// </summary>
        protected override System.Drawing.SizeF OnMeasureContent(DevAge.Drawing.MeasureHelper measure, System.Drawing.SizeF maxSize)
        {
            return TheControl.Measure(measure.Graphics);
        }
    }

    public class BattStatus : ButtonExpandableView
    {
        #region member variables
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Public Member Variables
        /// <summary>
        /// Blink timer. DrawLevel switches it on and off while painting, by battery level.
        /// </summary>
        public System.Windows.Forms.Timer _timer;
        /// <summary>
        /// Blink phase. When true the whole cell is filled red and the bar is left unfilled; when
        /// false the bar itself is filled red.
        /// </summary>
        public bool _flash;
        #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                // The timer is created in the constructor, so it exists by the time Dispose runs.
                _timer.Dispose();
                if (TheCub != null)
                {
                    // Removing a freshly built delegate works because delegate removal matches on
                    // target and method, not on the instance.
                    TheCub.BatteryEvent -= new IAQDevice.IAQ.BatteryEventDelegate(_theCub_BatteryEvent);
                    TheCub.PresentEvent -= new IAQ.PresentEventDelegate(_theCub_PresentEvent);
                }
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
            this.Name = "BattStatus";
            this.Size = new System.Drawing.Size(88, 18);
            this.ResumeLayout(false);
        }
        #endregion

        #region Cub
        /// <summary>
        /// Detaches both handlers from the current TheCub before the base class handles the change.
        /// </summary>
        protected override void OnCubChanging()
        {
            if ((TheCub != null))
            {
                TheCub.BatteryEvent -= new IAQDevice.IAQ.BatteryEventDelegate(_theCub_BatteryEvent);
                TheCub.PresentEvent -= new IAQ.PresentEventDelegate(_theCub_PresentEvent);
            }
            base.OnCubChanging();
        }
        protected override void OnCubChanged()
        {
            if ((TheCub != null))
            {
                // Hooks both events and repaints at once, so the bar shows the device's state
                // without waiting for its next event.
                this.TheCub.PresentEvent += new IAQ.PresentEventDelegate(_theCub_PresentEvent);
                this.TheCub.BatteryEvent += new IAQDevice.IAQ.BatteryEventDelegate(_theCub_BatteryEvent);
                this.SafeRefresh();
            }
            base.OnCubChanged();
        }
        void _theCub_BatteryEvent(int level)
        {
            SafeRefresh();
        }
        void _theCub_PresentEvent(bool present)
        {
            SafeRefresh();
        }
        #endregion

        #region SafeRefresh
        private delegate void SafeRefreshDelegate();
        /// <summary>
        /// Device events may arrive on another thread. Invoke re-enters this method on the GUI
        /// thread and blocks the caller until the repaint has finished.
        /// </summary>
        private void SafeRefresh()
        {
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
        /// <summary>
        /// The field assignments repeat what is passed to the base constructor before the layout
        /// and timer are set up.
        /// </summary>
        public BattStatus(SourceGrid.Grid grid, IAQ cub, int row, int col)
            : base(grid, cub, IAQ.Fields.BatteryState, row, col)
        {
            _grid = grid;
            TheCub = cub;
            Row = row;
            Col = col;

            InitializeComponent();
            this.BackColor = System.Drawing.Color.White;

            _timer = new System.Windows.Forms.Timer();
            // A 500 ms tick flips the phase twice a second, so the cell blinks red once per
            // second.
            _timer.Interval = 500;
            _timer.Tick += new EventHandler(_timer_Tick);
            _timer.Enabled = false;
            _flash = false;
        }
        #endregion

        #region Timer
        private void _timer_Tick(object sender, EventArgs e)
        {
            _flash = !_flash;
            this.Refresh();
        }

        #endregion

        #region OnResize
        /// <summary>
        /// The bar geometry comes from the current size, so every resize repaints.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            this.Refresh();
            base.OnResize(e);
        }
        #endregion

        #region Measure
        public override System.Drawing.SizeF Measure(Graphics g)
        {
            // The size is five X characters in a 12 point generic sans serif font. It does not
            // depend on the control's own Font.
            using (System.Drawing.Font font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 12))
            {
                return g.MeasureString("XXXXX", font);
            }

        }
        #endregion

        #region DrawShrunk
        protected override void DrawShrunk(System.Drawing.Graphics g, Rectangle wr, System.Drawing.Color c)
        {
            SizeF sizeOfX;
            using (System.Drawing.Font font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 12))
                sizeOfX = g.MeasureString("X", font);
            // The bar is inset one X width on each side and is one third of an X height tall. With
            // an X of 10 by 18 in a 100 wide area at (0,0), the bar sits at (10,6) and is 80 by 6.
            Rectangle r = new System.Drawing.Rectangle(
                wr.X + (int)sizeOfX.Width,
                wr.Y + (int)(sizeOfX.Height / 3),
                wr.Width - 2 * (int)sizeOfX.Width,
                (int)(sizeOfX.Height / 3));

            // When the device is neither present nor present via radio, nothing is drawn, and the
            // timer keeps whatever state it last had.
            if (TheCub.Present || TheCub.PresentViaRadio)
            {
                if ((TheCub.BatteryState < 10) && _flash)
                {
                    g.FillRectangle(Brushes.Red, this.ClientRectangle);
                }

                DrawLevel(g, r, TheCub.BatteryState);

                // The current is shown only for a directly present device, not for one seen only
                // via radio, and only when the CL feature is enabled.
                if (SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.CL) && TheCub.Present)
                {
                    RectangleF textRect = new RectangleF(r.X, r.Bottom, r.Width, ClientRectangle.Height - r.Bottom);
                    StringFormat textFormat = new StringFormat();
                    textFormat.Alignment = StringAlignment.Center;
                    textFormat.LineAlignment = StringAlignment.Near;
                    textFormat.Trimming = StringTrimming.None;
                    textFormat.FormatFlags = StringFormatFlags.NoWrap;

                    if (TheCub.Environment != null)
                    {
                        // The "#0" format gives a whole number with no decimals, for example "13
                        // mA". It is drawn in the control's Font, not in the 12 point font used
                        // for sizing.
                        g.DrawString(TheCub.Environment.Current.ToString("#0") + " mA", Font, Brushes.Black, textRect, textFormat);
                    }
                    textFormat.Dispose();
                }
            }
        }
        private void DrawLevel(System.Drawing.Graphics g, Rectangle r, int level)
        {
            g.FillRectangle(Brushes.White, r);
            g.DrawRectangle(Pens.Black, r);

            // The fill width is the level as a percentage, using integer division: level 45 in an
            // 80 wide bar gives 36. The next four steps shift the fill one pixel inside the black
            // outline.
            r.Width = (level * r.Width) / 100;
            r.X += 1;
            r.Y += 1;
            r.Height -= 1;
            r.Width -= 1;

            // Below 10 the timer runs and the red fill blinks with _flash. From 10 to 29 the fill
            // is orange, and from 30 up it is pale green; both of those stop the timer.
            if (level < 10)
            {
                if (!_flash)
                {
                    g.FillRectangle(Brushes.Red, r);
                }
                _timer.Enabled = true;
            }
            else if (level < 30)
            {
                _timer.Enabled = false;
                g.FillRectangle(Brushes.Orange, r);
            }
            else
            {
                _timer.Enabled = false;
                g.FillRectangle(Brushes.PaleGreen, r);
            }
        }

        #endregion
    }
}
