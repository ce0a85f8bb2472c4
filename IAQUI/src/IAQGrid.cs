/*
 * A Windows Forms user control that shows one grid row per IAQ monitor held by the IAQs singleton,
 * with one column per ColumnTypes value and a linked expandable control in each visible cell that
 * draws the monitor's state and raises its button clicks. Initialise fills the rows, starts a
 * one-second timer that polls every monitor, and subscribes to arrival and departure events; these
 * and the per-monitor group, presence and network events are moved onto the UI thread with Invoke
 * before they touch the grid. A monitor's GridRow leads from the device to its row, and the hidden
 * serial column leads back; SortGrid reorders rows by that column, then rewrites GridRow and
 * rebinds the linked controls so both links agree again. Button clicks reach CubGrid_ButtonEvent,
 * which runs dialogs, logging, download, calibration and upgrade steps, or hands the request to
 * the host through the public events. _SyncLock is taken around changes to the row layout.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Configuration;
using GridExtensions;
using IAQDevice;
using Upgrade;

namespace IAQUI
{
    public class IAQGrid : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The grid that fills the control; row 0 holds the column headers and each later row one
        /// monitor.
        /// </summary>
        private GridExtensions.BaseGrid grid1;

        /// <summary>
        /// True keeps every data row at height 40; false gives height 0 to rows whose monitor is
        /// neither present nor present via radio. It starts true, and only RefreshGrid changes it.
        /// </summary>
        bool _showingAll = true;
        static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(IAQGrid));
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread. It stays disabled until Initialise
        /// sets a 1000 ms interval and enables it, and Close disables it again.
        /// </summary>
        System.Windows.Forms.Timer _timer = new Timer();
        /// <summary>
        /// Guards changes to the grid's rows and linked controls. C# lock is re-entrant on one
        /// thread, so a handler that runs inside a locked method and locks again does not block.
        /// </summary>
        object _SyncLock;
        /// <summary>
        /// Set true only around a frmRadioUpgrader Start call; while it is true, each timer tick
        /// returns without refreshing any monitor.
        /// </summary>
        bool _inhibit_refresh = false;
        /// <summary>
        /// Incremented on every tick that is not suppressed, reset to 0 in Initialise and set to 20
        /// whenever a monitor arrives.
        /// </summary>
        int _refresh_counter = 0;

        #region Designer

        /// <summary>
        /// Disposes the designer container. The polling timer is created outside that container, so
        /// Close is what stops it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: the grid fills the control, selects whole rows and optimises cells per
        /// row. Initialise later overrides some of these settings, EnableSort among them.
        /// </summary>
        private void InitializeComponent()
        {
            this.grid1 = new GridExtensions.BaseGrid();
            this.SuspendLayout();
            // 
            // grid1
            // 
            this.grid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid1.EnableSort = true;
            this.grid1.Location = new System.Drawing.Point(0, 0);
            this.grid1.Name = "grid1";
            this.grid1.OptimizeMode = SourceGrid.CellOptimizeMode.ForRows;
            this.grid1.SelectionMode = SourceGrid.GridSelectionMode.Row;
            this.grid1.Size = new System.Drawing.Size(582, 390);
            this.grid1.TabIndex = 0;
            this.grid1.TabStop = true;
            this.grid1.ToolTipText = "";
            // 
            // IAQGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid1);
            this.Name = "CubGrid";
            this.Size = new System.Drawing.Size(582, 390);
            this.ResumeLayout(false);
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Builds only the header row, with one column per ColumnTypes value (nine) and each header
        /// cell placed at its enum index; data rows wait for Initialise.
        /// </summary>
        public IAQGrid()
        {
            InitializeComponent();
            log.Debug("Loading IAQGrid control");
            _SyncLock = new object();
            lock (_SyncLock)
            {
                // One row only: row 0 is the header, so data rows start at 1 everywhere else in
                // this class.
                this.grid1.Redim(1, Enum.GetValues(typeof(ColumnTypes)).Length);
                // The serial column gets a literal header; Initialise sets its width to 0 and
                // hides it.
                this.grid1[0, (int)ColumnTypes.HiddenSerial] = new SourceGrid.Cells.ColumnHeader("HiddenSerial");
                this.grid1[0, (int)ColumnTypes.Status] = new SourceGrid.Cells.ColumnHeader(Language.Language.Status);
                this.grid1[0, (int)ColumnTypes.Name] = new SourceGrid.Cells.ColumnHeader(Language.Language.Name);
                this.grid1[0, (int)ColumnTypes.Group] = new SourceGrid.Cells.ColumnHeader(Language.Language.Group);
                this.grid1[0, (int)ColumnTypes.Datalog] = new SourceGrid.Cells.ColumnHeader(Language.Language.Data);
                this.grid1[0, (int)ColumnTypes.LogControl] = new SourceGrid.Cells.ColumnHeader(Language.Language.Datalog);
                this.grid1[0, (int)ColumnTypes.Wireless] = new SourceGrid.Cells.ColumnHeader(Language.Language.Wireless);
                this.grid1[0, (int)ColumnTypes.Calibration] = new SourceGrid.Cells.ColumnHeader(Language.Language.Calibration);
                this.grid1[0, (int)ColumnTypes.Firmware] = new SourceGrid.Cells.ColumnHeader(Language.Language.Firmware);
            }

            grid1.MouseClick += grid1_MouseClick;
            // The timer stays off until Initialise has attached its Tick handler.
            _timer.Enabled = false;
        }
        #endregion


        private void grid1_MouseClick(object sender, MouseEventArgs e)
        {
        }
        /// <summary>
        /// Sizes the grid for all known monitors, adds each one, then attaches the grid, scroll and
        /// timer handlers, subscribes to the IAQs events and starts them. Every call subscribes all
        /// the handlers again, so call it once.
        /// </summary>
        public void Initialise()
        {
            lock (_SyncLock)
            {
                IAQs cubs = IAQs.Get();

                // Rows are the monitor count plus one for the header; for example, 4 monitors give
                // rows 0 to 4, and the loop below fills rows 1 to 4 in list order.
                this.grid1.Redim(cubs.TheIAQs.Count + 1, Enum.GetValues(typeof(ColumnTypes)).Length);
                int row = 1;
                foreach (IAQ cub in cubs.TheIAQs)
                {
                    AddCub(cub, row);
                    row++;
                }

                // Keeps row 0 as a fixed header row.
                this.grid1.FixedRows = 1;

                // Width 0 plus HideColumn keeps the serial out of sight while sorting and row
                // lookup can still read it.
                this.grid1.Columns[(int)ColumnTypes.HiddenSerial].Width = 0;
                this.grid1.Columns.HideColumn((int)ColumnTypes.HiddenSerial);

                this.grid1.SelectionMode = SourceGrid.GridSelectionMode.Row;
                this.grid1.SortedRangeRows += grid1_SortedRangeRows;
                this.grid1.SortingRangeRows += grid1_SortingRangeRows;



                this.grid1.AutoStretchColumnsToFitWidth = true;
                this.grid1.AutoSizeCells();
                this.grid1.BorderStyle = System.Windows.Forms.BorderStyle.None;
                // Header-click sorting is turned off here; rows are ordered only through SortGrid.
                this.grid1.EnableSort = false;
                this.grid1.BackColor = System.Drawing.Color.White;
                // A border width of 0 and a fully transparent back colour make the row selection
                // invisible. The border value is read, changed and then assigned back to the
                // selection.
                DevAge.Drawing.RectangleBorder rectBorder = (this.grid1.Selection as SourceGrid.Selection.SelectionBase).Border;
                rectBorder.SetWidth(0);
                (this.grid1.Selection as SourceGrid.Selection.SelectionBase).Border = rectBorder;
                (this.grid1.Selection as SourceGrid.Selection.SelectionBase).BackColor = System.Drawing.Color.FromArgb(0, System.Drawing.Color.Black);

                //handle all the pseudo scrolling (hidden rows) events by checking the visible property manually
                this.grid1.VScrollBar.ValueChanged += (sender, valueChangedEventArgs) =>
                {
                    // A linked control is shown only when its row is greater than the scroll
                    // value; for example, with Value 3 the controls on rows 1 to 3 hide and those
                    // from row 4 on show.
                    IList<SourceGrid.LinkedControlValue> linkedControls = this.grid1.LinkedControls;
                    foreach (SourceGrid.LinkedControlValue linkedValue in linkedControls)
                        linkedValue.Control.Visible = linkedValue.Position.Row > this.grid1.VScrollBar.Value;

                    //move selection if top row is hidden
                    SourceGrid.Position position = this.grid1.Selection.ActivePosition;
                    // If the active row has scrolled out of view, every row that holds a linked
                    // control is deselected and row Value + 1 is selected; with Value 3 that is
                    // row 4.
                    if (position.Row <= this.grid1.VScrollBar.Value)
                    {
                        IsRechangingSelection = false;

                        foreach (SourceGrid.LinkedControlValue linkedValue in linkedControls)
                            this.grid1.Selection.SelectRow(linkedValue.Position.Row, false);

                        IsRechangingSelection = true;
                        this.grid1.Selection.SelectRow(this.grid1.VScrollBar.Value + 1, true);
                    }
                };


                // Applies the same visibility rule when the scroll bar's size changes. When the
                // grid shows no vertical scroll bar, every control is shown, so none stays hidden
                // from an earlier scroll position.
                this.grid1.VScrollBar.SizeChanged += (sender, e) =>
                {
                    //pseudo scrolling uses visible property to look like its hiding
                    if (this.grid1.VScrollBarVisible)
                    {
                        foreach (SourceGrid.LinkedControlValue linkedValue in this.grid1.LinkedControls)
                            linkedValue.Control.Visible = linkedValue.Position.Row > this.grid1.VScrollBar.Value;
                    }
                    else
                    {
                        //quick and dirty show all
                        foreach (SourceGrid.LinkedControlValue linkedValue in this.grid1.LinkedControls)
                            linkedValue.Control.Visible = true;
                    }
                };

                // The timer restarts at 1000 ms with the counter at 0. Because a Windows Forms
                // timer ticks on the UI thread, ticks begin only once control returns to the
                // message loop.
                this._refresh_counter = 0;
                this._timer.Interval = 1000;
                this._timer.Tick += _timer_Tick;
                this._timer.Enabled = true;

                // The handler is subscribed before Start runs, so events raised once Start begins
                // reach the grid.
                cubs.IAQEvent += cubs_CubEvent;
                cubs.Start();
            }
            // These run after the lock is released: rows are ordered by the hidden serial column,
            // then given heights for the current mode.
            this.SortGrid();
            this.SetRowHeights();
        }

        /// <summary>
        /// Stops only the polling timer; event subscriptions stay in place.
        /// </summary>
        public void Close()
        {
            _timer.Enabled = false;
        }

        private void grid1_SortingRangeRows(object sender, SourceGrid.SortRangeRowsEventArgs e)
        {
        }

        /// <summary>
        /// Height 0 is how a row is hidden in connected-only mode. For example, a monitor with
        /// Present and PresentViaRadio both false gets 0, while one present only by radio stays at
        /// 40. A serial that matches no monitor also keeps 40.
        /// </summary>
        public void SetRowHeights()
        {
            if (_showingAll)
            {
				for (int i = 1; i < this.grid1.RowsCount; i++)
				{
					this.grid1.Rows[i].Height = 40;
				}
            }
            else
            {
				for (int i = 1; i < this.grid1.RowsCount; i++)
				{
                    // The serial is read from the hidden column, so the lookup follows the row
                    // even after sorting has moved it.
                    string serial = (string)this.grid1[i,(int)ColumnTypes.HiddenSerial].Value;

                    IAQ iaq = IAQs.Get().GetIAQ(serial);
					if (iaq != null && !iaq.Present && !iaq.PresentViaRadio)
					{
						this.grid1.Rows[i].Height = 0;
					}
					else
					{
						this.grid1.Rows[i].Height = 40;
					}
				}
			}
            this.grid1.AutoSizeCells();
        }
        /// <summary>
        /// The mode RefreshGrid last set: true for every known monitor, false for the connected ones.
        /// </summary>
        public bool ShowingAll { get { return _showingAll; } }

        /// <summary>
        /// A change of mode only recomputes the row heights. Calling with the current mode instead
        /// refreshes each row's name cell and firmware control.
        /// </summary>
        public void RefreshGrid(bool all)
        {
            lock (_SyncLock)
            {
                if (_showingAll != all)
                {
                    _showingAll = all;
                    this.SetRowHeights();
                }
                else
                {
                    IAQs cubs = IAQs.Get();
                    foreach (IAQ cub in cubs.TheIAQs)
                    {
                        // A GridRow above 0 means the monitor has a data row, since row 0 is the
                        // header.
                        int row = this.FindCubRow(cub);
                        if (row > 0)
                        {
                            this.grid1[row, (int)ColumnTypes.Name].Value = cub.Name;
                            this.UpdateStation(cub, (int)ColumnTypes.Firmware);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread once a second. Only monitors whose Refresh returns true get their
        /// firmware cell redrawn, and the interval is set back to 1000 ms at the end.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {
            if (_inhibit_refresh)
                return;

            _refresh_counter++;
            IAQs cubs = IAQs.Get();
            foreach (IAQ cub in cubs.TheIAQs)
            {
                if (cub.Refresh())
                    UpdateStation(cub,(int)ColumnTypes.Firmware);
            }
            _timer.Interval = 1000;
        }

        #region Events


        /// <summary>
        /// May run on another thread; it only logs and passes the event to HandleCubEvent, which
        /// moves it to the UI thread.
        /// </summary>
        private void cubs_CubEvent(IAQEventArgs args)
        {
            log.Debug("IAQ Event");
            this.HandleCubEvent(args);
        }

        private delegate void HandleCubEventDelegate(IAQEventArgs args);
        /// <summary>
        /// Invoke blocks the raising thread until the UI thread has handled the event, and the
        /// early return stops the handler running twice. Actions other than Arrived and Departed
        /// are ignored.
        /// </summary>
        private void HandleCubEvent(IAQEventArgs args)
        {
            if (this.InvokeRequired)
            {
                HandleCubEventDelegate aDel = new HandleCubEventDelegate(HandleCubEvent);
                this.Invoke(aDel, new object[] { args });
                return;
            }
            log.Debug("HandleCubEvent");
            switch (args.TheAction)
            {
                case IAQEventArgs.Action.Arrived:
                    this.HandleCubArrived(args.TheIAQ);
                    break;
                case IAQEventArgs.Action.Departed:
                    this.HandleCubDeparted(args.TheIAQ, args.PortOpen);
                    break;
            }
        }

        /// <summary>
        /// The steps run in order. The version check can stop everything before a row exists; then
        /// the row is refreshed or added under the lock; then come the master offer, the group
        /// subscription, sorting and heights; last come the network handlers and the automatic
        /// download for present monitors.
        /// </summary>
        private void HandleCubArrived(IAQ cub)
        {
            try
            {
                //check the version to make sure has correct upgrade support
                Version required = cub.Connection.ReadPCVersion();
                Version thisapp = Assembly.GetEntryAssembly().GetName().Version;
                if (thisapp < required)
                {
                    CubMessageBox.Show(Language.Language.OldVersionNeedsUpgrade + Environment.NewLine + Language.Language.PleaseUpgrade);
                    return;
                }
            }
            catch (Exception e)
            {
                log.Debug("Failed to read req'd version " + e.Message);
            }

            lock (_SyncLock)
            {
                // A monitor that already has a row is redrawn in place across every visible
                // column; column index 0, the hidden serial, is skipped.
                int row = this.FindCubRow(cub);
                if (row > 0)
                {
                    log.Debug("CubArrived on row " + row);
                    for (int i = 1; i < Enum.GetValues(typeof(ColumnTypes)).Length; i++)
                    {
                        SourceGrid.LinkedControlValue packed = grid1.GetLinkedControl(row, i);
                        if (packed != null)
                        {
                            if (packed.Control is GridExtensions.ExpandableView)
                                (packed.Control as GridExtensions.ExpandableView).SetText();
                            packed.Control.Refresh();
                        }
                    }
                }
                else
                {
                    // A new monitor goes on a new last row. Rows.Count before the Redim is its
                    // index: for example, 5 rows (the header plus four) put it on row 5.
                    row = this.grid1.Rows.Count;
                    this.grid1.Redim(row + 1, Enum.GetValues(typeof(ColumnTypes)).Length);
                    this.AddCub(cub, row);
                    this.grid1.AutoStretchColumnsToFitWidth = true;
                }
            }

            // The offer is made only for a present non-master monitor whose group has no master
            // and is not "CAL". Accepting makes it master and not stand-alone, and writes its
            // config.
            if (!cub.IsMaster && cub.Present)
            {
                bool has_master = IAQs.Get().HasGroupAMaster(cub.Group);
                if (!has_master && !"CAL".Equals(cub.Group))
                {
                    if (System.Windows.Forms.DialogResult.Yes == CubMessageBox.Show(
                            Language.Language.MakeMeMaster,
                            Language.Language.MakeMeMasterTitle,
                            System.Windows.Forms.MessageBoxButtons.YesNo))
                    {
                        cub.IsStandAlone = false;
                        cub.IsMaster = true;
                        cub.WriteConfig(true);
                    }
                }
            }

            // Subscribed on every arrival; HandleCubDeparted removes it for monitors that have a
            // row.
            cub.GroupChanged += cub_GroupChanged;
            // Sorting may move the new or refreshed row, so it runs before the heights are
            // applied.
            SortGrid();
            this.SetRowHeights();

            if (cub.Present)
            {
                // Only a master raises the network map and table events that fill the wireless
                // column. Each handler is removed before it is added, so a master that arrives
                // again keeps one of each.
                if (cub.IsMaster)
                {
                    cub.NetworkEvent -= cub_NetworkEvent;
                    cub.NetworkEvent += cub_NetworkEvent;
                    cub.NetworkTable -= cub_NetworkTable;
                    cub.NetworkTable += cub_NetworkTable;
                }

                // Every present monitor downloads automatically, except that only masters do when
                // the three-sensor feature is on. For a master, AutoDownload reloads its whole
                // group.
                if (!SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.FeatureThreeSensors) || cub.IsMaster)
                {
                    AutoDownload(cub, false, false);
                }
            }
            this._timer.Interval = 1000;
            this._refresh_counter = 20;
        }


        private delegate void HandleNetworkTableDelegate(IAQ corvus);
        /// <summary>
        /// After moving to the UI thread, redraws the wireless cell of the master that raised the
        /// table event.
        /// </summary>
        private void cub_NetworkTable(IAQ corvus)
        {
            if (this.InvokeRequired)
            {
                HandleNetworkTableDelegate aDel = new HandleNetworkTableDelegate(cub_NetworkTable);
                this.Invoke(aDel, new object[] { corvus });
                return;
            }
            this.UpdateStation(corvus, (int)ColumnTypes.Wireless);
        }

        private delegate void HandleNetworkEventDelegate(IAQ corvus, NetworkMapEntry ned);
        /// <summary>
        /// The entry's uid is looked up among known monitors. A known monitor has its wireless cell
        /// redrawn; an unknown uid is passed to IAQs.IAQArrived together with the master. The
        /// master's own wireless cell is redrawn in both cases.
        /// </summary>
        private void cub_NetworkEvent(IAQ corvus, NetworkMapEntry ned)
        {
            if (this.InvokeRequired)
            {
                HandleNetworkEventDelegate aDel = new HandleNetworkEventDelegate(cub_NetworkEvent);
                this.Invoke(aDel, new object[] { corvus, ned });
                return;
            }
            string uid = ned.GetUid();
            IAQ cub = IAQs.Get().GetIAQ(uid);
            if (cub != null)
            {
                UpdateStation(cub,(int)ColumnTypes.Wireless);
            }
            else
            {
                IAQs.Get().IAQArrived(corvus, uid);
            }
            UpdateStation(corvus, (int)ColumnTypes.Wireless);

        }

        private delegate void GroupChangedDelegate(IAQ cub, string group);
        /// <summary>
        /// After moving to the UI thread, redraws the group cell, then resorts and reapplies
        /// heights because rows may have moved.
        /// </summary>
        private void cub_GroupChanged(IAQ cub, string group)
        {
            if (this.InvokeRequired)
            {
                GroupChangedDelegate aDel = new GroupChangedDelegate(cub_GroupChanged);
                this.Invoke(aDel, new object[] { cub, group });
                return;
            }
            UpdateStation(cub, (int)ColumnTypes.Group);
            SortGrid();
            this.SetRowHeights();
        }

        /// <summary>
        /// stopped becomes the dialog's WaitForTxfer and auto_close its AutoClose. The dialog
        /// appears only when StoreUsed is not 0, but the refresh below always runs: a master
        /// reloads its whole group through RefreshGroup, any other monitor loads its latest data,
        /// and the Datalog cell of each resulting monitor that has a row is redrawn under the lock.
        /// </summary>
        private bool AutoDownload(IAQ cub, bool stopped, bool auto_close)
        {
            try
            {
                StoreInfo info = cub.Connection.ReadStoreInfo();
                if (info.StoreUsed!=0)
                {
                    frmAutoDownload auto = new frmAutoDownload();
                    auto.AutoClose = auto_close;
                    auto.Device = cub.Connection;
                    auto.Config = cub.IAQConfig;
                    auto.IAQ = cub;
                    auto.WaitForTxfer = stopped;
                    // ShowDialog is modal, so the refresh below starts only after the download
                    // dialog closes.
                    auto.ShowDialog(this);
                }
                {
                    List<IAQ> cubs = new List<IAQ>();
                    if (cub.IsMaster)
                        cubs = IAQs.Get().RefreshGroup(cub.Group);
                    else
                    {
                        cub.LoadMostRecentData();
                        cubs.Add(cub);
                    }

                    lock (_SyncLock)
                    {
                        foreach (IAQ x in cubs)
                        {
                            int row = this.FindCubRow(x);
                            if (row > 0)
                            {
                                SourceGrid.LinkedControlValue packed = grid1.GetLinkedControl(row, (int)ColumnTypes.Datalog);
                                if (packed != null)
                                {
                                    if (packed.Control is GridExtensions.ExpandableView)
                                        (packed.Control as GridExtensions.ExpandableView).SetText();
                                    packed.Control.Refresh();
                                }
                            }
                        }
                    }
                }
                // Any failure from reading the store or loading data is logged, and no message is
                // shown. False tells the caller the store may not have been downloaded.
                return true;
            }
            catch (Exception e)
            {
                log.Error("Exception in ReadStoreInfo in AutoDownload: " + e.Message);
                return false;
            }

        }
        /// <summary>
        /// When PortOpen is true, the frmBadDisconnect dialog is shown before the row is touched.
        /// The row is kept rather than removed: its GroupChanged handler is dropped and its
        /// controls are redrawn.
        /// </summary>
        private void HandleCubDeparted(IAQ cub, bool PortOpen)
        {
            lock (_SyncLock)
            {

                if (PortOpen)
                {
                    frmBadDisconnect bad = new frmBadDisconnect();
                    bad.ShowDialog(this);
                }

                int row = this.FindCubRow(cub);
                if (row > 0)
                {
                    cub.GroupChanged -= cub_GroupChanged;
                    for (int i = 1; i < Enum.GetValues(typeof(ColumnTypes)).Length; i++)
                    {
                        SourceGrid.LinkedControlValue packed = grid1.GetLinkedControl(row, i);
                        if (packed != null)
                        {
                            if (packed.Control is GridExtensions.ExpandableView)
                                (packed.Control as GridExtensions.ExpandableView).SetText();
                            packed.Control.Refresh();
                        }
                    }
                }
                // In connected-only mode the departed row drops to height 0; in show-all mode it
                // keeps height 40.
                if (!_showingAll)
                    SetRowHeights();
                this.Refresh();
            }
        }
        /// <summary>
        /// Returns the row stored on the monitor itself. It is correct only because AddCub sets it
        /// and SortGrid rewrites it after sorting.
        /// </summary>
        private int FindCubRow(IAQ cub)
        {
            return cub.GridRow;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The caller must already have redimensioned the grid to include row. The row is recorded
        /// on the monitor first and the serial stored for the reverse lookup; then a linked control
        /// is created for each visible column, with its button clicks sent to CubGrid_ButtonEvent.
        /// </summary>
        private void AddCub(IAQ cub, int row)
        {
            grid1.FixedRows = 1;

            log.Debug("Adding Cub " + cub.SerialNo + " on row " + row);
            cub.GridRow = row;
            cub.PresentEvent += cub_PresentEvent;
            // This cell is the sort key and the only path from a row back to its monitor.
            this.grid1[row, (int)ColumnTypes.HiddenSerial] = new SourceGrid.Cells.Cell(cub.SerialNo);


			#region Gridview
			
			// Name
			grid1.CreateExpandableControl(cub, IAQ.Fields.Name, row, (int)ColumnTypes.Name);
			{
				// The cast depends on CreateExpandableControl having made a ButtonExpandableView;
				// a cell with no linked control is skipped.
				SourceGrid.LinkedControlValue packed = grid1.GetLinkedControl(row, (int)ColumnTypes.Name);
				if (packed != null)
				{
					 (packed.Control as ButtonExpandableView).ButtonEvent += CubGrid_ButtonEvent;
				}
			}
			// Group
			grid1.CreateExpandableControl(cub, IAQ.Fields.Group, row, (int)ColumnTypes.Group);
			{
				SourceGrid.LinkedControlValue packed = grid1.GetLinkedControl(row, (int)ColumnTypes.Group);
				if (packed != null)
				{
					 (packed.Control as ButtonExpandableView).ButtonEvent += CubGrid_ButtonEvent;
				}
			}
			// Status
			grid1.CreateExpandableControl(cub, IAQ.Fields.Status, row, (int)ColumnTypes.Status);
			{
				SourceGrid.LinkedControlValue packed = grid1.GetLinkedControl(row, (int)ColumnTypes.Status);
				if (packed != null)
				{
					 (packed.Control as ButtonExpandableView).ButtonEvent += CubGrid_ButtonEvent;
				}
			}
			// Calibration
			grid1.CreateExpandableControl(cub, IAQ.Fields.Calibration, row, (int)ColumnTypes.Calibration);
			{
				SourceGrid.LinkedControlValue packed = grid1.GetLinkedControl(row, (int)ColumnTypes.Calibration);
				if (packed != null)
				{
					 (packed.Control as ButtonExpandableView).ButtonEvent += CubGrid_ButtonEvent;
				}
			}
			// Log
			grid1.CreateExpandableControl(cub, IAQ.Fields.Log, row, (int)ColumnTypes.Datalog);
			{
				SourceGrid.LinkedControlValue packed = grid1.GetLinkedControl(row, (int)ColumnTypes.Datalog);
				if (packed != null)
				{
					 (packed.Control as ButtonExpandableView).ButtonEvent += CubGrid_ButtonEvent;
				}
			}
			// LogControl
			grid1.CreateExpandableControl(cub, IAQ.Fields.LogControl, row, (int)ColumnTypes.LogControl);
			{
				SourceGrid.LinkedControlValue packed = grid1.GetLinkedControl(row, (int)ColumnTypes.LogControl);
				if (packed != null)
				{
					 (packed.Control as ButtonExpandableView).ButtonEvent += CubGrid_ButtonEvent;
				}
			}
			// Radio
			grid1.CreateExpandableControl(cub, IAQ.Fields.Radio, row, (int)ColumnTypes.Wireless);
			{
				SourceGrid.LinkedControlValue packed = grid1.GetLinkedControl(row, (int)ColumnTypes.Wireless);
				if (packed != null)
				{
					 (packed.Control as ButtonExpandableView).ButtonEvent += CubGrid_ButtonEvent;
				}
			}
			// Firmware
			grid1.CreateExpandableControl(cub, IAQ.Fields.Firmware, row, (int)ColumnTypes.Firmware);
			{
				SourceGrid.LinkedControlValue packed = grid1.GetLinkedControl(row, (int)ColumnTypes.Firmware);
				if (packed != null)
				{
					 (packed.Control as ButtonExpandableView).ButtonEvent += CubGrid_ButtonEvent;
				}
			}
			#endregion
            cub.ProgressEvent += cub_ProgressEvent;
        }

        private delegate void HandlePresentEvent(bool present);
        /// <summary>
        /// The event carries no monitor, so the whole grid is resorted and its heights reapplied.
        /// In show-all mode a change of presence alters nothing, and the handler does nothing.
        /// </summary>
        private void cub_PresentEvent(bool present)
        {
            if (this.InvokeRequired)
            {
                HandlePresentEvent aDel = new HandlePresentEvent(cub_PresentEvent);
                this.Invoke(aDel, new object[] { present });
                return;
            }

            if (!this._showingAll)
            {
                SortGrid();
                this.SetRowHeights();
            }
        }

        private void cub_ProgressEvent(ProgressEventArgs args)
        {
        }
        #endregion

        #region Delegates and Events

        /// <summary>
        /// Raised by the "Config" button with the clicked monitor; HistoryButtonEvent uses the same
        /// signature for "History".
        /// </summary>
        public delegate void ConfigButtonEventHandler(IAQ cub);
        public event ConfigButtonEventHandler ConfigButtonEvent;

        public delegate void LogButtonEventHandler(IAQ cub, int run);
        public event LogButtonEventHandler LogButtonEvent;

        public event ConfigButtonEventHandler HistoryButtonEvent;

        /// <summary>
        /// Raised with a title and the items to plot; the title is "Corvus Group " plus the group,
        /// so group A gives "Corvus Group A".
        /// </summary>
        public delegate void LogGroupEventHandler(string title, List<IPlottableItem> items);
        public event LogGroupEventHandler LogGroupEvent;

        /// <summary>
        /// MultiMap raises this with an empty file name, the group and every monitor in that group.
        /// </summary>
        public delegate void MapGroupEventHandler(string filename, string group, List<IPlottableItem> items);
        public event MapGroupEventHandler MapGroupEvent;

        /// <summary>
        /// The Wireless button raises this with the master of the clicked monitor's group, not the
        /// clicked monitor; nothing is raised when the group has no master.
        /// </summary>
        public delegate void WirelessButtonEventHandler(IAQ cub);
        public event WirelessButtonEventHandler WirelessButtonEvent;

        #endregion

        /// <summary>
        /// Cleared while the scroll handler deselects rows, and set again before it selects the new
        /// top row.
        /// </summary>
        private bool IsRechangingSelection { get; set; }
        #region Helper Methods for Grid Events
        /// <summary>
        /// Binds the linked control in a cell to the monitor now on that row, gives the cell's view
        /// that control, and calls Progress with 100 of 100. Sorting needs this, because rows
        /// change order. The casts expect an ExpandableView control and an ExpandableCellView view.
        /// </summary>
        private void SetGridControl(int row, int col, IAQ cub)
        {
            SourceGrid.LinkedControlValue packed = grid1.GetLinkedControl(row, col);
            if (packed != null)
            {
                (packed.Control as ExpandableView).TheCub = cub;
                ((grid1[row, col]).View as ExpandableCellView).SetControl(packed.Control as ExpandableView);
                (packed.Control as ExpandableView).Progress("", 100, 100);
            }
        }

        /// <summary>
        /// Rebinds every row after a grid sort through its hidden serial, as SortGrid does, but it
        /// does not update GridRow; only SortGrid does that.
        /// </summary>
        private void grid1_SortedRangeRows(object sender, SourceGrid.SortRangeRowsEventArgs e)
        {
            lock (_SyncLock)
            {
                for (int i = 1; i < grid1.Rows.Count; i++)
                {
                    string serial = (string)this.grid1[i, (int)ColumnTypes.HiddenSerial].Value;

                    IAQ iaq = IAQs.Get().GetIAQ(serial);
                    if (iaq != null)
                    {
                        SetGridControl(i, (int)ColumnTypes.Name, iaq);
                        SetGridControl(i, (int)ColumnTypes.Group, iaq);
                        SetGridControl(i, (int)ColumnTypes.Status, iaq);
                        SetGridControl(i, (int)ColumnTypes.Calibration, iaq);
                        SetGridControl(i, (int)ColumnTypes.Firmware, iaq);
                        SetGridControl(i, (int)ColumnTypes.Datalog, iaq);
                        SetGridControl(i, (int)ColumnTypes.Wireless, iaq);
                        SetGridControl(i, (int)ColumnTypes.LogControl, iaq);
                        this.grid1.Rows.AutoSizeRow(i);
                    }
                }
                Refresh();
            }
        }
        #region Grid Events
        /// <summary>
        /// A Yes/No box showing the delete warning, with why as its caption; only Yes returns true.
        /// </summary>
        private bool ConfirmDeleteStore(string why)
        {
            return System.Windows.Forms.DialogResult.Yes == CubMessageBox.Show(Language.Language.WarnDelete + Environment.NewLine + Language.Language.ConfirmContinue,
                                           why,
                                           System.Windows.Forms.MessageBoxButtons.YesNo);
        }

        /// <summary>
        /// Redraws one cell of a monitor's row: SetText rebuilds the text from the monitor and
        /// Refresh repaints it. A cell with no linked control is left alone.
        /// </summary>
        private void UpdateStation(IAQ cub, int col)
        {
            int row = this.FindCubRow(cub);
            SourceGrid.LinkedControlValue packed = grid1.GetLinkedControl(row, col);
            if (packed != null)
            {
                (packed.Control as ExpandableView).SetText();
                packed.Control.Refresh();
            }
        }

        /// <summary>
        /// Dispatches on the exact, case-sensitive button text; "SingleData" matches as a prefix,
        /// and any unknown text is only logged. Several branches show modal dialogs on the UI
        /// thread before they change the monitor.
        /// </summary>
        private void CubGrid_ButtonEvent(IAQ cub, String text)
        {
            if (text == "USB")
            {
                // frmDisconnect is shown, and both results end the handler.
                frmDisconnect disc = new frmDisconnect();
                disc.TheIAQ = cub;
                DialogResult result = disc.ShowDialog(this);
                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    return;

                }
            }
            else if (text == "Wireless")
            {
                IAQ master = IAQs.Get().GetMaster(cub.Group);
                if (master != null && WirelessButtonEvent != null)
                {
                    WirelessButtonEvent(master);
                }
                return;
            }
            else if (text == "PCAL")
            {
                // The steps run in this order: stop logging, download what is stored, then clear.
                // Once logging stops no new data arrives, so clearing removes only data already
                // saved; a failed download ends here, before the clear. After that the monitor
                // joins "CAL" and leaves its master.
                IAQ master = IAQs.Get().GetMaster(cub.Group);
                // Without a master for the group, the click does nothing.
                if (master != null)
                {
                    cub.StopLogging();
                    if (!AutoDownload(cub, false, true))
                        return;
                    cub.ClearStore();

                    List<IPlottableItem> items = new List<IPlottableItem>();
                    items.Add(cub);

                    // Humidity, PID, pressure and temperature plotting are switched on before
                    // LogGroupEvent hands the monitor to the host.
                    cub.PlotHumidity = true;
                    cub.PlotPID = true;
                    cub.PlotPressure = true;
                    cub.PlotTemperature = true;

                    cub.MoveToGroup("CAL");
                    UpdateStation(cub, (int)ColumnTypes.Group);
                    SortGrid();
                    SetRowHeights();

                    if (LogGroupEvent != null)
                    {
                        // The title uses the group after the move, so it reads "Corvus Group CAL".
                        LogGroupEvent("Corvus Group " + cub.Group, items);
                    }

                    // Once the last slave has left, the master also stops logging and has its
                    // store cleared.
                    master.RemoveSlave(cub);
                    if (!master.HasSlaves)
                    {
                        master.StopLogging();
                        master.ClearStore();
                    }
                }
                return;
            }
            else if (text == "Config")
            {
                if (ConfigButtonEvent != null)
                {
                    ConfigButtonEvent(cub);
                }
                return;
            }
            else if (text == "History")
            {
                if (HistoryButtonEvent != null)
                {
                    HistoryButtonEvent(cub);
                }
                return;
            }
            else if (text == "ClearLog")
            {
                if (!ConfirmDeleteStore(Language.Language.ClearStore))
                    return;

                cub.ClearStore();
                return;
            }
            else if (text == "SingleExport")
            {
                SaveFileDialog sf = new SaveFileDialog();
                sf.DefaultExt = ".csv";
                // The default name is NameOrId, a space and the time as HH-mm-ss; for example, a
                // monitor named Lab at 14:05:09 gives "Lab 14-05-09.csv".
                sf.FileName = cub.NameOrId + " " + DateTime.Now.ToString("HH-mm-ss") + ".csv";
                sf.Title = Language.Language.ExportToCSV;
                if (DialogResult.OK == sf.ShowDialog(this))
                    cub.ExportCSV(sf.FileName);

            }
            else if (text.StartsWith("SingleData"))
            {
                return;
            }
            else if (text == "MultiData")
            {
                // Shows a selection dialog for the clicked monitor's group; on OK the chosen items
                // are plotted through LogGroupEvent.
                frmDataSelection sel = new frmDataSelection();
                sel.OneColumnOnly = false;
                sel.AssignGroup(cub.Group);
                if (DialogResult.OK == sel.ShowDialog(this))
                {
                    if (LogGroupEvent != null)
                    {
                        LogGroupEvent("Corvus Group " + cub.Group, sel.Items);
                    }
                }
            }
            else if (text == "MultiExport")
            {
                frmDataSelection sel = new frmDataSelection();
                sel.OneColumnOnly = false;
                sel.AssignGroup(cub.Group);
                if (DialogResult.OK == sel.ShowDialog(this))
                {
                    SaveFileDialog sf = new SaveFileDialog();
                    sf.DefaultExt = ".csv";
                    // The default name is the group, a space and today's date in dd-MM-yyyy form.
                    sf.FileName = cub.Group + " " + DateTime.Now.ToString("dd-MM-yyyy") + ".csv";
                    sf.Title = Language.Language.ExportToCSV;
                    if (DialogResult.OK == sf.ShowDialog(this))
                    {
                        try
                        {
                            // Export failures are logged and shown to the user.
                            ExportUtilities.ExportGroupCSV(sf.FileName, sel.Items);
                        }
                        catch (Exception e)
                        {
                            log.Error("Problem in multiexport " + e.Message);
                            CubMessageBox.Show(e.Message, Language.Language.ExportToCSV, MessageBoxButtons.OK);
                        }
                    }
                }
            }
            else if (text == "MultiMap")
            {
                if (MapGroupEvent != null)
                {
                    List<IAQ> iaqs = IAQs.Get().GetGroup(cub.Group);
                    List<IPlottableItem> items = iaqs.ConvertAll<IPlottableItem>(x => x as IPlottableItem);
                    MapGroupEvent(String.Empty, cub.Group, items);
                }
            }
            else if (text == "Update")
            {
                // The delete warning is confirmed before both the manual and the automatic path;
                // No leaves everything unchanged.
                if (!ConfirmDeleteStore(Language.Language.Upgrade))
                    return;
                // Manual upgrade
                if (SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.FeatureManualUpgrade))
                {
                    OpenFileDialog dialog = new OpenFileDialog();
                    dialog.Title = Language.Language.Selectupgradefile;
                    dialog.DefaultExt = "bin";
                    if (DialogResult.OK == dialog.ShowDialog(this))
                    {
                        String path = dialog.FileName;
                        String dir = System.IO.Path.GetDirectoryName(path);
                        String file = System.IO.Path.GetFileName(path);

                        bool radio = false;
                        System.IO.FileInfo file_data = new System.IO.FileInfo(path);
                        // The size alone chooses the target: 65,000 bytes goes to the radio, while
                        // exactly 60000 goes to the firmware.
                        if (file_data.Length > 60000) //cube cannot have big firmware, so it has big radio
                        {
                            radio = true;
                        }

                        // Timer polling is suspended for the Start call and resumed once it
                        // returns.
                        _inhibit_refresh = true;
                        frmRadioUpgrader upd = new frmRadioUpgrader();
                        upd.Start(cub, dir, file, radio, "Manual Upgrade of " + ((radio)? "Radio": "Firmware"));
                        _inhibit_refresh = false;
                    }
                }
                else
                {
                    // A newer, already downloaded version of this PC application comes first: it
                    // is started and the application exits. If starting fails, the download is
                    // deleted, a new check on the web begins, and the firmware step below still
                    // runs.
                    UpgradeDetail detail = UpgradeChecker.GetChecker().GetNewVersionDownloaded(WSClient.TigerSoftwareType.CorvusPC, new Version(Application.ProductVersion));
                    if (detail != null)
                    {
                        log.Debug("Upgrading CorvusPC to " + detail.version.ToString());
                        try
                        {
                            detail.Start();
                            
                            Application.Exit();
                            return;
                        }
                        catch (Exception e)
                        {
                            log.Error("Bad upgrade: " + e.Message);
                            detail.Delete();
                            UpgradeChecker.GetChecker().CheckNewVersionAvailableOnWeb();
                        }
                    }

                    // Firmware and radio are checked separately; either one is enough to run the
                    // upgrader, with only its path and release notes filled in AutoUpgradeData.
                    Version firmware = cub.FirmwareVersion;
                    UpgradeDetail newFirmware = UpgradeChecker.GetChecker().GetNewVersion(cub.FirmwareType(), firmware);
                    Version radio = cub.RadioVersion;
                    UpgradeDetail newRadio = UpgradeChecker.GetChecker().GetNewVersion(cub.RadioFirmwareType(), radio);

                    AutoUpgradeData data = new AutoUpgradeData();
                    if (newFirmware!=null || newRadio != null)
                    {
                        if (newFirmware != null)
                        {
                            data.FirmwarePath = newFirmware.Unzip();
                            data.FirmwareReleaseNotes = newFirmware.ReleaseNotes;
                        }
                        if (newRadio != null)
                        {
                            data.RadioPath = newRadio.Unzip();
                            data.RadioReleaseNotes = newRadio.ReleaseNotes;
                        }
                        _inhibit_refresh = true;
                        frmRadioUpgrader upd = new frmRadioUpgrader();
                        upd.Start(cub, data);
                        _inhibit_refresh = false;
                    }

                }
                // Reached on every path that does not exit, including when nothing was upgraded.
                UpdateStation(cub, (int)ColumnTypes.Firmware);
                return;
            }
            else if (text == "UpdateRadio")
            {
                // Manual upgrade
                if (SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.FeatureManualUpgrade))
                {
                    // In a manual radio upgrade the chosen file is always sent as a radio image,
                    // whatever its size, with an empty title.
                    OpenFileDialog dialog = new OpenFileDialog();
                    dialog.Title = Language.Language.Selectradioupgradefile;
                    dialog.DefaultExt = "bin";
                    if (DialogResult.OK == dialog.ShowDialog(this))
                    {
                        String path = dialog.FileName;
                        String dir = System.IO.Path.GetDirectoryName(path);
                        String file = System.IO.Path.GetFileName(path);

                        _inhibit_refresh = true;
                        frmRadioUpgrader upd = new frmRadioUpgrader();
                        upd.Start(cub, dir, file, true, "");
                        _inhibit_refresh = false;
                    }
                }
                else
                {
                    // Only a newer radio version is looked for here. Its unzipped path is split
                    // into folder and file for the same Start overload, with the release notes as
                    // the last argument.
                    Version radio = cub.RadioVersion;
                    UpgradeDetail newRadio = UpgradeChecker.GetChecker().GetNewVersion(cub.RadioFirmwareType(), radio);
                    if (newRadio != null)
                    {
                        String newRadioPath = newRadio.Unzip();
                        String dir = System.IO.Path.GetDirectoryName(newRadioPath);
                        String file = System.IO.Path.GetFileName(newRadioPath);

                        _inhibit_refresh = true;
                        frmRadioUpgrader upd = new frmRadioUpgrader();
                        upd.Start(cub, dir, file, true,newRadio.ReleaseNotes);
                        _inhibit_refresh = false;
                    }
                }
                UpdateStation(cub, (int)ColumnTypes.Firmware);
                return;
            }
            else if (text == "Bump Test")
            {
                return;
            }
            else if (text == "Calibrate")
            {
                // orig keeps the group as it was before any move; without the three-sensor feature
                // the monitor returns to it after calibration.
                string orig = cub.Group;
                // A monitor already in "CAL" and not logging skips the confirmation and
                // preparation and goes straight to calibration.
                if (cub.IsLogging || cub.Group != "CAL")
                {
                    if (System.Windows.Forms.DialogResult.Yes != CubMessageBox.Show(
                        Language.Language.CalConfirm + Environment.NewLine + Language.Language.WarnDelete,
                        Language.Language.Calibration,
                        System.Windows.Forms.MessageBoxButtons.YesNo))
                        return;

                    cub.StopLogging();

                    IAQ master = null;
                    if (SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.FeatureThreeSensors))
                    {
                        // The master is looked up by the original group, before the monitor moves
                        // to "CAL". Both master and monitor are downloaded before the monitor
                        // leaves the master; a failed download of the monitor ends here, before
                        // its store is cleared.
                        master = IAQs.Get().GetMaster(orig);
                        if (master != null)
                        {
                            AutoDownload(master, false, true);
                            if (!AutoDownload(cub, false, true))
                                return;
                            master.RemoveSlave(cub);
                        }
                    }

                    // The store is cleared after the move; with the three-sensor feature and a
                    // master, only after a successful download.
                    cub.MoveToGroup("CAL");

                    cub.ClearStore();
                    UpdateStation(cub, (int)ColumnTypes.Group);
                    SortGrid();
                    SetRowHeights();

                    // With the three-sensor feature this click ends after preparation: the
                    // monitor, and its master if one was found, are plotted with all four flags
                    // on. Calibration itself runs on a later click, once the monitor is in "CAL"
                    // and not logging.
                    if (SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.FeatureThreeSensors))
                    {
                        List<IPlottableItem> items = new List<IPlottableItem>();
                        items.Add(cub);

                        cub.PlotHumidity = true;
                        cub.PlotPID = true;
                        cub.PlotPressure = true;
                        cub.PlotTemperature = true;
                        if (master != null)
                        {
                            items.Add(master);
                            master.PlotHumidity = true;
                            master.PlotPID = true;
                            master.PlotPressure = true;
                            master.PlotTemperature = true;
                        }
                        if (LogGroupEvent != null)
                        {
                            LogGroupEvent("Corvus Group " + cub.Group, items);
                        }
                        return;
                    }
                }

                // Reached after preparation when the three-sensor feature is off, or straight away
                // for a monitor already in "CAL" and not logging.
                IAQCalibration cal = new IAQCalibration();
                cal.Start(cub);
                UpdateStation(cub, (int)ColumnTypes.LogControl);
                UpdateStation(cub, (int)ColumnTypes.Wireless);
                UpdateStation(cub, (int)ColumnTypes.Calibration);

                // Without the feature the monitor returns to orig whatever the result: one taken
                // from group B goes back to B, and one that was already in CAL stays in CAL.
                if (cal.DialogResult == System.Windows.Forms.DialogResult.OK && SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.FeatureThreeSensors))
                {
                    cub.MoveToGroup("A");
                    UpdateStation(cub, (int)ColumnTypes.Name);
                }
                if (!SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.FeatureThreeSensors))
                {
                    cub.MoveToGroup(orig);
                    UpdateStation(cub, (int)ColumnTypes.Group);
                    SortGrid();
                    SetRowHeights();
                }
            }
            else if (text == "Write Datalog")
            {
                return;
            }
            else if (text == "Group")
            {
                // A group or name change is offered only while the monitor is present and not
                // logging; otherwise the click does nothing.
                if (cub != null && cub.Present && !cub.IsLogging)
                {
                    frmChangeGroup chg = new frmChangeGroup();
                    chg.TheIAQ = cub;
                    if (DialogResult.OK == chg.ShowDialog(this))
                    {
                        UpdateStation(cub, (int)ColumnTypes.Group);
                        UpdateStation(cub, (int)ColumnTypes.Datalog);
                        return;
                    }
                }
            }
            else if (text == "Name")
            {
                if (cub != null && cub.Present && !cub.IsLogging)
                {
                    frmChangeName chg = new frmChangeName();
                    chg.TheIAQ = cub;
                    if (DialogResult.OK == chg.ShowDialog(this))
                    {
                        UpdateStation(cub, (int)ColumnTypes.Name);
                        return;
                    }
                }
            }
            else if (text == "Log")
            {
                if (cub != null && cub.Present)
                {
                    // Toggles logging. After a successful stop the store is downloaded, with
                    // WaitForTxfer set when CountIAQInGroup returns more than 1; for example, 3
                    // gives true and 1 gives false.
                    if (cub.IsLogging)
                    {
                        if (cub.StopLogging())
                        {
                            CubMessageBox.Show(Language.Language.LoggingStopped);
                            this.AutoDownload(cub, (cub.CountIAQInGroup() > 1), false);
                        }
                        else
                        {
                            CubMessageBox.Show(Language.Language.FailedToStopLogging);
                        }
                    }
                    else
                    {
                        if (cub.StartLogging())
                        {
                            CubMessageBox.Show(Language.Language.LoggingStarted);
                        }
                        else
                        {
                            CubMessageBox.Show(Language.Language.FailedToStartLogging);
                        }
                    }
                    // The log-control cell is redrawn whether the start or stop succeeded or
                    // failed.
                    UpdateStation(cub, (int)ColumnTypes.LogControl);
                    return;
                }
            }
            else
            {
                log.Error("Unimplemented button: " + text);
            }
        }

        #endregion

        /// <summary>
        /// Sorts the data rows on the hidden serial column in ascending order, using
        /// CorvusGridComparer, which is given the grid itself. Each row's serial is then read back
        /// to rewrite the monitor's GridRow and rebind its controls; until that loop runs,
        /// FindCubRow may point at the wrong row.
        /// </summary>
        private void SortGrid()
        {
            System.Collections.IComparer comparer = new CorvusGridComparer(this.grid1);
            // The range starts at row 1 so the header never moves; with 5 rows it covers rows 1 to
            // 4 across all nine columns.
            this.grid1.SortRangeRows(new SourceGrid.Range(1, 0, grid1.Rows.Count - 1, grid1.Columns.Count - 1), (int)ColumnTypes.HiddenSerial, true, comparer);

            lock (_SyncLock)
            {
				for (int i = 1; i < grid1.Rows.Count; i++)
				{
					string serial = (string)this.grid1[i, (int)ColumnTypes.HiddenSerial].Value;

					IAQ iaq = IAQs.Get().GetIAQ(serial);
					if (iaq != null)
					{
                        iaq.GridRow = i;
						SetGridControl(i, (int)ColumnTypes.Name, iaq);
						SetGridControl(i, (int)ColumnTypes.Group, iaq);
						SetGridControl(i, (int)ColumnTypes.Status, iaq);
						SetGridControl(i, (int)ColumnTypes.Calibration, iaq);
						SetGridControl(i, (int)ColumnTypes.Firmware, iaq);
						SetGridControl(i, (int)ColumnTypes.Datalog, iaq);
						SetGridControl(i, (int)ColumnTypes.Wireless, iaq);
						SetGridControl(i, (int)ColumnTypes.LogControl, iaq);
						this.grid1.Rows.AutoSizeRow(i);
					}
				}
                this.Refresh();
            }
        }
        #endregion
        /// <summary>
        /// Each value is both a column index and a header position. HiddenSerial must stay 0,
        /// because the loops that run from 1 skip column 0 as the hidden serial. A new value adds a
        /// column at every Redim, but AddCub, SortGrid and SortedRangeRows list their columns by
        /// hand.
        /// </summary>
        public enum ColumnTypes
        {
            HiddenSerial,
            Status,
            Name,
            Group,
            Datalog,
            LogControl,
            Wireless,
            Calibration,
            Firmware,
        }
    }
}
