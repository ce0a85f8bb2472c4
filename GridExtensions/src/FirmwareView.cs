/*
 * Shows a device's firmware version in a grid cell with an Update button, and below it any newer
 * version the upgrade checker offers. Like the other device views, it moves a LogStateEvent
 * subscription between devices in OnCubChanging and OnCubChanged. It repaints through SafeRefresh,
 * which marshals device-thread events to the UI thread. IsRadio switches the single button's ID
 * between the two update IDs. Whether that button is enabled depends on presence, logging state, a
 * licence feature, and whether newer firmware or newer downloaded software exists.
 */
using System;
using System.Drawing;
using IAQDevice;
using SourceGrid;
using System.Reflection;
using System.IO;
using Configuration;
using Upgrade;
using static Upgrade.WSClient;

namespace GridExtensions {
    public class FirmwareView : ButtonExpandableView {
        private System.ComponentModel.IContainer components;
        private delegate void SafeRefreshDelegate ();
        private bool _isradio;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            if(disposing && TheCub != null) {
                TheCub.LogStateEvent -= new IAQ.PresentEventDelegate(TheCub_LogStateEvent);
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        /// <summary>
        /// Detaches before the base call so the outgoing device's events stop repainting this cell.
        /// </summary>
        protected override void OnCubChanging() {
            if(TheCub != null) {
                TheCub.LogStateEvent -= new IAQ.PresentEventDelegate(TheCub_LogStateEvent);
                SafeRefresh();                 // when Cub changes, update firmware display in grid
            }
            base.OnCubChanging();
        }

        protected override void OnCubChanged() {
            if(TheCub != null) {
                TheCub.LogStateEvent += new IAQ.PresentEventDelegate(TheCub_LogStateEvent);
                SafeRefresh();                 // when Cub changes, update firmware display in grid
            }
            base.OnCubChanged();
        }

        private void TheCub_LogStateEvent(bool present) {
            SafeRefresh();  // for events from the Cub, running in a different thread, use safe refresh
        }


        /// <summary>
        /// Called from a device thread, this re-invokes itself on the UI thread with a blocking
        /// Invoke before repainting.
        /// </summary>
        private void SafeRefresh() {
            if(this.InvokeRequired) {
                SafeRefreshDelegate srd = new SafeRefreshDelegate(SafeRefresh);
                this.Invoke(srd);
                return;
            }

            this.Refresh();
        }

        /// <summary>
        /// Binds to the Serial field and adds exactly one image button, which IsRadio later
        /// addresses as _buttons[0].
        /// </summary>
        public FirmwareView (SourceGrid.Grid grid, IAQ cub, int row, int col)
            : base(grid, cub, IAQ.Fields.Serial, row, col) {
            InitializeComponent();
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Corvus - Button - Update.gif");
            AddButton(new System.Drawing.Bitmap(stream), "Update");
        }

        /// <summary>
        /// Same formula as the calibration view with a version-shaped sample: width is sample width
        /// plus button widths plus 8, and height is button height plus 8.
        /// </summary>
        public override System.Drawing.SizeF Measure (System.Drawing.Graphics g) {
            SizeF s = g.MeasureString("00.00.02", Font);
            Rectangle r = this.ClientRectangle;
            SizeF buttons = SizeButtons(g, r);
            s.Height = buttons.Height + 8;
            s.Width = s.Width + buttons.Width + 8;
            return s;
        }

        protected override void DrawShrunk (Graphics g, Rectangle r, Color c) {
            DrawButtons(g);

            // Skips 4 pixels plus each button's width and a 4-pixel gap, so the text starts right
            // of the button row.
            int x = r.X;
            int y = r.Y;
            x += 4;
            foreach(GridButton button in _buttons) {
                x += button.ClientRectangle.Width;
                x += 4;
            }

            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Center;
            sf.Trimming = StringTrimming.None;
            sf.FormatFlags = StringFormatFlags.NoWrap;
            RectangleF rect;

            if(TheCub.IsDeviceKnown) {
                rect = new RectangleF(x, y, r.Width - x, r.Height / 2);
                g.DrawString(TheCub.FirmwareVersion.ToString(3), Font, Brushes.Gray, rect, sf);

                string newver = "";
                Version v = TheCub.FirmwareVersion;                        
                UpgradeDetail detail = UpgradeChecker.GetChecker().GetNewVersion(TheCub.FirmwareType(),v);
                if(detail != null) newver = detail.version.ToString(3);
            
                rect = new RectangleF(x, y + r.Height / 2, r.Width - x, r.Height / 2);
                g.DrawString(newver, Font, Brushes.Black, rect, sf);
            }
            sf.Dispose();
        }
        
        /// <summary>
        /// The setter rewrites the first button's ID, which isButtonEnabled then matches; it relies
        /// on the button added by the constructor.
        /// </summary>
        public bool IsRadio { 
            get { 
                return _isradio; 
            }
            set {
                _isradio = value;
                if(_isradio){
                    _buttons[0].ID = "UpdateRadio";
                }
                else {
                    _buttons[0].ID = "Update";
                }
            }
        }

        /// <summary>
        /// Only the two update IDs get extra checks; others defer to the base. The update button
        /// needs base approval, a present device and no logging. It is then enabled, in order, by
        /// the licence feature, newer device firmware, newer radio firmware, or a newer downloaded
        /// PC build.
        /// </summary>
        protected override bool isButtonEnabled(string ID) {
            if(ID == "Update" || ID=="UpdateRadio") {
                if(base.isButtonEnabled(ID) && TheCub.Present && !TheCub.IsLogging) {

                    if(SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.CanUpdate)) {
                        return true;
                    }

                    try {
                        Version v = TheCub.FirmwareVersion; // current version of firmware (3 numbers)
                        
                        UpgradeDetail detail = UpgradeChecker.GetChecker().GetNewVersion(TheCub.FirmwareType(), v);
                        if(detail != null) return true;       // we could update

                        detail = UpgradeChecker.GetChecker().GetNewVersion(TheCub.RadioFirmwareType(),TheCub.RadioVersion);
                        if(detail != null) return true;       // we could update
                        
                        // The Version constructor throws on a ProductVersion that is not dotted
                        // numbers, and the catch turns that into a disabled button.
                        UpgradeDetail newSoftware = UpgradeChecker.GetChecker().GetNewVersionDownloaded( TigerSoftwareType.CorvusPC, new Version(System.Windows.Forms.Application.ProductVersion));
                        if(newSoftware!=null) { 
                            return true;   // new software version could be installed - Old software cannot install new firmware
                        }
                        
                        return false;
                    } catch(Exception) {
                        return false;
                    }
                }
                else {
                    return false;
                }
            }
            else {
                return base.isButtonEnabled(ID);
            }
        }
    }
}
