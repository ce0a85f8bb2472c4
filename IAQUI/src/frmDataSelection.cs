/*
 * Shows one grid row per entry of Items, in the same order, so a row index is also an Items index.
 * The check-box columns colPID through colPressure have adjacent indices, and the loops here walk
 * that range. Edits are committed as soon as a box is clicked, so CellValueChanged fires right
 * away and can enforce OneColumnOnly across every row. OK checks the boxes, then writes them back
 * to Items.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IAQDevice;

namespace IAQUI
{
    /// <summary>
    /// Lists monitors (a group's, or the Items given) with a check box each for PID, temperature,
    /// humidity and pressure. OK sets the Plot flags of Items from the boxes; with nothing checked
    /// OK is refused. OneColumnOnly keeps the checks to one quantity.
    /// </summary>
    public partial class frmDataSelection : Form
    {
        public bool OneColumnOnly { get; set; }

        public List<IPlottableItem> Items { get; set; }

        public frmDataSelection()
        {
            InitializeComponent();
            this.Text = Language.Language.Data;
            colName.HeaderText = Language.Language.Name;
            colPID.HeaderText = Language.Language.PID;
            colTemperature.HeaderText = Language.Language.Temperature;
            colHumidity.HeaderText = Language.Language.Humidity;
            colPressure.HeaderText = Language.Language.Pressure;
            btnOK.Text = Language.Language.OK;
            btnCancel.Text = Language.Language.Cancel;
            Items = new List<IPlottableItem>();
        }

        /// <summary>
        /// The grid is filled on Load from Items, so this must be called before the form loads.
        /// </summary>
        public void AssignGroup(string group)
        {
            Items = IAQs.Get().GetGroup(group).ConvertAll<IPlottableItem>(x => x);
        }

        private void frmDataSelection_Load(object sender, EventArgs e)
        {
            foreach (IPlottableItem item in Items)
                dgvItems.Rows.Add(item.NameOrId, item.PlotPID, item.PlotTemperature, item.PlotHumidity, item.PlotPressure);
        }

        private void dgvItems_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Without this commit, a check box cell reports its new value only after the user
            // leaves the cell.
            if (dgvItems.IsCurrentCellDirty)
                dgvItems.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void dgvItems_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header rows (index -1), the name column and unchecks are ignored. The cells this
            // handler clears return early here, so it does not recurse. Checking Humidity in any
            // row clears every PID, Temperature and Pressure box in all rows.
            if (!OneColumnOnly || e.RowIndex < 0 || e.ColumnIndex < colPID.Index || !IsChecked(e.RowIndex, e.ColumnIndex))
                return;
            foreach (DataGridViewRow row in dgvItems.Rows)
                for (int c = colPID.Index; c <= colPressure.Index; c++)
                    if (c != e.ColumnIndex && IsChecked(row.Index, c))
                        row.Cells[c].Value = false;
        }

        private bool IsChecked(int row, int col)
        {
            // An unset cell holds null; true.Equals returns false for null or any non-bool value.
            return true.Equals(dgvItems.Rows[row].Cells[col].Value);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            dgvItems.EndEdit();
            bool any = false;
            // Items.Count equals the row count because rows are added only from Items.
            for (int r = 0; r < Items.Count; r++)
                for (int c = colPID.Index; c <= colPressure.Index; c++)
                    any |= IsChecked(r, c);
            if (!any)
            {
                CubMessageBox.Show(Language.Language.confirm_data, this.Text, MessageBoxButtons.OK);
                return;
            }
            // Flags are written only after the check passes, so a refused OK leaves Items
            // unchanged.
            for (int r = 0; r < Items.Count; r++)
            {
                Items[r].PlotPID = IsChecked(r, colPID.Index);
                Items[r].PlotTemperature = IsChecked(r, colTemperature.Index);
                Items[r].PlotHumidity = IsChecked(r, colHumidity.Index);
                Items[r].PlotPressure = IsChecked(r, colPressure.Index);
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}
