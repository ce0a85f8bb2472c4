// Stand-in for the SourceGrid grid library: cells, cell views and the controller base.
using System;
using System.ComponentModel;
using System.Drawing;

namespace SourceGrid.Cells
{
    /// <summary>
    /// One cell: a value and the view that measures it.
    /// </summary>
    public class Cell
    {
        object _value;
        Views.Cell _view;

        // The grid the cell was put in, so a changed value is repainted.
        internal Grid Grid;

        public Cell(object value)
        {
            _value = value;
        }

        public object Value
        {
            get { return _value; }
            set
            {
                _value = value;
                if (Grid != null)
                    Grid.Invalidate();
            }
        }

        public Views.Cell View
        {
            get { return _view ?? Views.Cell.Default; }
            set { _view = value; }
        }
    }

    /// <summary>
    /// A header cell: the grid paints it raised, its text centred.
    /// </summary>
    public class ColumnHeader : Cell
    {
        public ColumnHeader(string caption)
            : base(caption)
        {
        }
    }
}

namespace SourceGrid.Cells.Views
{
    /// <summary>
    /// Measures a cell. By default the cell's value as text in Font (or the grid's font) with a small margin;
    /// a derived view measures its own content.
    /// </summary>
    public class Cell
    {
        internal static readonly Cell Default = new Cell();

        public Cell()
        {
        }

        public Font Font { get; set; }

        protected virtual SizeF OnMeasureContent(DevAge.Drawing.MeasureHelper measure, SizeF maxSize)
        {
            SizeF s = measure.Graphics.MeasureString(measure.Text ?? "", Font ?? measure.Font);
            return new SizeF(s.Width + 6, s.Height + 4);
        }

        internal SizeF Measure(DevAge.Drawing.MeasureHelper measure, SizeF maxSize)
        {
            return OnMeasureContent(measure, maxSize);
        }
    }
}

namespace SourceGrid.Cells.Controllers
{
    /// <summary>
    /// Base of a cell controller: the events of editing a cell, which do nothing here.
    /// </summary>
    public class ControllerBase
    {
        public virtual void OnValueChanged(CellContext sender, EventArgs e)
        {
        }

        public virtual void OnEditEnded(CellContext sender, EventArgs e)
        {
        }

        public virtual void OnEditStarting(CellContext sender, CancelEventArgs e)
        {
        }
    }
}

namespace SourceGrid.Cells.Models
{
    // The callers import this namespace and use nothing from it.
    internal static class NamespaceAnchor
    {
    }
}

namespace SourceGrid.Cells.Editors
{
    // The callers import this namespace and use nothing from it.
    internal static class NamespaceAnchor
    {
    }
}

namespace SourceGrid.VisualModels
{
    // The callers import this namespace and use nothing from it.
    internal static class NamespaceAnchor
    {
    }
}
