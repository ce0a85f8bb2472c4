/*
 * Grid cell controller that edits a device's name in place. Before editing, it looks up the device
 * by the serial number in column 0 of the edited row and cancels if that device is absent. After
 * editing, it writes a changed, non-empty name to a present device and refreshes the grid.
 */
using System;
using SourceGrid.Cells.Controllers;
using SourceGrid;
using IAQDevice;

namespace GridExtensions {
    public class NameChangedController : ControllerBase {
        protected SourceGrid.Grid _grid;
        public int Row { get; set; }
        public int Col { get; set; }
        IAQ _cub;

        public NameChangedController(Grid grid, int row, int col) {
            _grid = grid;
            Row=row;
            Col = col;
        }

        /// <summary>
        /// The cast throws if column 0 holds a non-string value.
        /// </summary>
        IAQ GetCub() {
            string serial = (string)_grid[Row, 0].Value; 
            return IAQs.Get().GetIAQ(serial);           // rowind is 0 based, and uses the serial number as a key.
        }

        public override void OnValueChanged(CellContext sender, EventArgs e) {
            base.OnValueChanged(sender, e);        
        }



        public override void OnEditEnded(CellContext sender, EventArgs e) {
            base.OnEditEnded(sender, e);

            Row = sender.Position.Row;
            Col = sender.Position.Column;
            _cub = GetCub();

            if(_cub != null) {
                // Only a present device with a different, non-empty name is written, so unchanged
                // or cleared edits skip the device write.
                if(_cub.Present && _cub.Name != (string)sender.Value && !string.IsNullOrEmpty(sender.Value as string)) {
                    _cub.Name = (string)sender.Value;
                    _cub.WriteConfig(false);
                }
                _grid.Refresh();           // makes sure grid is updated
            }
        }


        public override void OnEditStarting(SourceGrid.CellContext sender, System.ComponentModel.CancelEventArgs e) {
            base.OnEditStarting(sender, e);
            Row = sender.Position.Row;
            Col = sender.Position.Column;

            _cub = GetCub();

            // A serial with no matching device leaves Cancel untouched, so editing proceeds.
            if(_cub != null) {
                if(_cub.Present) {
                    e.Cancel = false;
                }
                else {
                    e.Cancel = true;
                }
            }
        }
    }
}
