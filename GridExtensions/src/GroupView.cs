/*
 * Shows a device's group text in a grid cell, with a Config button before it when the device is a
 * master or stand-alone. The control subscribes to the device's log-state event and repaints
 * through SafeRefresh, which also sets the buttons shown from IsMaster. DrawShrunk places the text
 * box to the right of the button space and keeps its bounds in _textRectangle. OnMouseUp hit-tests
 * that box and raises a "Group" press. Config is enabled only for a present master or stand-alone
 * device that is not logging.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters;
using System.Text.RegularExpressions;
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
    public class GroupView : ButtonExpandableView
    {
        #region member variables
        /// <summary>
        /// Text box bounds from the last paint. The box is empty until the first DrawShrunk, so a
        /// click before that never hits it.
        /// </summary>
        private System.Drawing.Rectangle _textRectangle;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Public Member Variables
        public System.Windows.Forms.Timer _timer;
        public bool _flash;
        #endregion

        #region Cub
        protected override void OnCubChanging()
        {
            if ((TheCub != null))
            {
                // After unhooking, the control repaints while TheCub still refers to this device.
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
                // ShowButtons runs here on the GUI thread, before the repaint, and needs TheCub to
                // be non-null.
                ShowButtons(TheCub.IsMaster);
                this.Refresh();
            }
        }
        #endregion

        #region Construct
        /// <summary>
        /// The base fields are assigned again, then the cog image is loaded into the single Config
        /// button.
        /// </summary>
        public GroupView(SourceGrid.Grid grid, IAQ cub, int row, int col)
            : base(grid, cub, IAQ.Fields.Group, row, col)
        {
            _grid = grid;
            TheCub = cub;
            Row = row;
            Col = col;

            InitializeComponent();
            this.BackColor = System.Drawing.Color.White;

            /* Set up data buttons */
            Stream s;
            s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Corvus - Button - Cog.gif");
            // Config is the only real button. "Group" is raised from a click in the text box, not
            // from a button.
            AddButton(new System.Drawing.Bitmap(s), "Config");
        }
        #endregion

        #region isButtonEnabled
        protected override bool isButtonEnabled(string ID)
        {
            switch (ID)
            {
                case "Config":
                    if (TheCub.Present)
                    {
                        // A present device that is neither master nor stand-alone gets false, and
                        // so does a master that is logging.
                        if (TheCub.IsMaster || TheCub.IsStandAlone)
                        {
                            return !TheCub.IsLogging;
                        }
                    }
                    return false;

                default:
                    // Any other ID gets the base class's decision.
                    return base.isButtonEnabled(ID);
            }
        }
        #endregion

        #region OnMouse
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Only left clicks count, and nothing reacts while _progressing is set.
            if ((e.Button == System.Windows.Forms.MouseButtons.Left) && (!_progressing))
            {
                // Master status is not checked here: any present device that is not logging reacts
                // to a click inside the text box.
                if (_textRectangle.Contains(e.Location) && TheCub.Present && !TheCub.IsLogging)
                {
                    this.OnButtonPressed("Group");
                }
            }
        }
        #endregion

        #region Measure
        public override System.Drawing.SizeF Measure(Graphics g)
        {
            // Width is the text with a " - " prefix plus the button strip. Height comes from the
            // buttons alone plus an 8 pixel gap, not from the text.
            SizeF sizeF = g.MeasureString(" - " + this.Text, this.Font);
            Rectangle r = this.ClientRectangle;

            SizeF sizeButtons = SizeButtons(g, r);
            sizeF.Height = sizeButtons.Height + 8; // add a bit of a gap
            sizeF.Width += sizeButtons.Width;

            return sizeF;
        }
        #endregion

        #region DrawShrunk
        protected override void DrawShrunk(System.Drawing.Graphics g, Rectangle r, System.Drawing.Color c)
        {
            // Buttons are drawn only for a master or stand-alone device. The loop below reserves
            // space for every button in _buttons either way, so the text position does not move.
            if (TheCub.IsMaster || TheCub.IsStandAlone)
            {
                ShowButtons(TheCub.IsMaster);

                /* Draw the buttons */
                DrawButtons(g);
            }
            int y = r.Y + 4;
            int x = r.X + 4;

            // x starts 4 pixels in and adds each button's width plus a 4 pixel gap. One 24 wide
            // button gives x = r.X + 32.
            foreach (GridButton b in _buttons)
            {
                x += b.ClientRectangle.Width;
                x += 4;
            }

            SizeF stringFsize = g.MeasureString(this.Text, this.Font);
            StringFormat textFormat = new StringFormat();
            textFormat.Alignment = StringAlignment.Near;
            textFormat.LineAlignment = StringAlignment.Center;
            textFormat.Trimming = StringTrimming.None;
            textFormat.FormatFlags = StringFormatFlags.NoWrap;

            // The extra 2 pixels make room for the gray box. Text 13 high in a 30 high area gives
            // a height of 15, y = r.Y + 7, and then r.Y + 6 after the step up.
            stringFsize.Height += 2; // allow for a box even when cursor not on
            y = (int)(r.Y + (r.Height - stringFsize.Height) / 2);
            y--;
            RectangleF textRect = new RectangleF(x, y, r.Width - x - 4, stringFsize.Height);
            // Saved for OnMouseUp, so the clickable area always matches the box painted last.
            _textRectangle = new Rectangle(x, y, (int)textRect.Width, (int)textRect.Height);
            g.DrawRectangle(Pens.Gray, _textRectangle);
            g.DrawString(this.Text, this.Font, Brushes.Black, textRect, textFormat);
            textFormat.Dispose();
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
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }
}
