// Stand-in for the SourceGrid grid library: the selection of a grid's cells and rows.
using System.Collections.Generic;
using System.Drawing;

namespace SourceGrid.Selection
{
    /// <summary>
    /// The selected cells and rows and the active position. The grid shades them in BackColor and
    /// outlines them with Border; a transparent BackColor and a border of width 0 leave them unmarked.
    /// </summary>
    public class SelectionBase
    {
        readonly Grid _grid;
        readonly HashSet<Position> _cells = new HashSet<Position>();
        readonly HashSet<int> _rows = new HashSet<int>();
        Color _backColor = Color.FromArgb(60, SystemColors.Highlight);

        internal SelectionBase(Grid grid)
        {
            _grid = grid;
            Border = new DevAge.Drawing.RectangleBorder(SystemColors.Highlight, 1);
            ActivePosition = Position.Empty;
        }

        public DevAge.Drawing.RectangleBorder Border { get; set; }

        public Color BackColor
        {
            get { return _backColor; }
            set
            {
                _backColor = value;
                _grid.Invalidate();
            }
        }

        public Position ActivePosition { get; private set; }

        /// <summary>
        /// Deselects everything; the active position is kept only when maintainFocus is true.
        /// </summary>
        public void ResetSelection(bool maintainFocus)
        {
            _cells.Clear();
            _rows.Clear();
            if (!maintainFocus)
                ActivePosition = Position.Empty;
            _grid.Invalidate();
        }

        public void SelectCell(Position position, bool select)
        {
            if (_grid.SelectionMode == GridSelectionMode.Row)
            {
                SelectRow(position.Row, select);
                if (select)
                    ActivePosition = position;
                return;
            }
            if (select)
            {
                _cells.Add(position);
                ActivePosition = position;
            }
            else
            {
                _cells.Remove(position);
            }
            _grid.Invalidate();
        }

        public void SelectRow(int row, bool select)
        {
            if (select)
            {
                _rows.Add(row);
                ActivePosition = new Position(row, ActivePosition.Column < 0 ? 0 : ActivePosition.Column);
            }
            else
            {
                _rows.Remove(row);
            }
            _grid.Invalidate();
        }

        internal bool IsSelected(int row, int col)
        {
            return _rows.Contains(row) || _cells.Contains(new Position(row, col));
        }
    }
}
