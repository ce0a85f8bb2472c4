/*
 * A grid cell control shows one field of an IAQ device (`TheCub`) as text, with an optional
 * [+]/[-] toggle, a progress bar and, in subclasses, a row of `GridButton` buttons. Assigning
 * `TheCub` runs the `OnCubChanging` hook, stores the cub, runs the `OnCubChanged` hook, then
 * rebuilds `Text` for `TheField`. Painting goes through `OnPaint`, which picks `DrawExpanded` or
 * `DrawShrunk`; subclasses override those methods to add buttons or their own layout.
 * `ButtonExpandableView` positions its buttons only inside `SizeButtons`, which `Measure` calls,
 * so button hit areas follow the latest measurement. `Progress` updates shared progress state and
 * repaints only when the percentage or the running flag changes.
 */
using System;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using IAQDevice;
using DockTestJig;
using Language;
using Utilities;


namespace GridExtensions
{
	/// <summary>
	/// Summary description for Expandable Cell view.
	/// </summary>
	public class ExpandableView : System.Windows.Forms.UserControl
    {
        //
        // IAQ Cub object
        //
        private IAQDevice.IAQ _cub;
        /// <summary>
        /// The setter runs the hooks in a fixed order: `OnCubChanging` still sees the old cub, so
        /// subclasses can unsubscribe from it, and `OnCubChanged` sees the new one. `SetText` runs
        /// last, so it needs `TheField` to be set already and the new cub to be non-null.
        /// </summary>
        public IAQDevice.IAQ TheCub
        {
            get { return _cub; }
            set
            {
                OnCubChanging();
                _cub = value;
                OnCubChanged();
                SetText();
            }
        }

        //
        // Field being displayed
        //
        public IAQDevice.IAQ.Fields TheField
        {
            // Selects which cub property `SetText` turns into `Text`; changing it alone does not
            // refresh the text until `SetText` or the `TheCub` setter runs.
            get;
            set;
        }

        //
        // Grid row 
        //
        public int Row
        {
            get;
            set;
        }

        //
        // Grid column
        //
        public int Col
        {
            get;
            set;
        }

        //
        // Is this view currently expanded  
        //
        public bool Expanded
        {
            // Read by `OnPaint` and `Measure`; `OnMouseDown` flips it. Setting it directly does
            // not repaint or re-measure the cell.
            get;
            set;
        }

        //
        // Rectangle containing [+] or [-] (containing control)
        //
        private Rectangle _rectControl;

        //
        // Grid control if part of a grid (optional)
        //
        protected SourceGrid.Grid _grid;

        //
        // Callbacks etc.
        //
        // Expanded delegate..
        //
        public delegate void ExpandButtonEventHandler(IAQDevice.IAQ cub, bool expand);
        //
        // Expanded event...
        //
        public event ExpandButtonEventHandler ExpandButtonEvent;


        /// <summary>
        /// Progress state shared with subclasses: `_progressing` hides buttons and shows the bar,
        /// `_progress` is a 0..100 percentage (clamped above only), and `_progress_reason` is drawn
        /// under the bar.
        /// </summary>
        protected bool _progressing;
        protected int _progress;
        protected string _progress_reason;
        /// <summary>
        /// Starts at -1, which no computed percentage equals, so the first `Progress` call always
        /// repaints.
        /// </summary>
        private int _last_progress = -1;
        private bool _last_progress_state = false;

        private System.ComponentModel.IContainer components = null;
        
        /// <summary>
        /// Leaves `_grid` and the cub unset and skips `InitializeComponent`; `SetText` is not run,
        /// so `Text` keeps its default.
        /// </summary>
        public ExpandableView()
        {
            //
            // Create some defaults
            //
            _progressing = false;
        }
        
        /// <summary>
        /// Main constructor used by every subclass; the `TheCub` assignment inside it already calls
        /// the subclasses' overridden `OnCubChanging` and `OnCubChanged` before their own
        /// constructor bodies run.
        /// </summary>
        public ExpandableView(SourceGrid.Grid grid, IAQDevice.IAQ cub, IAQDevice.IAQ.Fields field, int row, int col)
        {
            _grid = grid;
            // `TheField` must be set before `TheCub`, because the `TheCub` setter calls `SetText`,
            // which switches on `TheField`.
            TheField = field;
            TheCub = cub;
            Row = row;
            Col = col;
            _progressing = false;

            // Runs after `TheCub` was assigned, so the designer defaults (size 373x84) are applied
            // after the first `SetText`; `BackColor` and `Font` below then override those
            // defaults.
            InitializeComponent();

            //
            // Background
            //
            this.BackColor = Color.White;

            this.Font = new Font(FontFamily.GenericSansSerif, 10.0f);
        }

        /// <summary>
        /// Overrides the derived text; the next `TheCub` assignment or `SetText()` call replaces it
        /// again.
        /// </summary>
        public void SetText(string text)
        {
            Text = text;
            Invalidate();
        }

