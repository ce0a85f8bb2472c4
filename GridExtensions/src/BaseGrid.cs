/*
 * Extends the SourceGrid grid with a factory that builds the control for one device field in one
 * cell and records it in the grid's LinkedControls list with its row and column.
 * CreateExpandableControl picks a view class from the field, registers it, puts a text cell whose
 * view wraps the control, and hooks the control's Enter event so that focusing the control selects
 * its own cell. GetLinkedControl finds a registered control by position, and ClearControls empties
 * the list. IsRechangingSelection is true only while that Enter handler is changing the selection.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization.Formatters;
using System.Text.RegularExpressions;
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
    public class BaseGrid : SourceGrid.Grid
    {
        /// <summary>
        /// Set only inside the Enter handler below, so selection code can tell a selection made
        /// from a control apart from one made by the user in the grid.
        /// </summary>
        protected bool IsRechangingSelection { get; set; }

        /// <summary>
        /// Walks LinkedControls in order and returns the first entry at (row, col), or null when
        /// nothing is registered there.
        /// </summary>
        public LinkedControlValue GetLinkedControl(int row, int col)
        {
            foreach (LinkedControlValue Linked in this.LinkedControls)
            {
                Position p = Linked.Position;
                if ((p.Row == row) && (Linked.Position.Column == col))
                {
                    return Linked;
                }
            }
            return null;
        }

        public void ClearControls()
        {
            // After this, GetLinkedControl returns null for every position until controls are
            // created again.
            this.LinkedControls.Clear();
        }

        public ExpandableView CreateExpandableControl(IAQ cub, IAQ.Fields field, int row, int col)
        {
            ExpandableView control;

            // Any field without a dedicated view falls back to a plain ExpandableView that
            // receives the field as passed.
            switch (field)
            {
                case IAQ.Fields.Wireless:
                    control = new WirelessStatus(this, cub, row, col);
                    break;
                case IAQ.Fields.LogControl:
                    control = new LogControlView(this, cub, row, col);
                    break;

                case IAQ.Fields.Archives:
                    control = new ArchiveDataView(this, cub, row, col);
                    break;

                case IAQ.Fields.RadioButton:
                    control = new RadioButtonView(this, cub, row, col);
                    break;

                case IAQ.Fields.BatteryState:
                    control = new BattStatus(this, cub, row, col);
                    break;

                case IAQ.Fields.State:
                    control = new CubStatus(this, cub, row, col);
                    break;

                case IAQ.Fields.Group:
                    control = new GroupView(this, cub, row, col);
                    break;

                case IAQ.Fields.Calibrate:
                    control = new CalibrateView(this, cub, row, col);
                    break;

                case IAQ.Fields.Bump:
                    control = new BumpView(this, cub, row, col);
                    break;

                case IAQ.Fields.Name:
                    control = new SerialNoView(this, cub, row, col);
                    break;

                // Both firmware fields share FirmwareView, and IsRadio tells them apart.
                case IAQ.Fields.Firmware:
                    control = new FirmwareView(this, cub, row, col);
                    ((FirmwareView)control).IsRadio = false;
                    break;

                case IAQ.Fields.RadioFirmware:
                    control = new FirmwareView(this, cub, row, col);
                    ((FirmwareView)control).IsRadio = true;
                    // Only the radio case sets TheField explicitly, here to RadioFirmware.
                    control.TheField = IAQ.Fields.RadioFirmware;
                    break;

                case IAQ.Fields.StartStopTime:
                    control = new DatalogView(this, cub, row, col);
                    break;
                default:
                    control = new ExpandableView(this, cub, field, row, col);
                    break;
            }


            // Entries are appended. If the same position is created twice, the older entry stays
            // first in the list and GetLinkedControl keeps returning it.
            this.LinkedControls.Add(
                new LinkedControlValue(
                    control,
                    new Position(row, col)
                ));

            // The cell text is the control's text at creation time. The view attached next wraps
            // the control and uses the grid's font.
            this[row, col] = new SourceGrid.Cells.Cell(control.Text);
            this[row, col].View = new ExpandableCellView(control, this.Font);

            // Entering the control clears the grid selection and selects the control's own cell.
            // The flag is raised around the change so selection handlers can skip it.
            control.Enter += (object sender, System.EventArgs e) =>
            {
                IsRechangingSelection = true;
                ExpandableView cv = (ExpandableView)sender;
                Selection.ResetSelection(false);
                Selection.SelectCell(new Position(cv.Row, cv.Col), true);
                IsRechangingSelection = false;
            };

            return control;
        }
    }
}
