/*
 * Shows the archives loaded from disk as a grid, one row per archive with date, group, a button
 * view and file size, and turns presses of those buttons into dialogs, deletions or events. The
 * constructor builds the header, Refresh reloads _archive and rebuilds the rows, and
 * ArchiveGrid_ButtonEvent reads from both _archive and the grid cells. Grid row r maps to
 * _archive.Info[r - 1] because row 0 is the fixed header, so Refresh must run before a button
 * event can find its archive.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GridExtensions;
using IAQDevice;
using Language;
using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Selection;
using Utilities;
using Font = System.Drawing.Font;

namespace IAQUI
{
    public partial class ArchiveGrid : UserControl
    {
        /// <summary>
        /// Archive set from the latest Refresh; it is null until Refresh first runs and is replaced
        /// by a new instance on each call.
        /// </summary>
        Archives _archive;

        public ArchiveGrid()
        {
            InitializeComponent();
            InitGrid();
        }

        /// <summary>
        /// Builds the single header row over five columns; column 0 gets zero width and is hidden,
        /// which leaves date, group, data and file size visible.
        /// </summary>
        void InitGrid()
        {
            grid1.ColumnsCount = 5;
            grid1.RowsCount = 1;

            grid1[0, 0] = new SourceGrid.Cells.ColumnHeader("HiddenFilename");
            grid1[0, 1] = new SourceGrid.Cells.ColumnHeader(Language.Language.Date);
            grid1[0, 2] = new SourceGrid.Cells.ColumnHeader(Language.Language.Group);
            grid1[0, 3] = new SourceGrid.Cells.ColumnHeader(Language.Language.Data);
            grid1[0, 4] = new SourceGrid.Cells.ColumnHeader(Language.Language.FileSize);

            grid1.FixedRows = 1;
            grid1.Columns[0].Width = 0;
            grid1.Columns.HideColumn(0);

            grid1.SelectionMode = GridSelectionMode.Cell;
            grid1.AutoStretchColumnsToFitWidth = true;
            grid1.AutoSizeCells();

            grid1.BorderStyle = BorderStyle.None;
            grid1.EnableSort = false;
            grid1.BackColor = Color.White;

            // The border is set to zero width and the back colour to alpha 0, so the selected cell
            // shows no visible highlight.
            var border = ((SourceGrid.Selection.SelectionBase)grid1.Selection).Border;
            border.SetWidth(0);
            ((SourceGrid.Selection.SelectionBase)grid1.Selection).Border = border;
            ((SourceGrid.Selection.SelectionBase)grid1.Selection).BackColor = Color.FromArgb(0, Color.Black);
            // Linked controls are child controls rather than drawn cells, so they are shown or
            // hidden by hand as the grid scrolls. A control stays visible only when its row number
            // is above the scroll value: with value 2, the controls in rows 1 and 2 are hidden and
            // row 3 is the first shown.
            grid1.VScrollBar.ValueChanged += (sender, valueChangedEventArgs) =>
            {
                foreach (var c in grid1.LinkedControls)
                {
                    c.Control.Visible = c.Position.Row > grid1.VScrollBar.Value;
                }
                // When the active cell has scrolled out of view, every linked row is deselected
                // and the first visible data row, scroll value plus one, is selected.
                var active = grid1.Selection.ActivePosition;
                if (active.Row <= grid1.VScrollBar.Value)
                {
                    foreach (var c in grid1.LinkedControls)
                        grid1.Selection.SelectRow(c.Position.Row, false);
                    grid1.Selection.SelectRow(grid1.VScrollBar.Value + 1, true);
                }
            };
        }

        /// <summary>
        /// Discards the old linked controls and archive, reloads from disk and rebuilds one row per
        /// entry, so row numbers are reassigned on every call. With three archives the grid gets
        /// four rows: the header plus rows 1 to 3.
        /// </summary>
        public void Refresh()
        {
            grid1.ClearControls();
            _archive = new IAQDevice.Archives();
            _archive.LoadFromDisk();
            
            grid1.Redim(_archive.Info.Count + 1, 5);
            var r = 1;

            foreach (var i in _archive.Info)
            {
                grid1[r, 0] = new Cell(0);
                grid1[r, 1] = new Cell(StringUtils.FormatDateTime(i.Date));
                grid1[r, 2] = new Cell(i.Group);
                // Column 3 holds a button view instead of a plain cell; its presses reach
                // ArchiveGrid_ButtonEvent as text that carries this row number.
                grid1.CreateExpandableControl(null, IAQ.Fields.Interval, r, 3);
                var lcv = grid1.GetLinkedControl(r, 3);
                if (lcv != null)
                     ((ButtonExpandableView) lcv.Control).ButtonEvent += ArchiveGrid_ButtonEvent;

                grid1[r, 4] = new Cell(i.FileSizeAsString());
                r++;
            }
            grid1.AutoStretchColumnsToFitWidth = true;
            grid1.AutoSizeCells();
            grid1.Refresh();
        }


        public delegate void LogGroupEventHandler(string title, List<IPlottableItem> items);
        public event LogGroupEventHandler LogGroupEvent;
        /// <summary>
        /// MapGroupEvent passes an empty filename, the group text and all of the archive's items,
        /// with no selection dialog.
        /// </summary>
        public delegate void MapGroupEventHandler(string filename,string group, List<IPlottableItem> items);
        public event MapGroupEventHandler MapGroupEvent;
        /// <summary>
        /// The text is a command name followed directly by the grid row number. The grid row is one
        /// more than the archive index, hence the repeated row - 1. Parse errors and bad indices
        /// end in the outer catch and are logged.
        /// </summary>
        void ArchiveGrid_ButtonEvent(IAQDevice.IAQ cub, string text)
        {
            try
            {
                // MultiExport is 11 characters, so MultiExport3 gives row 3 and archive index 2.
                // The user picks items, then a file, and only then is the CSV written.
                if (text.StartsWith("MultiExport"))
                {
                    var fds = new frmDataSelection();
                    fds.OneColumnOnly = false;
                    var row = Int32.Parse(text.Substring(11));
                    fds.Items = _archive.Info[row - 1].Corvi.ConvertAll<IPlottableItem>(x => x);
                    if (DialogResult.OK == fds.ShowDialog(this))
                    {
                        var sr = new SaveFileDialog();
                        sr.DefaultExt = ".csv";
                        // The suggested name is the group text from column 2, a space, today's
                        // date as day-month-year, then .csv.
                        sr.FileName = (string)grid1[row, 2].Value + " " + DateTime.Now.ToString("dd-MM-yyyy") + ".csv";
                        sr.Title = Language.Language.ExportToCSV;
                        if (DialogResult.OK == sr.ShowDialog(this))
                        {
                            // Export errors are shown in a message box as well as logged; errors
                            // before this point reach only the outer log.
                            try
                            {
                                ExportUtilities.ExportGroupCSV(sr.FileName, fds.Items);
                            }
                            catch (Exception ex)
                            {
                                log.Error("Problem in multiexport " + ex.Message);
                                CubMessageBox.Show(ex.Message, Language.Language.ExportToCSV, MessageBoxButtons.OK);
                            }

                        }
                    }
                    }
                    else if (text.StartsWith("MultiData"))
                    {
                        var fds = new frmDataSelection();
                        fds.OneColumnOnly = false;
                        var row = Int32.Parse(text.Substring(9));
                        fds.Items = _archive.Info[row - 1].Corvi.ConvertAll<IPlottableItem>(x => x);
                        if (DialogResult.OK == fds.ShowDialog(this))
                        {
                            if (LogGroupEvent != null)
                            {
                                LogGroupEvent("Group " + grid1[row, 2].Value, fds.Items);
                            }
                        }
                    }
               
                    else if (text.StartsWith("MultiBin"))
                    {
                        // Confirmation comes before parsing; deleting index row - 1 and then
                        // calling Refresh reloads from disk, so later archives move up one row.
                        if (DialogResult.Yes ==
                            CubMessageBox.Show(Language.Language.ConfirmDelete, Language.Language.DeleteTitle,
                                MessageBoxButtons.YesNo))
                        {
                            var row = Int32.Parse(text.Substring(8));
                            _archive.Delete(row - 1);
                            Refresh();
                        }
                    }
                    else if (text.StartsWith("MultiMap"))
                    {
                        // Without a subscriber nothing is parsed or converted.
                        if (MapGroupEvent != null)
                        {
                            var row = Int32.Parse(text.Substring(8));
                            var items = _archive.Info[row - 1].Corvi.ConvertAll<IPlottableItem>(x => x);
                            MapGroupEvent(string.Empty, (string)grid1[row, 2].Value, items);
                        }
                    }
            }
            catch (Exception ex)
            {
                log.Error("Error handlign event: " + text + " : " + ex.Message);
            }

        }

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ArchiveGrid));
    }
    }
