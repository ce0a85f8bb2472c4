/*
 * Builds the grid cell control for the IAQ.Fields.Archives column, which shows only a strip of
 * four image buttons loaded from embedded GIF resources. The constructor registers each button
 * with an ID that ends in the row number, so the same four buttons in different rows have
 * different IDs. Measure sizes the cell to the button strip plus a small margin. DrawShrunk paints
 * only that strip, and isButtonEnabled keeps every button enabled.
 */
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
    /// <summary>
    /// Archive column view: four buttons, no text, and no device events of its own.
    /// </summary>
    public class ArchiveDataView : ButtonExpandableView
    {
        #region member variables
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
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

        #region Construct
        public ArchiveDataView(SourceGrid.Grid grid, IAQ cub, int row, int col)
            : base(grid, cub, IAQ.Fields.Archives, row, col)
        {
            InitializeComponent();

            System.IO.Stream s;
            // Each name must match an embedded resource exactly. GetManifestResourceStream returns
            // null for an unknown name, and building the Bitmap from that would then fail.
            s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Corvus - Button data view.gif");
            // An ID is a prefix plus the row, so row 3 gives "MultiData3", "MultiExport3",
            // "MultiMap3" and "MultiBin3".
            AddButton(new System.Drawing.Bitmap(s), "MultiData" + row);
            s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Corvus - Button double - Data multi.gif");
            AddButton(new System.Drawing.Bitmap(s), "MultiExport" + row);
            s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Corvus - Button double AirVision.gif");
            AddButton(new System.Drawing.Bitmap(s), "MultiMap" + row);
            s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Corvus - Small buttons double bin.gif");
            AddButton(new System.Drawing.Bitmap(s), "MultiBin" + row);
        }
        #endregion

        #region Measure
        public override System.Drawing.SizeF Measure(Graphics g)
        {
            SizeF sizeF = new System.Drawing.Size();
            Rectangle r = this.ClientRectangle;

            SizeF sizeButtons = SizeButtons(g, r);
            // Both sides get 8 pixels added. Buttons that measure 100 by 20 make the cell ask for
            // 108 by 28.
            sizeF.Height = sizeButtons.Height + 8; // add a bit of a gap
            sizeF.Width = sizeButtons.Width + 8; // add a bit of a gap

            return sizeF;
        }
        #endregion

        #region isButtonEnabled
        protected override bool isButtonEnabled(string ID)
        {
            // Every ID gets true, so no device state can grey out these buttons.
            return true;
        }
        #endregion

        #region DrawShrunk
        /// <summary>
        /// The area and colour passed in are not used; only the buttons are painted.
        /// </summary>
        protected override void DrawShrunk(System.Drawing.Graphics g, Rectangle r, System.Drawing.Color c)
        {

            /* Draw the buttons */

            DrawButtons(g);
        }
        #endregion
    }
}
