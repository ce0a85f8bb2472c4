/*
 * Grid cell view that sizes its cell by asking the linked CubStatus control to measure itself on
 * the grid's drawing surface, ignoring the maximum size offered. SetControl swaps that control,
 * and a control must be set before the grid measures the cell.
 */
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
    public class CubStatusCellView : SourceGrid.Cells.Views.Cell
    {
        CubStatus TheControl;
        public CubStatusCellView(CubStatus control, System.Drawing.Font f)
        {
            TheControl = control;
            Font = f;
        }

        public void SetControl(CubStatus control)
        {
            TheControl = control;
        }

        protected override System.Drawing.SizeF OnMeasureContent(DevAge.Drawing.MeasureHelper measure, System.Drawing.SizeF maxSize)
        {
            // The returned size is taken as is, so the control's Measure alone decides the cell's
            // size.
            return TheControl.Measure(measure.Graphics);
        }
    }
}
