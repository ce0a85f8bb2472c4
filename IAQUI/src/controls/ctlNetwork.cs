using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using IAQDevice;
using log4net;

namespace IAQUI.controls
{
    /// <summary>
    /// The radio network of a master: its map entries as a tree under their parents, each with the
    /// battery of the slave as RefreshSlaves reports it. Redrawn every second while loaded. On the
    /// test screen each entry also shows its addresses, flags and transfer count.
    /// </summary>
    public partial class ctlNetwork : UserControl
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ctlNetwork));

        private IAQ _master;
        private Dictionary<string, RemoteBatteryData> _batteries = new Dictionary<string, RemoteBatteryData>();
        private string _shown;

        public bool IsOnTestScreen { get; set; }

        public ctlNetwork()
        {
            InitializeComponent();
        }

        public void Load(IAQ master)
        {
            _master = master;
            _shown = null;
            lblTitle.Text = Language.Language.Wireless + " - " + Language.Language.Group + " " + master.Group + " - " + master.NameOrId;
            ShowMap();
            timer1.Enabled = true;
        }

        /// <summary>
        /// Stops the refresh; safe to call when nothing is loaded.
        /// </summary>
        public void Unload()
        {
            timer1.Enabled = false;
            _master = null;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (_master == null)
                return;
            RemoteBatteryData battery = _master.RefreshSlaves();
            if (battery != null)
                _batteries[battery.Uid] = battery;
            ShowMap();
        }

        /// <summary>
        /// Rebuilds the tree when the map or a battery has changed since it was last drawn.
        /// </summary>
        private void ShowMap()
        {
            NetworkMap map = _master.Map;
            List<NetworkMapEntry> entries = (map == null) ? new List<NetworkMapEntry>() : map.Entries;

            StringBuilder sb = new StringBuilder();
            foreach (NetworkMapEntry ned in entries)
                sb.Append(EntryText(ned)).Append('|').Append(ned.ParentUid).Append('\n');
            if (sb.ToString() == _shown)
                return;
            _shown = sb.ToString();

            treeView1.BeginUpdate();
            treeView1.Nodes.Clear();
            HashSet<NetworkMapEntry> done = new HashSet<NetworkMapEntry>();
            // Entries whose parent is not in the map (the master's own entry) are the roots.
            foreach (NetworkMapEntry ned in entries)
            {
                if (entries.Exists(f => f.GetUid() == ned.ParentUid && f != ned))
                    continue;
                AddNode(treeView1.Nodes, map, ned, done);
            }
            // Anything left is in a loop of parents: shown at the top level.
            foreach (NetworkMapEntry ned in entries)
            {
                if (!done.Contains(ned))
                    AddNode(treeView1.Nodes, map, ned, done);
            }
            treeView1.ExpandAll();
            treeView1.EndUpdate();
        }

        private void AddNode(TreeNodeCollection nodes, NetworkMap map, NetworkMapEntry ned, HashSet<NetworkMapEntry> done)
        {
            if (!done.Add(ned))
                return;
            TreeNode node = nodes.Add(EntryText(ned));
            // Flags of -1 or -2 mark an entry that has left the network.
            if (ned.Flags == -1 || ned.Flags == -2)
                node.ForeColor = Color.Gray;
            foreach (NetworkMapEntry child in map.GetChildren(ned.GetUid()))
                AddNode(node.Nodes, map, child, done);
        }

        private string EntryText(NetworkMapEntry ned)
        {
            string text = ned.GetUidOrName();
            if (ned.GetUidOrName() != ned.GetUid())
                text += " (" + ned.GetUid() + ")";

            RemoteBatteryData battery;
            if (_batteries.TryGetValue(ned.GetUid(), out battery) && battery.Valid)
            {
                if (battery.Present)
                    text += "  " + Language.Language.Battery + ": " + battery.Battery.ToString("#0.00") + " V";
                else
                    text += "  " + Language.Language.Battery + ": -";
            }

            if (IsOnTestScreen)
                text += "  [" + ned.Address + " < " + ned.Parent + "  flags " + ned.Flags + "  txfer " + ned.Txfer + "]";
            return text;
        }
    }
}