        /// <summary>
        /// Builds `Text` from the cub according to `TheField`, then `Invalidate` queues a repaint
        /// rather than drawing at once.
        /// </summary>
        public void SetText()
        {
            switch (TheField)
            {
                case IAQDevice.IAQ.Fields.Date:
                    Text = StringUtils.FormatDateTime(TheCub.HistoryDate);
                    break;

                case IAQDevice.IAQ.Fields.PhoneFirmwareVersion:
                    Text = TheCub.RadioVersion.ToString(2);
                    break;

                case IAQDevice.IAQ.Fields.FirmwareVersion:
                    Text = TheCub.FirmwareVersion.ToString(2);
                    break;

                case IAQDevice.IAQ.Fields.Serial:
                    Text = TheCub.SerialNo;
                    break;

                case IAQDevice.IAQ.Fields.Datalog:
                    Text = StringUtils.FormatDateTime(TheCub.LogDate);
                    break;

                case IAQDevice.IAQ.Fields.Calibration:
                    Text = StringUtils.FormatDateTime(TheCub.CalibrationDate);
                    break;

                case IAQDevice.IAQ.Fields.BumpTest:
                    // A NaN bump result means no bump reading exists, so the localized "no result"
                    // text is shown instead of a bump date.
                    if (double.IsNaN(TheCub.BumpResult))
                    {
                        Text = Language.Language.NoBumpResult;
                    }
                    else
                    {
                        Text = StringUtils.FormatDateTime(TheCub.BumpDate);
                    }
                    break;

                case IAQDevice.IAQ.Fields.Group:
                    Text = TheCub.Group;
                    break;

                case IAQDevice.IAQ.Fields.ShellSerial:
                    Text = "";
                    break;

                case IAQDevice.IAQ.Fields.ShellHardware:
                    Text = "";
                    break;

                default:
                    Text = "Undefined";
                    break;

            }

            Invalidate();
        }

        /// <summary>
        /// Clears `r` to white, outlines it, then fills a green bar whose width is `progress`
        /// percent of `r`. For example, a width of 200 at 25 gives 50, then shrinks to 49 after the
        /// 1-pixel inset off the outline.
        /// </summary>
        protected void DrawProgress(System.Drawing.Graphics g, Rectangle r, int progress)
        {
            g.FillRectangle(new SolidBrush(Color.White), r);
            g.DrawRectangle(new Pen(Color.Black), r);
            r.Width = progress * r.Width / 100;
            r.X += 1;
            r.Y += 1;
            r.Height -= 1;
            r.Width -= 1;
            g.FillRectangle(new SolidBrush(Color.PaleGreen), r);
        }

        /// <summary>
        /// Draws the cell text in colour `c` at the top-left of the client area, then, while
        /// progressing, draws the bar and the reason text below it.
        /// </summary>
        protected virtual void DrawExpanded(Graphics g, Rectangle r, Color c)
        {
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Near;
            format.Trimming = StringTrimming.None;
            format.FormatFlags = StringFormatFlags.NoWrap;

            RectangleF rectf = new RectangleF(ClientRectangle.X, ClientRectangle.Y, ClientRectangle.Width, ClientRectangle.Height);

            // The "-" glyph is drawn only when something listens to `ExpandButtonEvent`, matching
            // `OnMouseDown`, which only toggles under the same condition.
            if (ExpandButtonEvent != null)
            {
                // Put in the - to contract
                g.DrawString(" - " + Text, Font, new SolidBrush(c), rectf, format);
            }
            else
            {
                g.DrawString(" " + Text, Font, new SolidBrush(c), rectf, format);
            }

            if (_progressing)
            {
                // The width and height of "CC" set the layout: the bar starts one line down, is
                // inset by one "CC" width on each side and is a third of a line tall. The reason
                // text goes at 1.5 lines, just below the bar.
                SizeF sz = g.MeasureString("CC", Font);

                Rectangle rectp = new Rectangle((int)(r.X + sz.Width), (int)(r.Y + sz.Height), (int)(r.Width - 2.0 * sz.Width), (int)(sz.Height / 3.0));
                DrawProgress(g, rectp, _progress);
                rectf.X = r.X;
                rectf.Y += 3.0f * sz.Height / 2.0f;
                g.DrawString(_progress_reason, Font, new SolidBrush(Color.Black), rectf, format);   
            }
        }

