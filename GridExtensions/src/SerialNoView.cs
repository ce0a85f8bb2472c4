/*
 * Shows a device's name and serial number in a grid cell, with a dock image at the left while the
 * device is present. The serial number fills the lower half in the colour passed to DrawShrunk.
 * The name sits in a gray box in the upper half, to the right of the image. DrawShrunk stores the
 * box and image areas, and OnMouseUp hit-tests them to raise "Name" or "USB" presses. The control
 * subscribes to the device's log-state event in OnCubChanged, unsubscribes in OnCubChanging and
 * Dispose, and repaints through SafeRefresh.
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
    public class SerialNoView : ButtonExpandableView
    {
        #region member variables
        /// <summary>
        /// Both areas come from the last paint and stay empty until the first DrawShrunk.
        /// </summary>
        private System.Drawing.Rectangle _textRectangle;
        private System.Drawing.Rectangle _usbRectangle;
        private System.Drawing.Bitmap _bitmapDock;
        private bool _flash;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Public Member Variables
        public System.Windows.Forms.Timer _timer;
        #endregion

        #region Cub
        protected override void OnCubChanging()
        {
            if ((TheCub != null))
            {
                this.TheCub.LogStateEvent -= new IAQDevice.IAQ.PresentEventDelegate(this.TheCub_LogStateEvent);
                SafeRefresh();
            }
            base.OnCubChanging();
        }
        protected override void OnCubChanged()
        {
            if ((TheCub != null))
            {
                this.TheCub.LogStateEvent += new IAQDevice.IAQ.PresentEventDelegate(this.TheCub_LogStateEvent);
                this.SafeRefresh();
            }
            base.OnCubChanged();
        }
        void TheCub_LogStateEvent(bool present)
        {
            SafeRefresh();
        }
        #endregion

        #region SafeRefresh
        private delegate void SafeRefreshDelegate();
        private void SafeRefresh()
        {
            if (this.InvokeRequired) // I was not in the GUI thread 
            {
                SafeRefreshDelegate d = new SafeRefreshDelegate(SafeRefresh);
                this.Invoke(d);
            }
            else
            {
                // Reached directly on the GUI thread, or through Invoke when an event arrives from
                // another thread.
                this.Refresh();
            }
        }
        #endregion

        #region Construct
        public SerialNoView(SourceGrid.Grid grid, IAQ cub, int row, int col)
            : base(grid, cub, IAQ.Fields.Name, row, col)
        {
            InitializeComponent();
            // The dock bitmap is loaded once and reused on every paint. Its size also fixes the
            // clickable USB area and the name's left offset.
            System.IO.Stream s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Corvus - Graphic - USB.gif");
            _bitmapDock = new System.Drawing.Bitmap(s);
        }
        #endregion

        #region Timer
        private void _timer_Tick(object sender, EventArgs e)
        {
            this.Refresh();
        }
        #endregion

        #region OnMouse
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if ((e.Button == System.Windows.Forms.MouseButtons.Left) && (!_progressing))
            {
                // Name reacts only for a present device that is not logging; USB reacts whenever
                // the device is present. The name box starts right of the image, so one click hits
                // at most one of them.
                if (_textRectangle.Contains(e.Location) && TheCub.Present && !TheCub.IsLogging)
                {
                    this.OnButtonPressed("Name");
                }

                if (_usbRectangle.Contains(e.Location) && TheCub.Present)
                {
                    this.OnButtonPressed("USB");
                }
            }
        }
        #endregion


        #region DrawShrunk
        protected override void DrawShrunk(System.Drawing.Graphics g, Rectangle r, System.Drawing.Color c)
        {
            if (TheCub.Present)
            {
                g.DrawImage(_bitmapDock, new Point(r.X, r.Y));
            }
            // The USB area is set even when the image is not drawn. Clicks there are then ignored,
            // because OnMouseUp also requires Present.
            _usbRectangle = new Rectangle(r.X, r.Y, _bitmapDock.Width, _bitmapDock.Height);




            /* Draw the serial number */
            SizeF stringFsize = g.MeasureString(TheCub.SerialNo, this.Font);
            StringFormat textFormat = new StringFormat();
            textFormat.Alignment = StringAlignment.Near;
            textFormat.LineAlignment = StringAlignment.Center;
            textFormat.Trimming = StringTrimming.None;
            textFormat.FormatFlags = StringFormatFlags.NoWrap;
            // The serial number fills the lower half: in a 58 high area at y 0 it starts at 29 and
            // is 29 high.
            RectangleF textRect = new RectangleF(r.X, r.Y + (r.Height / 2), r.Width, (float)r.Height / 2);
            using (Brush serial = new SolidBrush(c)) g.DrawString(TheCub.SerialNo, this.Font, serial, textRect, textFormat);



            /* Draw the name */
            int x;
            int y;
            x = r.X + _bitmapDock.Width + 4;
            // The name box is centred in the upper half, using the serial number's measured height
            // rather than the name's, then moved up one pixel. A half height of 29 and text 13
            // high give y = r.Y + 8, then r.Y + 7.
            y = (int)(r.Y + (r.Height / 2 - stringFsize.Height) / 2);
            y--;
            textRect = new RectangleF(x, y, r.Width - x - 4, stringFsize.Height);
            _textRectangle = new Rectangle(x, y, (int)textRect.Width, (int)textRect.Height);
            g.DrawRectangle(Pens.Gray, _textRectangle);
            g.DrawString(TheCub.Name, this.Font, Brushes.Black, textRect, textFormat);
            textFormat.Dispose();
        }
        #endregion

        #region Measure
        public override System.Drawing.SizeF Measure(Graphics g)
        {
            // The width of a 21 character sample sets the cell width. The height is doubled for
            // the two lines of text.
            SizeF sizeF = g.MeasureString("Q12345678901234567890", this.Font);
            sizeF.Height = sizeF.Height * 2;

            return sizeF;
        }
        #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                // Removes the log-state handler so the device no longer calls into this control
                // once it is disposed.
                if (TheCub != null)
                    this.TheCub.LogStateEvent -= new IAQDevice.IAQ.PresentEventDelegate(this.TheCub_LogStateEvent);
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
            this.Name = "SerialNoView";
            this.Size = new System.Drawing.Size(318, 58);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
