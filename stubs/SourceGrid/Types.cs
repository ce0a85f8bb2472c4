// Stand-in for the SourceGrid grid library: positions, ranges, linked controls, rows and columns.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace SourceGrid
{
    public enum CellOptimizeMode
    {
        ForRows
    }

    public enum GridSelectionMode
    {
        Cell,
        Row
    }

    /// <summary>
    /// A cell's row and column.
    /// </summary>
    public struct Position
    {
        internal static readonly Position Empty = new Position(-1, -1);

        public Position(int row, int col)
        {
            Row = row;
            Column = col;
        }

        public int Row { get; private set; }
        public int Column { get; private set; }
    }

    /// <summary>
    /// The cells from start to end, both included; empty when end comes before start.
    /// </summary>
    public struct Range
    {
        public Range(int startRow, int startCol, int endRow, int endCol)
        {
            Start = new Position(startRow, startCol);
            End = new Position(endRow, endCol);
        }

        public Position Start { get; private set; }
        public Position End { get; private set; }

        internal bool IsEmpty
        {
            get { return End.Row < Start.Row || End.Column < Start.Column; }
        }
    }

    /// <summary>
    /// A control the grid hosts over the cell at Position.
    /// </summary>
    public class LinkedControlValue
    {
        public LinkedControlValue(Control control, Position position)
        {
            Control = control;
            Position = position;
        }

        public Control Control { get; private set; }
        public Position Position { get; private set; }
    }

    /// <summary>
    /// A cell of a grid, as handed to a controller.
    /// </summary>
    public class CellContext
    {
        readonly Grid _grid;

        internal CellContext(Grid grid, Position position)
        {
            _grid = grid;
            Position = position;
        }

        public Position Position { get; private set; }

        public object Value
        {
            get
            {
                Cells.Cell cell = _grid[Position.Row, Position.Column];
                return cell == null ? null : cell.Value;
            }
            set { _grid[Position.Row, Position.Column].Value = value; }
        }
    }

    public class SortRangeRowsEventArgs : EventArgs
    {
    }

    public delegate void SortRangeRowsEventHandler(object sender, SortRangeRowsEventArgs e);

    /// <summary>
    /// The grid's linked controls: adding one makes it a child of the grid laid over its cell,
    /// removing one (or Clear) takes it off the grid.
    /// </summary>
    internal class LinkedControlCollection : Collection<LinkedControlValue>
    {
        readonly Grid _grid;

        internal LinkedControlCollection(Grid grid)
        {
            _grid = grid;
        }

        protected override void InsertItem(int index, LinkedControlValue item)
        {
            base.InsertItem(index, item);
            _grid.Controls.Add(item.Control);
            _grid.LayoutGrid();
        }

        protected override void SetItem(int index, LinkedControlValue item)
        {
            _grid.Controls.Remove(this[index].Control);
            base.SetItem(index, item);
            _grid.Controls.Add(item.Control);
            _grid.LayoutGrid();
        }

        protected override void RemoveItem(int index)
        {
            _grid.Controls.Remove(this[index].Control);
            base.RemoveItem(index);
            _grid.LayoutGrid();
        }

        protected override void ClearItems()
        {
            foreach (LinkedControlValue item in this)
                _grid.Controls.Remove(item.Control);
            base.ClearItems();
            _grid.LayoutGrid();
        }
    }

    /// <summary>
    /// A row; at height 0 it is hidden.
    /// </summary>
    public class RowInfo
    {
        readonly Grid _grid;
        int _height;

        internal RowInfo(Grid grid, int height)
        {
            _grid = grid;
            _height = height;
        }

        public int Height
        {
            get { return _height; }
            set
            {
                _height = Math.Max(0, value);
                _grid.LayoutGrid();
            }
        }
    }

    /// <summary>
    /// A column; hidden by HideColumn (or at width 0).
    /// </summary>
    public class ColumnInfo
    {
        readonly Grid _grid;
        int _width;

        internal ColumnInfo(Grid grid, int width)
        {
            _grid = grid;
            _width = width;
        }

        internal bool Hidden;

        public int Width
        {
            get { return _width; }
            set
            {
                _width = Math.Max(0, value);
                _grid.LayoutGrid();
            }
        }

        internal bool Shown
        {
            get { return !Hidden && _width > 0; }
        }
    }

    public class RowInfoCollection
    {
        readonly Grid _grid;
        internal readonly List<RowInfo> List = new List<RowInfo>();

        internal RowInfoCollection(Grid grid)
        {
            _grid = grid;
        }

        public RowInfo this[int row]
        {
            get { return List[row]; }
        }

        public int Count
        {
            get { return List.Count; }
        }

        /// <summary>
        /// Sets a shown row's height to its tallest cell; a hidden row stays hidden.
        /// </summary>
        public void AutoSizeRow(int row)
        {
            _grid.AutoSizeRows(row, row, false);
        }
    }

    public class ColumnInfoCollection
    {
        readonly Grid _grid;
        internal readonly List<ColumnInfo> List = new List<ColumnInfo>();

        internal ColumnInfoCollection(Grid grid)
        {
            _grid = grid;
        }

        public ColumnInfo this[int col]
        {
            get { return List[col]; }
        }

        public int Count
        {
            get { return List.Count; }
        }

        public void HideColumn(int col)
        {
            List[col].Hidden = true;
            _grid.LayoutGrid();
        }
    }
}