        /// <summary>
        /// Same as `DrawExpanded` except that it shows "+" instead of "-" in front of the text.
        /// </summary>
        protected virtual void DrawShrunk(Graphics g, Rectangle r, Color c)
        {
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Near;
            format.Trimming = StringTrimming.None;
            format.FormatFlags = StringFormatFlags.NoWrap;

            RectangleF rectf = new RectangleF(ClientRectangle.X, ClientRectangle.Y, ClientRectangle.Width, ClientRectangle.Height);

            if (ExpandButtonEvent != null)
            {
                // Put in the + to expand
                g.DrawString(" + " + Text, Font, new SolidBrush(c), rectf, format);
            }
            else
            {
                g.DrawString(" " + Text, Font, new SolidBrush(c), rectf, format);
            }

            if (_progressing)
            {
                SizeF sz = g.MeasureString("CC", Font);

                Rectangle rectp = new Rectangle((int)(r.X + sz.Width), (int)(r.Y + sz.Height), (int)(r.Width - 2.0 * sz.Width), (int)(sz.Height / 3.0));
                DrawProgress(g, rectp, _progress);
                rectf.X = r.X;
                rectf.Y += 3.0f * sz.Height / 2.0f;
                g.DrawString(_progress_reason, Font, new SolidBrush(Color.Black), rectf, format);
            }
        }

        //
        // Make sure we redraw when we are resized
        //
        protected override void OnResize(EventArgs e)
        {
            // `Refresh` repaints synchronously with the new client size before the base class
            // raises `Resize`.
            Refresh();

            base.OnResize(e);
        }

        //
        // Draw the background
        //
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Rectangle rect = ClientRectangle;

            // Fills the whole client area with `BackColor` so each paint starts from a blank cell.
            e.Graphics.FillRectangle(new SolidBrush(BackColor), rect);
        }

        //
        // Default drawing code
        //
        protected override void OnPaint(PaintEventArgs e)
        {
            // `ClientRectangle` is passed as the drawing area and black as the default text
            // colour; subclasses may ignore the colour.
            if (Expanded)
            {
                DrawExpanded(e.Graphics, ClientRectangle, Color.Black);
            }
            else
            {
                DrawShrunk(e.Graphics, ClientRectangle, Color.Black);
            }
            
            // The toggle hit area is the size of " + " at the top-left corner and is only known
            // after the first paint; until then it is empty, so clicks cannot toggle.
            SizeF sz = e.Graphics.MeasureString(" + ", Font);
            _rectControl = new Rectangle(ClientRectangle.X, ClientRectangle.Y, (int)sz.Width, (int)sz.Height);

        }

        //
        // What happens when we get expanded?
        //
        protected virtual void OnExpanded()
        {
        }


        //
        // Handle a change to underlying data...
        //
        protected virtual void OnCubChanged()
        {
        }

        /// <summary>
        /// Called with the old cub still in place, including the null one on the first assignment
        /// during construction.
        /// </summary>
        protected virtual void OnCubChanging()
        {
        }

        //
        // Size of the cell...
        // 
        public virtual SizeF Measure(Graphics g)
        {
            if (Expanded)
            {
                SizeF size = g.MeasureString(" - " + Text, Font);
                // Make sure we have enough to draw the progress button
                size.Height *= 5.0f;
                return (size);
            }
            else
            {
                return (g.MeasureString(" + " + Text, Font));
            } 
        }

