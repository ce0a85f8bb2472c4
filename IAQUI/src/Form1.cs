/*
 * Hosts several full-window views (device grid, archive grid, chart, map, network, setup, help,
 * support) in one form and shows one at a time. The constructor builds and docks the views and
 * wires their events. Every toolbar click and view event goes through a Show method or click
 * handler that first calls HideAll, which hides every view, unloads the network view and unchecks
 * all toolbar buttons, before one view is shown and its button checked. With "-d" as the first
 * argument, the window menu gains an item that opens a modal test dialog. A small data class
 * splits upgrade file paths into folder and filename.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;    
using System.Diagnostics;
using System.Reflection;
using Microsoft.Win32;
using System.IO;
using System.IO.Ports;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Security.Cryptography.X509Certificates;
using log4net;
using Language;
using IAQDevice;
using System.Diagnostics.Eventing.Reader;
using Utilities;

namespace IAQUI
{
    /// <summary>
    /// Summary description for Form1.
    /// </summary>
    public partial class Form1 : Form
    {
        /// <summary>
        /// Logger shared by all instances; it records start-up progress and the exceptions that
        /// load and close catch instead of rethrowing.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(Form1));

        /// <summary>
        /// One tooltip serves all four toolbar buttons, shown on MouseEnter and hidden on
        /// MouseLeave, because the designer turns off the strip's own item tooltips.
        /// </summary>
        private MyToolTip _tooltip;
        /// <summary>
        /// Child views are created once in the constructor and stay in Controls for the form's
        /// lifetime; switching screens only toggles their Visible flags.
        /// </summary>
        private ArchiveGrid _archive;
        private IAQGrid _iaqgrid;
        private ctlSetup _setup;
        private ctlChart _chart;
        private ctlMapView _map;
        private IAQUI.controls.ctlNetwork _network;

        #region SystemMenu

        /// <summary>
        /// Message sent when a window-menu command is chosen; WndProc matches its WParam against
        /// SYSMENU_TEST_ID.
        /// </summary>
        private const int WM_SYSCOMMAND = 0x112;
        private const int MF_STRING = 0x0;
        private const int MF_SEPARATOR = 0x800;
        /// <summary>
        /// Command ID given to the appended menu item and matched in WndProc, so one value drives
        /// both ends.
        /// </summary>
        private int SYSMENU_TEST_ID = 0x1;

        /// <summary>
        /// Called with bRevert false, it returns a handle to the form's window menu that can then
        /// be modified.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool AppendMenu(IntPtr hMenu, int uFlags, int uIDNewItem, string lpNewItem);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool InsertMenu(IntPtr hMenu, int uPosition, int uFlags, int uIDNewItem, string lpNewItem);

        /// <summary>
        /// The menu is changed here because GetSystemMenu needs the window handle, which exists
        /// only once it has been created.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // Index 0 holds the program path, so Length > 1 means at least one real argument was
            // passed.
            string[] arguments = Environment.GetCommandLineArgs();

            if (arguments.Length > 1)
            {
                // Only an exact, case-sensitive "-d" in the first argument adds the test item.
                if (arguments[1] == "-d")
                {
                    // Get a handle to a copy of this form's system (window) menu 
                    IntPtr hSysMenu = GetSystemMenu(Handle, false);

                    // Add a separator
                    AppendMenu(hSysMenu, MF_SEPARATOR, 0, string.Empty);

                    // The ampersand makes T the item's keyboard access key.
                    AppendMenu(hSysMenu, MF_STRING, SYSMENU_TEST_ID, "&Test IAQ...");
                }
            }
        }

        /// <summary>
        /// Base processing runs first, so the system still handles its own window-menu commands
        /// before the test item is checked.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // Test if the Test IAQ item was selected from the system menu
            if ((m.Msg == WM_SYSCOMMAND) && ((int)m.WParam == SYSMENU_TEST_ID))
            {
                // The dialog is modal, owned by this form, and disposed when it closes.
                using (frmTestIAQ jig = new frmTestIAQ())
                    jig.ShowDialog(this);
            }
        }
        #endregion

        public Form1()
        {
            // Must run first: panel1, the toolbar buttons and the help and support controls it
            // creates are all used below.
            InitializeComponent();

            _tooltip = new MyToolTip();
            _tooltip.Font = this.Font;

            log.Debug("Loading Grid control");
            _iaqgrid = new IAQGrid();
            _iaqgrid.Font = this.Font;
            _iaqgrid.Dock = DockStyle.Fill;
            // With Dock set to Fill, layout replaces this Location and Size, so they only matter
            // if docking is removed.
            _iaqgrid.Location = new System.Drawing.Point(0, 85);
            _iaqgrid.Name = "dockGrid1";
            _iaqgrid.Size = new System.Drawing.Size(902, 592);
            _iaqgrid.TabIndex = 0;
            // Docking is laid out from the end of Controls backwards, so keeping panel1 last lets
            // the top toolbar panel claim its strip first and the Fill view take only the space
            // below it.
            this.Controls.Remove(panel1);
            this.Controls.Add(_iaqgrid);
            this.Controls.Add(panel1);

            // Grid events route to screen changes: config opens setup, wireless opens the network
            // view, group events open the chart or map.
            _iaqgrid.ConfigButtonEvent += _iaqgrid_ConfigButtonEvent;
            _iaqgrid.HistoryButtonEvent += _iaqgrid_HistoryButtonEvent;
            _iaqgrid.LogButtonEvent += _iaqgrid_LogButtonEvent;
            _iaqgrid.LogGroupEvent += _iaqgrid_LogGroupEvent;
            _iaqgrid.MapGroupEvent += _iaqgrid_MapGroupEvent;
            _iaqgrid.WirelessButtonEvent += _iaqgrid_WirelessButtonEvent;

            log.Debug("Loading Archive grid control");
            _archive = new ArchiveGrid();
            _archive.Font = this.Font;
            _archive.Dock = DockStyle.Fill;
            _archive.Location = new System.Drawing.Point(0, 85);
            _archive.Name = "archiveGrid1";
            _archive.Size = new System.Drawing.Size(902, 592);
            _archive.TabIndex = 0;
            this.Controls.Remove(panel1);
            this.Controls.Add(_archive);
            this.Controls.Add(panel1);

            // The archive raises only the group events, and they go to the same chart and map
            // screens as the grid's.
            _archive.LogGroupEvent += _archive_LogGroupEvent;
            _archive.MapGroupEvent += _archive_MapGroupEvent;


            log.Debug("Loading Chart control");
            _chart = new ctlChart();
            _chart.Font = this.Font;
            _chart.Dock = DockStyle.Fill;
            _chart.Location = new System.Drawing.Point(0, 85);
            _chart.Name = "chart1";
            _chart.Size = new System.Drawing.Size(902, 592);
            _chart.TabIndex = 0;
            this.Controls.Remove(panel1);
            this.Controls.Add(_chart);
            this.Controls.Add(panel1);


            log.Debug("Loading Map control");
            _map = new ctlMapView();
            _map.Font = this.Font;
            _map.Dock = DockStyle.Fill;
            _map.Location = new System.Drawing.Point(0, 85);
            _map.Name = "map1";
            _map.Size = new System.Drawing.Size(902, 592);
            _map.TabIndex = 0;
            this.Controls.Remove(panel1);
            this.Controls.Add(_map);
            this.Controls.Add(panel1);

            log.Debug("Loading network control");
            _network = new IAQUI.controls.ctlNetwork();
            _network.Font = this.Font;
            _network.Dock = DockStyle.Fill;
            _network.Location = new System.Drawing.Point(0, 85);
            _network.Name = "network1";
            _network.Size = new System.Drawing.Size(902, 592);
            _network.TabIndex = 0;
            this.Controls.Remove(panel1);
            this.Controls.Add(_network);
            this.Controls.Add(panel1);

            log.Debug("Loading Setup control");
            _setup = new ctlSetup();
            _setup.Font = this.Font;
            _setup.Dock = DockStyle.Fill;
            _setup.Location = new System.Drawing.Point(0, 85);
            _setup.Name = "setup";
            _setup.Size = new System.Drawing.Size(902, 592);
            _setup.TabIndex = 0;
            this.Controls.Remove(panel1);
            this.Controls.Add(_setup);
            this.Controls.Add(panel1);

            // When setup closes, the grid comes back in whichever mode was last chosen.
            _setup.SetupCloseEvent += _setup_SetupCloseEvent;

            // The form starts on the grid in the mode the Preferences button marks; this must come
            // after every view exists because HideAll touches each of them.
            ShowConnectedGrid(false);

            ctlHelp1.Dock = DockStyle.Fill;
            ctlSupport1.Dock = DockStyle.Fill;
            // The support control raises Closed itself; the handler hides it and restores help if
            // help was showing.
            ctlSupport1.Closed += ctlSupport1_Closed;


            toolStripButtonHistory.Enabled = true;

            // Tooltip texts come from the Language resources; the Preferences button uses
            // CurrentCorvi and the Table button uses Cubs.
            toolStripButtonHistory.ToolTipText = Language.Language.History;
            toolStripButtonHistory.MouseEnter += toolStripButton_MouseEnter;
            toolStripButtonHistory.MouseLeave += toolStripButton_MouseLeave;
            toolStripButtonHelp.ToolTipText = Language.Language.Help;
            toolStripButtonHelp.MouseEnter += toolStripButton_MouseEnter;
            toolStripButtonHelp.MouseLeave += toolStripButton_MouseLeave;
            toolStripButtonPreferences.ToolTipText = Language.Language.CurrentCorvi;
            toolStripButtonPreferences.MouseEnter += toolStripButton_MouseEnter;
            toolStripButtonPreferences.MouseLeave += toolStripButton_MouseLeave;
            toolStripButtonTable.ToolTipText = Language.Language.Cubs;
            toolStripButtonTable.MouseEnter += toolStripButton_MouseEnter;
            toolStripButtonTable.MouseLeave += toolStripButton_MouseLeave;
        }

        private void _iaqgrid_WirelessButtonEvent(IAQ cub)
        {
            ShowNetwork(cub);
        }

        private void _archive_MapGroupEvent(string filename, string group, List<IPlottableItem> items)
        {
            ShowMap(filename, group, items);
        }

        private void _iaqgrid_MapGroupEvent(string filename, string group, List<IPlottableItem> items)
        {
            ShowMap(filename, group, items);
        }

        private void _archive_LogGroupEvent(string title, List<IPlottableItem> items)
        {
            ShowChart(false, title, items);
        }

        private void _iaqgrid_LogGroupEvent(string title, List<IPlottableItem> items)
        {
            ShowChart(false, title, items);
        }

        private void _setup_SetupCloseEvent()
        {
            ReshowGrid();
        }

        private void _iaqgrid_LogButtonEvent(IAQ cub, int run)
        {
        }

        private void _iaqgrid_HistoryButtonEvent(IAQ cub)
        {
        }

        /// <summary>
        /// Setup opens only for a device whose Present is true; clicks for other devices do
        /// nothing.
        /// </summary>
        private void _iaqgrid_ConfigButtonEvent(IAQ cub)
        {
            if (cub.Present)
            {
                ShowSetup(false, cub);
            }
        }

        /// <summary>
        /// If help is still visible, ShowHelp runs again, which reloads help and rechecks its
        /// toolbar button after HideAll.
        /// </summary>
        private void ctlSupport1_Closed(object sender)
        {
            ctlSupport1.Visible = false;
            if (ctlHelp1.Visible)
            {
                ShowHelp(false);
            }
        }

        private void toolStripButton_MouseLeave(object sender, EventArgs e)
        {
            // The handlers are shared by all four buttons, so the sender tells which one; anything
            // that is not a ToolStripButton is ignored.
            ToolStripButton btn = sender as ToolStripButton;
            if (btn != null)
            {
                //Hide tooltip
                _tooltip.Hide(btn.Owner);
            }
        }

        private void toolStripButton_MouseEnter(object sender, EventArgs e)
        {
            ToolStripButton btn = sender as ToolStripButton;
            if (btn != null)
            {
                // The tooltip is placed on the owning strip at the button's horizontal centre and
                // one button-height down, just below it; a button at Left 54 with Width 54 gives
                // the point (81, 54).
                _tooltip.Show(btn.ToolTipText, btn.Owner, new Point(btn.Bounds.Left + btn.Size.Width / 2, btn.Height));
            }
        }

        private void Form1_Load(object sender, System.EventArgs e)
        {
            Version ver = Assembly.GetEntryAssembly().GetName().Version;
            this.Text = "CorvusPC V" + ver.ToString();


            // Any exception while initialising the grid or subscribing to test jig events is
            // logged, so the form still opens; the jig handlers stay unsubscribed if Initialise
            // throws first.
            try
            {
                // Initialise runs before the jig subscriptions, so if it throws, neither jig
                // handler is attached.
                _iaqgrid.Initialise();

                IAQContainer.Instance.TestJigArrivedEvent += new IAQContainer.TestJigArrivedEventDelegate(Instance_TestJigArrivedEvent);
                IAQContainer.Instance.TestJigRemovedEvent += new IAQContainer.TestJigArrivedEventDelegate(Instance_TestJigRemovedEvent);
            }
            catch (Exception ex)
            {
                log.Error("Exception initialising grid: " + ex.Message);
            }
        }

        /// <summary>
        /// Called by every screen switch, so only one view is visible afterwards; the network view
        /// is unloaded here rather than merely hidden.
        /// </summary>
        private void HideAll()
        {
            _network.Unload();
            _archive.Visible = false;
            _iaqgrid.Visible = false;
            ctlSupport1.Visible = false;
            ctlHelp1.Visible = false;
            _setup.Visible = false;
            _chart.Visible = false;
            _map.Visible = false;
            _network.Visible = false;

            toolStripButtonHistory.Checked = false;
            toolStripButtonTable.Checked = false;
            toolStripButtonHelp.Checked = false;
            toolStripButtonPreferences.Checked = false;
        }

        /// <summary>
        /// RefreshGrid(true) is the mode ReshowGrid links to ShowingAll, and the Table button is
        /// checked to mark it.
        /// </summary>
        private void ShowGrid(bool nonav)
        {
            HideAll();
            _iaqgrid.RefreshGrid(true);
            _iaqgrid.Visible = true;
            toolStripButtonTable.Checked = true;
        }

        private void ShowHelp(bool nonav)
        {
            HideAll();
            ctlHelp1.ShowHelp();
            ctlHelp1.Visible = true;
            ctlHelp1.BringToFront();
            toolStripButtonHelp.Checked = true;
        }

        /// <summary>
        /// RefreshGrid(false) is the other grid mode, marked by the Preferences button; it is also
        /// the start-up screen.
        /// </summary>
        private void ShowConnectedGrid(bool nonav)
        {
            HideAll();
            _iaqgrid.RefreshGrid(false);
            _iaqgrid.Visible = true;
            toolStripButtonPreferences.Checked = true;
        }

        /// <summary>
        /// Returns to whichever grid was last chosen, which the grid keeps as its mode. HideAll
        /// leaves the toolbar unchecked, so the chosen grid's button is checked again.
        /// </summary>
        private void ReshowGrid()
        {
            HideAll();
            if (_iaqgrid.ShowingAll)
            {
                // The mode flag decides both the refresh argument and which toolbar button is
                // checked, so the two stay in step.
                _iaqgrid.RefreshGrid(true);
                toolStripButtonTable.Checked = true;
            }
            else
            {
                _iaqgrid.RefreshGrid(false);
                toolStripButtonPreferences.Checked = true;
            }

            _iaqgrid.Visible = true;
        }

        /// <summary>
        /// If Load throws, the exception is dropped and the last grid mode is shown, so the form is
        /// not left with every view hidden after HideAll.
        /// </summary>
        private void ShowSetup(bool nonav, IAQ cub)
        {
            HideAll();
            try
            {
                _setup.Load(cub);
                _setup.Visible = true;
            }
            catch (Exception)
            {
                ReshowGrid();
            }
        }

        private void ShowNetwork(IAQ cub)
        {
            HideAll();
            // The flag is set before Load.
            _network.IsOnTestScreen = false;
            _network.Load(cub);
            _network.Visible = true;
        }

        private void ShowMap(string filename, string group, List<IPlottableItem> items)
        {
            HideAll();
            _map.Visible = true;
            // The map is made visible before Reset, whereas the chart below is reset before being
            // shown.
            _map.Reset(filename, group, items);
        }

        private void ShowChart(bool nonav, string title, List<IPlottableItem> items)
        {
            HideAll();

            _chart.Reset(title, items);
            _chart.Visible = true;
        }

        private void toolStripButtonExit_Click(object sender, EventArgs e)
        {
            // The prompt uses the current language; any answer other than Yes leaves the
            // application running.
            if (CubMessageBox.Show(Language.Language.ConfirmExit, Language.Language.Exit, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                Application.Exit();
            }
        }

        void Instance_TestJigRemovedEvent(IAQDev jig)
        {
        }

        void Instance_TestJigArrivedEvent(IAQDev jig)
        {
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The grid closes before the shared device container; an exception from this call is
            // not caught, unlike the container's below.
            _iaqgrid.Close();

            try
            {
                IAQContainer.Instance.Close();
            }
            catch (Exception ex)
            {
                log.Error("Exception closing IAQs: " + ex.Message);
            }
            // Application.Exit raises FormClosing again; mono's has no guard against that re-entry.
            if (e.CloseReason != CloseReason.ApplicationExitCall)
                Application.Exit();
        }

        private void toolStripButtonHistory_Click(object sender, EventArgs e)
        {
            // The archive has no Show method, so the history button does the hide, refresh, show
            // and check steps inline.
            HideAll();
            _archive.Refresh();
            _archive.Visible = true;
            toolStripButtonHistory.Checked = true;
        }

        private void toolStripButtonTable_Click(object sender, EventArgs e)
        {
            ShowGrid(false);
        }

        private void toolStripButtonHelp_Click(object sender, EventArgs e)
        {
            ShowHelp(false);
        }

        private void toolStripButtonPreferences_Click(object sender, EventArgs e)
        {
            ShowConnectedGrid(false);
        }
    }

    /// <summary>
    /// Holds the paths of a radio file and a firmware file. Setting a path derives its folder and
    /// filename and marks that half valid. Validity only means a path was assigned, not that the
    /// file exists, and no member sets it back to false.
    /// </summary>
    public class AutoUpgradeData
    {
        private string _radioPath;
        public string RadioPath 
        { 
            get
            {
                return (_radioPath);
            }
            set
            {
                _radioPath = value;

                RadioFolder = System.IO.Path.GetDirectoryName(_radioPath);
                RadioFilename = System.IO.Path.GetFileName(_radioPath);
                IsRadioValid = true;
            }
        }
        public string RadioReleaseNotes { get; set; }
        public string RadioFolder { get; private set; }
        public string RadioFilename { get; private set; }
        public bool IsRadioValid { get; private set; }

        private string _firmwarePath;
        public string FirmwarePath 
        { 
            get
            {
                return (_firmwarePath);
            }
            set
            {
                _firmwarePath = value;

                // Same derivation as the radio path, kept separately so either file can be present
                // without the other.
                FirmwareFolder = System.IO.Path.GetDirectoryName(_firmwarePath);
                FirmwareFilename = System.IO.Path.GetFileName(_firmwarePath);
                IsFirmwareValid = true;
            }
        }
        public string FirmwareReleaseNotes { get; set; }
        public string FirmwareFolder { get; private set; }
        public string FirmwareFilename { get; private set; }
        public bool IsFirmwareValid { get; private set; }

        /// <summary>
        /// Both halves start invalid until their path setter runs.
        /// </summary>
        public AutoUpgradeData()
        {
            IsFirmwareValid = false;
            IsRadioValid = false;
        }
    }
}
