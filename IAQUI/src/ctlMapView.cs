using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using IAQDevice;
using log4net;

namespace IAQUI
{
    /// <summary>
    /// Shows the monitors of a group placed on a picture of the site. Each monitor shows its
    /// latest PID reading, coloured against the map's colour limit, and can be dragged to its
    /// place; the layout is kept as MapData XML (by default map.xml in the group's folder).
    /// </summary>
    public partial class ctlMapView : UserControl
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ctlMapView));

        private string _filename;
        private MapData _map;
        private List<IPlottableItem> _items = new List<IPlottableItem>();
        private Point _dragOffset;
        private bool _loading;

        public ctlMapView()
        {
            InitializeComponent();
            lblLimit.Text = Language.Language.Max + " " + Language.Language.PID;
        }

        /// <summary>
        /// Shows the items of a group on the map kept in filename; with no filename, the group's
        /// own map. Items the map does not place yet start in a column down the left.
        /// </summary>
        public void Reset(string filename, string group, List<IPlottableItem> items)
        {
            _filename = String.IsNullOrEmpty(filename) ? Path.Combine(Configuration.Folders.GroupFolder(group), "map.xml") : filename;
            _items = items;
            _map = LoadMap(_filename);
            lblTitle.Text = Language.Language.Group + " " + group;

            _loading = true;
            udLimit.Value = Math.Min(udLimit.Maximum, Math.Max(udLimit.Minimum, (decimal)_map.ColourLimit));
            _loading = false;

            panelMap.Controls.Clear();
            panelMap.AutoScrollPosition = Point.Empty;
            ShowImage();
            int n = 0;
            foreach (IPlottableItem item in items)
            {
                MapItem mi = _map.Items.FirstOrDefault(f => f.ItemSerial == item.ItemSerial);
                if (mi == null)
                {
                    mi = new MapItem(item, new Point(10, 10 + 45 * n));
                    _map.Items.Add(mi);
                }
                mi.PlotItem = item;
                n++;

                Label lbl = new Label();
                lbl.Name = item.ItemSerial;
                lbl.Tag = mi;
                lbl.AutoSize = true;
                lbl.BorderStyle = BorderStyle.FixedSingle;
                lbl.Padding = new Padding(3);
                lbl.Location = mi.Location;
                lbl.Cursor = Cursors.SizeAll;
                lbl.MouseDown += Item_MouseDown;
                lbl.MouseMove += Item_MouseMove;
                lbl.MouseUp += Item_MouseUp;
                panelMap.Controls.Add(lbl);
            }
            ShowReadings();
        }

        /// <summary>
        /// Reads a saved layout; a missing or unreadable file gives an empty map.
        /// </summary>
        private static MapData LoadMap(string filename)
        {
            MapData map = null;
            if (File.Exists(filename))
            {
                try
                {
                    using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
                    {
                        map = (MapData)new XmlSerializer(typeof(MapData)).Deserialize(fs);
                    }
                }
                catch (Exception ex)
                {
                    log.Error("Failed to read map " + filename + " : " + ex.Message);
                }
            }
            if (map == null)
                map = new MapData();
            if (map.Items == null)
                map.Items = new List<MapItem>();
            return map;
        }

        private void SaveMap()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_filename)));
                using (FileStream fs = new FileStream(_filename, FileMode.Create))
                {
                    new XmlSerializer(typeof(MapData)).Serialize(fs, _map);
                }
            }
            catch (Exception ex)
            {
                log.Error("Failed to save map " + _filename + " : " + ex.Message);
            }
        }

        /// <summary>
        /// Each item shows its name and latest reading: green under the colour limit, red at or
        /// over it, grey with no data.
        /// </summary>
        private void ShowReadings()
        {
            foreach (Label lbl in panelMap.Controls.OfType<Label>())
            {
                IPlottableItem item = ((MapItem)lbl.Tag).PlotItem;
                DataStoreRecord last = null;
                if (item.hasData)
                    last = item.PlotData.Records.LastOrDefault(r => r.IsValidSignal);

                if (last == null)
                {
                    lbl.Text = item.NameOrId + Environment.NewLine + "-";
                    lbl.BackColor = Color.LightGray;
                }
                else
                {
                    lbl.Text = item.NameOrId + Environment.NewLine + last.GetPIDSignal() + " ppm";
                    lbl.BackColor = (last.Value < _map.ColourLimit) ? Color.LightGreen : Color.Salmon;
                }
            }
        }

        private void Item_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                _dragOffset = e.Location;
        }

        private void Item_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Label lbl = (Label)sender;
                lbl.Location = new Point(lbl.Left + e.X - _dragOffset.X, lbl.Top + e.Y - _dragOffset.Y);
            }
        }

        /// <summary>
        /// Dropping an item places it where it lies and saves the layout.
        /// </summary>
        private void Item_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Label lbl = (Label)sender;
                // Kept in picture coordinates, whatever the panel is scrolled to.
                ((MapItem)lbl.Tag).Location = new Point(lbl.Left - panelMap.AutoScrollPosition.X, lbl.Top - panelMap.AutoScrollPosition.Y);
                SaveMap();
            }
        }

        private void ShowImage()
        {
            panelMap.BackgroundImage = _map.Image;
            panelMap.AutoScrollMinSize = (_map.Image == null) ? Size.Empty : _map.Image.Size;
        }

        private void udLimit_ValueChanged(object sender, EventArgs e)
        {
            if (_loading || _map == null)
                return;
            _map.ColourLimit = (double)udLimit.Value;
            ShowReadings();
            SaveMap();
        }

        /// <summary>
        /// Picks the picture of the site the items are placed on.
        /// </summary>
        private void btnImage_Click(object sender, EventArgs e)
        {
            if (_map == null)
                return;
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Images (*.jpg;*.png;*.bmp;*.gif)|*.jpg;*.jpeg;*.png;*.bmp;*.gif";
            if (DialogResult.OK == dlg.ShowDialog(this))
            {
                try
                {
                    _map.Image = Image.FromFile(dlg.FileName);
                    ShowImage();
                    SaveMap();
                }
                catch (Exception ex)
                {
                    log.Error("Failed to load map image " + dlg.FileName + " : " + ex.Message);
                }
            }
        }
    }
}
