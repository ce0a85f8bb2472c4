/*
 * Hosts a standard radio button in a 24 by 24 grid cell and turns each change of its checked state
 * into a button-press notification. Checking raises "CB" plus the column number, and unchecking
 * raises "UB" plus it, so a listener learns both the column and the new state. The Checked
 * property reads and writes the inner button. DrawShrunk paints nothing, because the child control
 * covers the cell.
 */
using System;
using System.ComponentModel;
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
    public class RadioButtonView : ButtonExpandableView
    {
        #region member variables
        private System.Windows.Forms.RadioButton _button;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Construct
        public RadioButtonView(SourceGrid.Grid grid, IAQ cub, int row, int col)
            : base(grid, cub, IAQ.Fields.RadioButton, row, col)
        {
            InitializeComponent();

            this.Size = new System.Drawing.Size(24, 24);

            _button = new System.Windows.Forms.RadioButton();
            _button.Size = new System.Drawing.Size(24, 24);
            _button.CheckedChanged += new EventHandler(_button_CheckedChanged);
            _button.CheckAlign = ContentAlignment.MiddleCenter;
            // Anchored on all four sides, so the radio button stretches with the cell.
            _button.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            Controls.Add(_button);
        }
        #endregion

        /// <summary>
        /// Setting Checked from code also fires this, so changes made in code are reported exactly
        /// like clicks. Checking the button in column 2 raises "CB2".
        /// </summary>
        void _button_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_button.Checked)
            {
                OnButtonPressed("CB" + Col);
            }
            else
            {
                OnButtonPressed("UB" + Col);
            }
        }

        #region DrawShrunk
        protected override void DrawShrunk(System.Drawing.Graphics g, System.Drawing.Rectangle r, System.Drawing.Color c)
        {
        }
        #endregion

        #region Checked
        public bool Checked
        {
            get
            {
                return _button.Checked;
            }

            set
            {
                // This raises CheckedChanged, and with it "CB" or "UB", whenever the value
                // actually changes.
                _button.Checked = value;
            }
        }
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
    }
}