        //
        // Expand or contract(!) by clicking box
        //
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Only left clicks inside the glyph area count, and only when a listener exists, since
            // the glyph is only drawn in that case.
            if(e.Button == MouseButtons.Left && _rectControl.Contains(e.Location) && ExpandButtonEvent != null)
            {
                // `Expanded` is flipped before the event fires, so listeners receive the new
                // state; `OnExpanded` runs after them.
                Expanded = !Expanded;

                ExpandButtonEvent(TheCub, Expanded);

                OnExpanded();
            }
        }

        /// <summary>
        /// Draws a bevelled button: light top and left edges with dark right and bottom edges when
        /// up, reversed when pressed. Text is right-aligned and vertically centred, and greyed when
        /// disabled.
        /// </summary>
        protected void DrawButton(Graphics g, string text, Bitmap image, Rectangle rf, bool pressed, bool enabled)
        {
            //
            // Backfill
            //
            g.FillRectangle(new SolidBrush(Color.LightGray), rf);

            //
            // Format for string
            //
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Far;
            format.LineAlignment = StringAlignment.Center;
            format.Trimming = StringTrimming.None;
            format.FormatFlags = StringFormatFlags.NoWrap;

            // 
            // Default to un-pressed.
            //
            if (pressed)
            {
                // Top
                g.DrawLine(new Pen(Color.Black), (float)rf.X, (float)rf.Y, (float)(rf.X + rf.Width), (float)rf.Y);

                // Left
                g.DrawLine(new Pen(Color.Black), (float)rf.X, (float)(rf.Y + rf.Height), (float)rf.X, (float)rf.Y);

                // Right
                g.DrawLine(new Pen(Color.White), (float)(rf.X + rf.Width), (float)rf.Y, (float)(rf.X + rf.Width), (float)(rf.Y + rf.Height));

                // Bottom
                g.DrawLine(new Pen(Color.White), (float)rf.X, (float)(rf.Y + rf.Height), (float)(rf.X + rf.Width), (float)(rf.Y + rf.Height));
                
                // Move to indicate pressed...
                rf.X += 1;
                // Shifting the content one pixel down and right when pressed makes the image and
                // text appear to sink with the bevel.
                rf.Y += 1;
            }
            else
            {
                // Top
                g.DrawLine(new Pen(Color.White), (float)rf.X, (float)rf.Y, (float)(rf.X + rf.Width), (float)rf.Y);

                // Left
                g.DrawLine(new Pen(Color.White), (float)rf.X, (float)(rf.Y + rf.Height), (float)rf.X, (float)rf.Y);

                // Right
                g.DrawLine(new Pen(Color.Black), (float)(rf.X + rf.Width), (float)rf.Y, (float)(rf.X + rf.Width), (float)(rf.Y + rf.Height));

                // Bottom
                g.DrawLine(new Pen(Color.Black), (float)rf.X, (float)(rf.Y + rf.Height), (float)(rf.X + rf.Width), (float)(rf.Y + rf.Height));
            }

            // Need to draw image...
            if (image != null)
            {
                // The image is drawn at its natural size from the top-left of the (possibly
                // shifted) rectangle, so no scaling is applied.
                g.DrawImage(image, new Point(rf.X, rf.Y));
            }

            if (!String.IsNullOrEmpty(text))
            {
                if (enabled)
                {
                    g.DrawString(text, Font, new SolidBrush(Color.Black), rf, format);
                }
                else
                {
                    g.DrawString(text, Font, new SolidBrush(Color.DarkGray), rf, format);
                }
            }
        }

        /// <summary>
        /// Turns `offset`/`total` into an integer percentage and sets the running flag; a zero
        /// `total` gives 0 instead of dividing by zero.
        /// </summary>
        public virtual void Progress(string reason, int offset, int total)
        {
            _progress_reason = reason;

            if (total == 0)
            {
                _progress = 0;
            }
            else
            {
                // Integer division truncates, for example 50 of 200 gives 25 and 1 of 3 gives 33;
                // values above 100 are clamped just below.
                _progress = 100 * offset / total;
            }

            if (_progress > 100)
            {
                _progress = 100;
            }

            // Progress stops only when `offset` and `total` are both exactly 100. For example, 200
            // of 200 gives 100 percent but keeps `_progressing` true.
            if (offset == total && offset == 100)
            {
                _progressing = false;
            }
            else
            {
                _progressing = true;
            }

            //
            // Don't need to overload the redraws
            //
            if (_last_progress != _progress || _last_progress_state != _progressing)
            {
                // The last drawn percentage and state are remembered so repeated calls with the
                // same values skip `Refresh`, which would otherwise repaint synchronously every
                // time.
                _last_progress_state = _progressing;

                _last_progress = _progress;

                Refresh();
            }
        }

        /// <summary>
        /// Disposes this class's own container; each subclass keeps a separate private `components`
        /// field and disposes it before chaining here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style setup of scaling and default size; layout is suspended around the
        /// changes.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ExpandableView";
            this.Size = new System.Drawing.Size(373, 84);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Adds a horizontal row of clickable buttons under the text. A button is pressed on mouse-down
    /// and raises `ButtonEvent` with its `ID` on mouse-up, but only if it is enabled and no
    /// progress is running.
    /// </summary>
    public class ButtonExpandableView : ExpandableView
    {
        public delegate void ButtonEventHandler(IAQDevice.IAQ cub, string text);

        public event ButtonEventHandler ButtonEvent;

        /// <summary>
        /// Forwards a button `ID` together with the current cub to `ButtonEvent` listeners; nothing
        /// happens when there are no listeners.
        /// </summary>
        protected void OnButtonPressed(string id)
        {
            if (ButtonEvent != null)
            {
                ButtonEvent(TheCub, id);
            }
        }

        /// <summary>
        /// `buttonBottom` is the y just below the button row plus a 4-pixel margin, set by
        /// `SizeButtons`; `BumpView` uses it to place text under the buttons.
        /// </summary>
        protected List<GridButton> _buttons;
        protected int buttonBottom;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// `_buttons` is created only after the base constructor, whose `TheCub` assignment has
        /// already run the overridden hooks, so those hooks must allow a null list.
        /// </summary>
        public ButtonExpandableView(SourceGrid.Grid grid, IAQDevice.IAQ cub, IAQDevice.IAQ.Fields type, int row, int col)
            : base(grid, cub, type, row, col)
        {
            InitializeComponent();
            _buttons = new List<GridButton>();
        }

        /// <summary>
        /// Buttons are laid out in the order they are added; the button takes the control's current
        /// font.
        /// </summary>
        public void AddButton(string text, string id)
        {
            GridButton gb = new GridButton();
            gb.Text = text;
            gb.ID = id;
            gb.Font = Font;
            _buttons.Add(gb);
        }

        public void AddButton(Bitmap image, string id)
        {
            GridButton gb = new GridButton();
            gb.Image = image;
            gb.ID = id;
            gb.Font = Font;
            _buttons.Add(gb);
        }

        /// <summary>
        /// Places each button left to right inside `r`, with a 4-pixel margin and a 4-pixel gap,
        /// and writes the result into each button's `ClientRectangle`. Those rectangles are what
        /// drawing and hit-testing use.
        /// </summary>
        protected virtual SizeF SizeButtons(Graphics g, Rectangle r)
        {
            int top = r.Y + 4;
            int left = r.X + 4;
            int height = 0; 

            // Size all the buttons and work on positioning
            foreach (GridButton gb in _buttons)
            {
                SizeF size = gb.SizeButton(g);
                // The row height is the tallest button, truncated to whole pixels.
                height = height > size.Height ? height : (int)size.Height;
                Rectangle rf = new Rectangle(left, top, (int)size.Width, (int)size.Height);
                gb.ClientRectangle = rf;
                left += (int)size.Width;
                left += 4;
            }
            // Two buttons of 30x20 and 40x24 in a rectangle at (0,0) are placed at x=4 and x=38,
            // giving `height` 24 and `buttonBottom` 4+24+4=32.
            buttonBottom = top + height + 4;

            // The returned width includes the trailing 4-pixel gap; in the example above `left`
            // ends at 86, so the width is 86.
            return (new SizeF(left - r.X, height));
        }

        /// <summary>
        /// Reserves one line for the "-" text with the button row below it, so this also moves the
        /// buttons to sit under the text.
        /// </summary>
        public override SizeF Measure(Graphics g)
        {
            SizeF size = g.MeasureString(" - " + Text, Font);

            Rectangle rf = ClientRectangle;
            rf.Y += (int) size.Height;        /* Offset the buttons by the size of the - Text field */
            
            // Button positions change here as a side effect; the height adds 8 pixels for the
            // margins around the row.
            SizeF szButtons = SizeButtons(g, rf);
            size.Height += szButtons.Height + 8;
            if (szButtons.Width > size.Width)
            {
                size.Width = szButtons.Width;
            }

            return size;
        }

        /// <summary>
        /// By default a button is usable only when the cub is present and not busy; subclasses
        /// either replace this per `ID` or combine with it.
        /// </summary>
        protected virtual bool isButtonEnabled(string ID)
        {
            if (!TheCub.Present)
            {
                return false;
            }

            if (TheCub.Busy)
            {
                return false;
            }

            return true;
        }

        //
        // Disable or re-enable sets of buttons
        //
        public void EnableButtons(bool enable)
        {
            // Redraws at once through a temporary `Graphics`; the next `DrawButton` call
            // recomputes `Enabled` from `isButtonEnabled`, so this setting only lasts until the
            // next paint.
            Graphics g = CreateGraphics();
            foreach(GridButton gb in _buttons)
            {
                gb.Enabled = enable;
                gb.Draw(g);
            }
            g.Dispose();
        }

        public void ShowButtons(bool show)
        {
            // The null check matters because `LogControlView` reaches this method from
            // `OnCubChanged` during base construction, before `_buttons` exists.
            if (_buttons == null)
            {
                return;
            }

            Graphics g = CreateGraphics();
            foreach (GridButton gb in _buttons)
            {
                gb.Visible = show;
                if (gb.Visible)
                {
                    gb.Draw(g);
                }
            }
            g.Dispose();
        }

        /// <summary>
        /// Changes the image of the first button with a matching `ID` without redrawing; the new
        /// image appears on the next paint.
        /// </summary>
        protected virtual void SetButtonImage(String ID, Bitmap image)
        {
            foreach (GridButton gb in _buttons)
            {
                if (gb.ID == ID)
                {
                    gb.Image = image;
                    return;
                }
            }
        }

        /// <summary>
        /// `Pressed` and `Enabled` are refreshed on every draw, so mouse handlers that read them
        /// afterwards see the current state.
        /// </summary>
        protected virtual void DrawButton(Graphics g, GridButton button, bool pressed)
        {
            button.Pressed = pressed;
            button.Enabled = isButtonEnabled(button.ID);
            button.Draw(g);
        }

        protected virtual void DrawButtons(Graphics g)
        {
            foreach (GridButton gb in _buttons)
            {
                DrawButton(g, gb, false);
            }
        }

        /// <summary>
        /// The text is drawn in c; derived classes pass their own colour to base.DrawShrunk.
        /// </summary>
        protected override void DrawShrunk(Graphics g, Rectangle r, Color c)
        {
            // Buttons are not drawn while progressing, so the progress bar and reason text have
            // the cell to themselves.
            base.DrawShrunk(g, r, c);

            if (!_progressing)
            {
                DrawButtons(g);
            }
        }

        protected override void DrawExpanded(Graphics g, Rectangle r, Color c)
        {
            base.DrawExpanded(g, r, c);

            if (!_progressing)
            {
                DrawButtons(g);
            }
        }

        /// <summary>
        /// Returns the first visible button whose last-laid-out rectangle contains the point, or
        /// null when there is none.
        /// </summary>
        private GridButton GetButtonAt(Point p)
        {
            foreach (GridButton gb in _buttons)
            {
                if (gb.Visible)
                {
                    if (gb.ClientRectangle.Contains(p))
                    {
                        return (gb);
                    }
                }
            }

            return (null);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // The base class handles the expand toggle first; button presses are ignored while
            // progressing, matching the buttons being hidden then.
            if (e.Button == MouseButtons.Left && !_progressing)
            {
                GridButton gb = GetButtonAt(e.Location);

                if (gb != null)
                {
                    // The Graphics from CreateGraphics is disposed after each draw, here and in
                    // OnMouseUp and OnMouseLeave.
                    using (Graphics g = CreateGraphics()) DrawButton(g, gb, true);
                }                
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // The event fires for whichever visible button is under the pointer on release, and
            // only if it is enabled.
            if (e.Button == MouseButtons.Left && !_progressing)
            {
                GridButton gb = GetButtonAt(e.Location);
                if (gb != null)
                {
                    using (Graphics g = CreateGraphics()) DrawButton(g, gb, false);

                    // `Enabled` was just recomputed by `DrawButton` above, so a cub that became
                    // busy or absent since mouse-down blocks the press.
                    if (gb.Enabled)
                    {
                        OnButtonPressed(gb.ID);
                    }
                }
            }
        }

        //
        // Reset buttons when mouse goes elsewhere
        //
        protected override void OnMouseLeave(EventArgs e)
        {
 	         // Redraws any button left looking pressed when the pointer leaves the control, since
 	         // no mouse-up will reach it.
 	         base.OnMouseLeave(e);

             foreach(GridButton gb in _buttons)
             {
                 if (gb.Pressed)
                 {
                     using (Graphics g = CreateGraphics()) DrawButton(g, gb, false);
                 }
             }
         }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }

    /// <summary>
    /// A single log start/stop button cell for a cub. It is registered for the Group field, but its
    /// `DrawShrunk` draws only the button, so that text is not shown in the shrunk state.
    /// </summary>
    public class LogControlView : ButtonExpandableView
    {
        private System.ComponentModel.IContainer components = null;
        private Rectangle _textRectangle;
        private Bitmap start_log;
        private Bitmap stop_log;

        public LogControlView(SourceGrid.Grid grid, IAQDevice.IAQ cub, int row, int col)
            : base(grid, cub, IAQDevice.IAQ.Fields.Group, row, col)
        {
            // Reassigning `TheCub` runs `OnCubChanging` to remove the handler added during base
            // construction, then `OnCubChanged` to add it again, leaving one subscription.
            _grid = grid;
            TheCub = cub;
            Row = row;
            Col = col;

            InitializeComponent();

            //
            // Background
            //
            this.BackColor = Color.White;

            // Both images must be embedded resources of this assembly; the start image is the
            // initial one, and `DrawShrunk` swaps it according to `IsLogging`.
            Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Corvus - Button log start.gif");
            start_log = new Bitmap(s);
            s = Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Corvus - Button log stop.gif");
            stop_log = new Bitmap(s);

            AddButton(start_log, "Log");
		}

        /// <summary>
        /// Unsubscribes from the outgoing cub so it stops calling into this view; removing through
        /// a new delegate with the same target and method matches the one added.
        /// </summary>
        protected override void OnCubChanging()
        {
            if (TheCub != null)
            {
                TheCub.LogStateEvent -= new IAQ.PresentEventDelegate(TheCub_LogStateEvent);
                SafeRefresh();
            }

            base.OnCubChanging();
        }

        /// <summary>
        /// Subscribes to the incoming cub's log-state changes and refreshes straight away.
        /// </summary>
        protected override void OnCubChanged()
        {
            if (TheCub != null)
            {
                TheCub.LogStateEvent += new IAQ.PresentEventDelegate(TheCub_LogStateEvent);
                SafeRefresh();
            }

            base.OnCubChanged();
        }

        /// <summary>
        /// The `bool` argument is not used; any log-state change triggers a full refresh.
        /// </summary>
        void TheCub_LogStateEvent(bool present)
        {
            SafeRefresh();
        }

        //
        // When we update the lengths
        //
        private delegate void SafeRefreshDelegate();
        /// <summary>
        /// If the caller is on a thread other than the control's, `Invoke` re-runs this method on
        /// the UI thread and blocks until it finishes.
        /// </summary>
        private void SafeRefresh()
        {
            if (InvokeRequired)
            {
                SafeRefreshDelegate srd = new SafeRefreshDelegate(SafeRefresh);
                Invoke(srd);
            }
            else
            {
                // Shows buttons for a master only, but the `Refresh` that follows runs
                // `DrawShrunk`, which applies its own master-or-standalone visibility rule.
                ShowButtons(TheCub.IsMaster);
                Refresh();
            }
        }

        /// <summary>
        /// "Log" needs the cub present and either master or standalone, and does not check `Busy`;
        /// any other `ID` uses the base rule.
        /// </summary>
        protected override bool isButtonEnabled(string ID)
        {
            switch (ID)
            {
                case "Log":
                    return (TheCub.Present && (TheCub.IsMaster || TheCub.IsStandAlone));

                default:
                    return (base.isButtonEnabled(ID));
            }
        }

        /// <summary>
        /// The size covers the button row only (width, and height plus 8), since no text line is
        /// reserved.
        /// </summary>
        public override SizeF Measure(Graphics g)
        {
            SizeF size = new Size();

            Rectangle rf = ClientRectangle;
            SizeF szButtons = SizeButtons(g, rf);
            size.Height = szButtons.Height + 8;
            size.Width = szButtons.Width;

            return size;
        }

        /// <summary>
        /// Chooses the stop image while logging and the start image otherwise, before drawing.
        /// Progress and expand text are not drawn here.
        /// </summary>
        protected override void DrawShrunk(Graphics g, Rectangle r, Color c)
        {
            if(TheCub.IsLogging)
            {
                SetButtonImage("Log", stop_log);
            }
            else
            {
                SetButtonImage("Log", start_log);
            }

            if (TheCub.IsMaster || TheCub.IsStandAlone)
            {
                ShowButtons(true);
                DrawButtons(g);
            }
            else
            {
                ShowButtons(false);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Removes the cub's handler so the cub holds no reference to this disposed control.
            if (disposing && TheCub != null)
            {
                TheCub.LogStateEvent -= new IAQ.PresentEventDelegate(TheCub_LogStateEvent);
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }

    /// <summary>
    /// Datalog cell: four buttons followed by the log date and time; buttons whose `ID` starts with
    /// "Multi" are shown only for a master cub.
    /// </summary>
    public class DatalogView : ButtonExpandableView
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.VScrollBar vScrollBar1;

        public DatalogView(SourceGrid.Grid grid, IAQDevice.IAQ cub, int row, int col)
            : base(grid, cub, IAQDevice.IAQ.Fields.Datalog, row, col)
        {
            InitializeComponent();


            // The order the buttons are added is the left-to-right layout order; `DrawShrunk` and
            // `isButtonEnabled` match on these `ID` strings.
            Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Corvus - Button data view.gif");
            AddButton(new Bitmap(s), "MultiData");

            s = Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Corvus - Button double - Data.gif");
            AddButton(new Bitmap(s), "SingleExport");

            s = Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Corvus - Button double - Data multi.gif");
            AddButton(new Bitmap(s), "MultiExport");
            
            s = Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Corvus - Button double AirVision.gif");
            AddButton(new Bitmap(s), "MultiMap");
        }

        /// <summary>
        /// Single-device buttons need logged data; "Multi" buttons also need the cub to be master.
        /// These `IDs` skip the base presence and busy checks.
        /// </summary>
        protected override bool isButtonEnabled(string ID)
        {
            switch (ID)
            {
                case "SingleExport":
                case "SingleData":
                    if (TheCub.hasData)
                    {
                        return (true);
                    }
                    else
                    {
                        return (false);
                    }

                case "MultiExport":
                case "MultiData":
                case "MultiMap":
                    if (TheCub.hasData && TheCub.IsMaster)
                    {
                        return (true);
                    }
                    else
                    {
                        return (false);
                    }

                default:
                    return (base.isButtonEnabled(ID));
            }
        }

        protected override void OnCubChanging()
        {
            base.OnCubChanging();
        }

        /// <summary>
        /// Also runs during base construction, when only a repaint is needed, so it calls
        /// `SafeRefresh` without touching the buttons.
        /// </summary>
        protected override void OnCubChanged()
        {
            if (TheCub != null)
            {
                SafeRefresh();
            }

            base.OnCubChanged();
        }

        private delegate void SafeRefreshDelegate();
        private void SafeRefresh()
        {
            if (InvokeRequired)
            {
                SafeRefreshDelegate srd = new SafeRefreshDelegate(SafeRefresh);
                Invoke(srd);
            }
            else
            {
                Refresh();
            }
        }

        /// <summary>
        /// The width is a date-shaped sample string plus the button row plus 8; the height is the
        /// button row plus 8, since the date and time share that height.
        /// </summary>
        public override SizeF Measure(Graphics g)
        {
            SizeF size = g.MeasureString("88-88-8888", Font); 
            Rectangle rf = ClientRectangle;
            SizeF szButtons = SizeButtons(g, rf);
            size.Height = szButtons.Height + 8;
            size.Width += szButtons.Width + 8;

            return size;
        }

        /// <summary>
        /// Does not call the base, so no expand glyph, `Text` or progress bar is drawn in the
        /// shrunk state, only the buttons and the date.
        /// </summary>
        protected override void DrawShrunk(Graphics g, Rectangle r, Color c)
        {
            if (TheCub.IsMaster)
            {
                foreach (GridButton gb in _buttons)
                {
                    gb.Visible = true;
                }
                DrawButtons(g);
            }
            else
            {
                foreach (GridButton gb in _buttons)
                {
                    // On a non-master, Multi* buttons are hidden and not drawn. Because
                    // GetButtonAt skips invisible buttons, they cannot be clicked.
                    if (gb.ID.StartsWith("Multi"))
                    {
                        gb.Visible = false;
                    }
                    else
                    {
                        DrawButton(g, gb, false);
                    }
                }
            }

            // All button widths are summed, hidden ones included, so the date column starts at the
            // same x whether or not the cub is master.
            int left = r.X + 4;

            foreach (GridButton gb in _buttons)
            {
                left += gb.ClientRectangle.Width;
                left += 4;
            }
        
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;
            format.Trimming = StringTrimming.None;
            format.FormatFlags = StringFormatFlags.NoWrap;
            RectangleF rectf;

            // The date fills the top half of the cell and the time the bottom half, both
            // vertically centred; nothing is drawn without data.
            if (TheCub.hasData)
            {
                rectf = new RectangleF(left, r.Y, r.Width - (left), r.Height / 2.0f);
                g.DrawString(TheCub.LogDate.ToShortDateString(), Font, new SolidBrush(Color.Black), rectf, format);
                rectf = new RectangleF(left, r.Y + r.Height / 2, r.Width - (left), r.Height / 2.0f);
                g.DrawString(TheCub.LogDate.ToShortTimeString(), Font, new SolidBrush(Color.Black), rectf, format);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.SuspendLayout();
            // 
            // vScrollBar1
            // 
            this.vScrollBar1.Location = new System.Drawing.Point(129, 36);
            this.vScrollBar1.Name = "vScrollBar1";
            this.vScrollBar1.Size = new System.Drawing.Size(21, 114);
            this.vScrollBar1.TabIndex = 0;
            // 
            // DatalogView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.vScrollBar1);
            this.Name = "DatalogView";
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Bump-test cell: the text is coloured by pass or fail, and the expanded view adds the peak
    /// reading under the single button.
    /// </summary>
    public class BumpView : ButtonExpandableView
    {
        private System.ComponentModel.IContainer components = null;

        public BumpView(SourceGrid.Grid grid, IAQDevice.IAQ cub, int row, int col)
            : base(grid, cub, IAQDevice.IAQ.Fields.BumpTest, row, col)
        {
            InitializeComponent();

            Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Small bump button.gif");
            AddButton(new Bitmap(s), "Bump Test");
        }

        /// <summary>
        /// The button needs both the base rule (present and not busy) and a cub that can calibrate.
        /// </summary>
        protected override bool isButtonEnabled(string ID)
        {
            return (base.isButtonEnabled(ID) && TheCub.CanCalibrate);
        }

        /// <summary>
        /// Expanded adds one more text line for the peak row. For example, a 16-pixel line with
        /// 24-pixel buttons gives 16+24+8+16=64.
        /// </summary>
        public override SizeF Measure(Graphics g)
        {
            if (Expanded)
            {
                SizeF size = base.Measure(g);
                SizeF size2 = g.MeasureString(" - " + Text, Font);
                size.Height += size2.Height;
                return (size);
            }
            else
            {
                return base.Measure(g);
            }
        }

        /// <summary>
        /// Ignores `c` and colours the text green when the bump test passed, red otherwise.
        /// </summary>
        protected override void DrawShrunk(Graphics g, Rectangle r, Color c)
        {
            base.DrawShrunk(g, r, TheCub.BumpTestResult ? Color.Green : Color.Red);
        }

        /// <summary>
        /// After the base draws the text and buttons, the peak label and value are drawn under the
        /// button row, but only when no progress is showing.
        /// </summary>
        protected override void DrawExpanded(Graphics g, Rectangle r, Color c)
        {
            base.DrawExpanded(g, r, TheCub.BumpTestResult ? Color.Green : Color.Red);

            if (!_progressing)
            {
                // `buttonBottom` comes from the last `SizeButtons`, called by `Measure`, so this
                // row lines up with the buttons placed there.
                float ypos = r.Y + buttonBottom;
                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Near;
                format.Trimming = StringTrimming.None;
                format.FormatFlags = StringFormatFlags.NoWrap;
                RectangleF rf = new RectangleF(r.X, ypos, r.Width, r.Height - ypos);
                rf.X = r.X;

                // With no bump reading (NaN), neither the label nor the value is drawn.
                if (double.IsNaN(TheCub.BumpResult))
                {
                    return;
                }

                g.DrawString(Language.Language.Peak, Font, new SolidBrush(Color.Black), rf, format);
                rf.X += r.Width / 2.0f;
                if (TheCub.BumpTestResult)
                {
                    g.DrawString(StringUtils.FormatReading(TheCub.BumpResult, true) + "ppm", Font, new SolidBrush(Color.Green), rf, format);
                }
                else
                {
                    g.DrawString(StringUtils.FormatReading(TheCub.BumpResult, true) + "ppm", Font, new SolidBrush(Color.Red), rf, format);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
