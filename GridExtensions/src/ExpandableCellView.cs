/*
 * Adapts an ExpandableView control into a SourceGrid cell view, so the grid sizes the cell by
 * asking the control to measure itself.
 */
using SourceGrid;
using DevAge.Drawing;
using System.Windows.Forms;
using System.Drawing;
using SourceGrid.Cells.Views;


namespace GridExtensions {
    public class ExpandableCellView : SourceGrid.Cells.Views.Cell {
        ExpandableView TheControl;

        public ExpandableCellView(ExpandableView control, System.Drawing.Font f) {
            TheControl = control;
            Font = f;
        }

        public void SetControl(ExpandableView control) {
            TheControl = control;
        }
        
        /// <summary>
        /// maxSize is ignored, so the control's own size is returned even if larger.
        /// </summary>
        protected override SizeF OnMeasureContent(DevAge.Drawing.MeasureHelper measure, System.Drawing.SizeF maxSize) {
            return TheControl.Measure(measure.Graphics);
        }


    }
}
