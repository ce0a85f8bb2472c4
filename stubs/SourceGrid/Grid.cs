// Stand-in for the SourceGrid grid library: the grid control. It keeps a table of cells, paints header
// and text cells, hosts linked controls over their cells, sizes rows and columns through the cell views,
// hides rows at height 0 and hidden columns, scrolls by whole rows and sorts ranges of rows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SourceGrid
{
    public class Grid : UserControl
    {
        const int DefaultRowHeight = 20;
        const int DefaultColumnWidth = 80;

        readonly List<Cells.Cell[]> _cells = new List<Cells.Cell[]>();
        readonly RowInfoCollection _rows;
        readonly ColumnInfoCollection _columns;
        readonly LinkedControlCollection _linked;
        readonly SourceGrid.Selection.SelectionBase _selection;
        readonly System.Windows.Forms.VScrollBar _vscroll;
        int _fixedRows;
        bool _stretch;
        bool _layingOut;
        bool _batch;

        // Where the last layout put each column and row; a row scrolled off has y -1.
        int[] _colX = new int[0];
        int[] _colW = new int[0];
        int[] _rowY = new int[0];

        public Grid()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            _rows = new RowInfoCollection(this);
            _columns = new ColumnInfoCollection(this);
            _linked = new LinkedControlCollection(this);
            _selection = new SourceGrid.Selection.SelectionBase(this);

            // Value is the number of scrollable rows scrolled off the top.
            _vscroll = new System.Windows.Forms.VScrollBar();
            _vscroll.Minimum = 0;
            _vscroll.Maximum = 0;
            _vscroll.SmallChange = 1;
            _vscroll.LargeChange = 1;
            _vscroll.Visible = false;
            _vscroll.ValueChanged += (sender, e) => LayoutGrid();
            Controls.Add(_vscroll);
        }

        /// <summary>
        /// The cell at row and col; null where none was set.
        /// </summary>
        public Cells.Cell this[int row, int col]
        {
            get { return _cells[row][col]; }
            set
            {
                if (value != null)
                    value.Grid = this;
                _cells[row][col] = value;
                Invalidate();
            }
        }

        public IList<LinkedControlValue> LinkedControls
        {
            get { return _linked; }
        }

        public SourceGrid.Selection.SelectionBase Selection
        {
            get { return _selection; }
        }

        public RowInfoCollection Rows
        {
            get { return _rows; }
        }

        public ColumnInfoCollection Columns
        {
            get { return _columns; }
        }

        public System.Windows.Forms.VScrollBar VScrollBar
        {
            get { return _vscroll; }
        }

        public bool VScrollBarVisible
        {
            get { return _vscroll.Visible; }
        }

        public int RowsCount
        {
            get { return _rows.Count; }
            set { Redim(value, ColumnsCount); }
        }

        public int ColumnsCount
        {
            get { return _columns.Count; }
            set { Redim(RowsCount, value); }
        }

        /// <summary>
        /// The rows at the top that do not scroll.
        /// </summary>
        public int FixedRows
        {
            get { return _fixedRows; }
            set
            {
                _fixedRows = value;
                LayoutGrid();
            }
        }

        /// <summary>
        /// When set, the shown columns share the width left over beside them.
        /// </summary>
        public bool AutoStretchColumnsToFitWidth
        {
            get { return _stretch; }
            set
            {
                _stretch = value;
                LayoutGrid();
            }
        }

        // Kept for the callers; this grid sorts only through SortRangeRows.
        public bool EnableSort { get; set; }
        public CellOptimizeMode OptimizeMode { get; set; }
        public GridSelectionMode SelectionMode { get; set; }
        public string ToolTipText { get; set; }

        public event SortRangeRowsEventHandler SortingRangeRows;
        public event SortRangeRowsEventHandler SortedRangeRows;

        /// <summary>
        /// Sets the number of rows and columns, keeping the cells that remain.
        /// </summary>
        public void Redim(int rows, int cols)
        {
            for (int r = 0; r < _cells.Count; r++)
            {
                Cells.Cell[] row = _cells[r];
                if (row.Length != cols)
                {
                    Array.Resize(ref row, cols);
                    _cells[r] = row;
                }
            }
            while (_cells.Count < rows)
            {
                _cells.Add(new Cells.Cell[cols]);
                _rows.List.Add(new RowInfo(this, DefaultRowHeight));
            }
            if (_cells.Count > rows)
            {
                _cells.RemoveRange(rows, _cells.Count - rows);
                _rows.List.RemoveRange(rows, _rows.List.Count - rows);
            }
            while (_columns.List.Count < cols)
                _columns.List.Add(new ColumnInfo(this, DefaultColumnWidth));
            if (_columns.List.Count > cols)
                _columns.List.RemoveRange(cols, _columns.List.Count - cols);
            LayoutGrid();
        }

        /// <summary>
        /// Sizes every shown column to its widest cell and every shown row to its tallest, measuring each
        /// cell through its view; hidden rows and columns stay hidden.
        /// </summary>
        public void AutoSizeCells()
        {
            AutoSizeRows(0, RowsCount - 1, true);
        }

        internal void AutoSizeRows(int first, int last, bool columnsToo)
        {
            if (last < first || ColumnsCount == 0)
                return;
            float[] widths = new float[ColumnsCount];
            _batch = true;
            try
            {
                using (Graphics g = CreateGraphics())
                {
                    DevAge.Drawing.MeasureHelper measure = new DevAge.Drawing.MeasureHelper(g);
                    measure.Font = Font;
                    for (int r = first; r <= last; r++)
                    {
                        float height = 0;
                        for (int c = 0; c < ColumnsCount; c++)
                        {
                            Cells.Cell cell = _cells[r][c];
                            if (cell == null || !_columns[c].Shown)
                                continue;
                            measure.Text = cell.Value == null ? "" : cell.Value.ToString();
                            SizeF size = cell.View.Measure(measure, new SizeF(10000, 10000));
                            height = Math.Max(height, size.Height);
                            widths[c] = Math.Max(widths[c], size.Width);
                        }
                        if (_rows[r].Height > 0 && height > 0)
                            _rows[r].Height = (int)Math.Ceiling(height);
                    }
                }
                if (columnsToo)
                {
                    for (int c = 0; c < ColumnsCount; c++)
                    {
                        if (_columns[c].Shown && widths[c] > 0)
                            _columns[c].Width = (int)Math.Ceiling(widths[c]);
                    }
                }
            }
            finally
            {
                _batch = false;
            }
            LayoutGrid();
        }

        /// <summary>
        /// Orders the rows of range by the cells of keyColumn through cellComparer (which is handed those
        /// key cells), moving whole rows of the range's cells; SortingRangeRows comes before and
        /// SortedRangeRows after. An empty range does nothing.
        /// </summary>
        public void SortRangeRows(Range range, int keyColumn, bool ascending, IComparer cellComparer)
        {
            int first = Math.Max(range.Start.Row, 0);
            int last = Math.Min(range.End.Row, RowsCount - 1);
            int firstCol = Math.Max(range.Start.Column, 0);
            int lastCol = Math.Min(range.End.Column, ColumnsCount - 1);
            if (range.IsEmpty || last < first || lastCol < firstCol)
                return;

            SortRangeRowsEventArgs args = new SortRangeRowsEventArgs();
            if (SortingRangeRows != null)
                SortingRangeRows(this, args);

            int count = last - first + 1;
            int width = lastCol - firstCol + 1;
            Cells.Cell[] keys = new Cells.Cell[count];
            Cells.Cell[][] block = new Cells.Cell[count][];
            List<int> order = new List<int>();
            for (int i = 0; i < count; i++)
            {
                keys[i] = _cells[first + i][keyColumn];
                block[i] = new Cells.Cell[width];
                Array.Copy(_cells[first + i], firstCol, block[i], 0, width);
                order.Add(i);
            }
            order.Sort((a, b) =>
            {
                int result = cellComparer != null
                    ? cellComparer.Compare(keys[a], keys[b])
                    : Comparer.Default.Compare(keys[a] == null ? null : keys[a].Value, keys[b] == null ? null : keys[b].Value);
                if (!ascending)
                    result = -result;
                // Equal rows keep their order.
                return result != 0 ? result : a.CompareTo(b);
            });
            for (int i = 0; i < count; i++)
                Array.Copy(block[order[i]], 0, _cells[first + i], firstCol, width);

            if (SortedRangeRows != null)
                SortedRangeRows(this, args);
            Invalidate();
        }

        /// <summary>
        /// Places the columns (stretched when asked), the fixed rows, the rows below the scroll position and
        /// the scroll bar, and lays each linked control over its cell; a control whose cell is not shown is
        /// hidden and shrunk to nothing.
        /// </summary>
        internal void LayoutGrid()
        {
            if (_layingOut || _batch)
                return;
            _layingOut = true;
            try
            {
                int rows = RowsCount;
                int cols = ColumnsCount;
                int fixedRows = Math.Min(_fixedRows, rows);
                int fixedHeight = 0;
                for (int r = 0; r < fixedRows; r++)
                    fixedHeight += _rows[r].Height;
                int rest = 0;
                for (int r = fixedRows; r < rows; r++)
                    rest += _rows[r].Height;

                // The fewest rows to scroll off so that the rest fit is the largest scroll value.
                int maxValue = 0;
                int available = ClientSize.Height - fixedHeight;
                for (int r = fixedRows; r < rows && rest > available; r++)
                {
                    rest -= _rows[r].Height;
                    maxValue++;
                }
                if (_vscroll.Value > maxValue)
                    _vscroll.Value = maxValue;
                _vscroll.Maximum = maxValue;
                _vscroll.Visible = maxValue > 0;
                _vscroll.Bounds = new Rectangle(ClientSize.Width - _vscroll.Width, 0, _vscroll.Width, ClientSize.Height);
                int scrolled = _vscroll.Value;

                int width = ClientSize.Width - (_vscroll.Visible ? _vscroll.Width : 0);
                int total = 0;
                int shown = 0;
                for (int c = 0; c < cols; c++)
                {
                    if (_columns[c].Shown)
                    {
                        total += _columns[c].Width;
                        shown++;
                    }
                }
                int extra = (_stretch && shown > 0 && total < width) ? width - total : 0;
                _colX = new int[cols];
                _colW = new int[cols];
                int x = 0;
                int k = 0;
                for (int c = 0; c < cols; c++)
                {
                    _colX[c] = x;
                    if (_columns[c].Shown)
                    {
                        _colW[c] = _columns[c].Width + extra / shown + (k < extra % shown ? 1 : 0);
                        k++;
                    }
                    x += _colW[c];
                }

                _rowY = new int[rows];
                int y = 0;
                for (int r = 0; r < rows; r++)
                {
                    if (r >= fixedRows && r < fixedRows + scrolled)
                    {
                        _rowY[r] = -1;
                        continue;
                    }
                    _rowY[r] = y;
                    y += _rows[r].Height;
                }

                foreach (LinkedControlValue linked in _linked)
                {
                    Rectangle rect = CellRectangle(linked.Position.Row, linked.Position.Column);
                    if (linked.Control.Bounds != rect)
                        linked.Control.Bounds = rect;
                    linked.Control.Visible = !rect.IsEmpty;
                }
                _vscroll.BringToFront();
            }
            finally
            {
                _layingOut = false;
            }
            Invalidate();
        }

        // The cell's place in the grid as last laid out; empty when it is not shown.
        Rectangle CellRectangle(int row, int col)
        {
            if (row < 0 || col < 0 || row >= _rowY.Length || col >= _colW.Length)
                return Rectangle.Empty;
            if (_rowY[row] < 0 || _rows[row].Height == 0 || _colW[col] == 0)
                return Rectangle.Empty;
            return new Rectangle(_colX[col], _rowY[row], _colW[col], _rows[row].Height);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutGrid();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (_vscroll.Visible)
                _vscroll.Value = Math.Max(0, Math.Min(_vscroll.Maximum, _vscroll.Value - Math.Sign(e.Delta)));
        }

        /// <summary>
        /// Header cells are painted raised with their text centred, other cells with their value as text;
        /// selected cells are shaded and outlined as the selection says. Linked controls paint themselves.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            using (Pen line = new Pen(Color.Gainsboro))
            using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
            using (Brush text = new SolidBrush(ForeColor))
            using (Brush shade = new SolidBrush(_selection.BackColor))
            {
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;
                for (int r = 0; r < _rowY.Length && r < RowsCount; r++)
                {
                    for (int c = 0; c < _colW.Length && c < ColumnsCount; c++)
                    {
                        Rectangle rect = CellRectangle(r, c);
                        if (rect.IsEmpty || !rect.IntersectsWith(e.ClipRectangle))
                            continue;
                        Cells.Cell cell = _cells[r][c];
                        Font font = (cell == null ? null : cell.View.Font) ?? Font;
                        string value = (cell == null || cell.Value == null) ? "" : cell.Value.ToString();
                        if (cell is Cells.ColumnHeader)
                        {
                            g.FillRectangle(SystemBrushes.Control, rect);
                            ControlPaint.DrawBorder3D(g, rect, Border3DStyle.RaisedInner);
                            format.Alignment = StringAlignment.Center;
                            g.DrawString(value, font, SystemBrushes.ControlText, rect, format);
                        }
                        else
                        {
                            format.Alignment = StringAlignment.Near;
                            g.DrawString(value, font, text, rect, format);
                            g.DrawRectangle(line, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                        }
                        if (_selection.IsSelected(r, c))
                        {
                            g.FillRectangle(shade, rect);
                            DevAge.Drawing.RectangleBorder border = _selection.Border;
                            if (border.Width > 0)
                            {
                                using (Pen pen = new Pen(border.Color, border.Width))
                                    g.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                            }
                        }
                    }
                }
            }
        }
    }
}
