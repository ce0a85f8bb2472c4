using System;
using System.Windows.Forms;

namespace IAQUI
{
    /// <summary>
    /// The program's message box. Show needs no owner window, so it also works before the main
    /// form exists (Program.Main) and after it has gone.
    /// </summary>
    public partial class CubMessageBox : Form
    {
        static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(CubMessageBox));

        public CubMessageBox()
        {
            InitializeComponent();
        }

        public static DialogResult Show(string text)
        {
            return Show(text, Language.Language.Corvus, MessageBoxButtons.OK);
        }

        /// <summary>
        /// YesNo gives Yes and No buttons; any other choice gives a single OK.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            log.Debug("Message: " + text);
            using (CubMessageBox box = new CubMessageBox())
            {
                box.Text = caption;
                box.lblText.Text = text;
                if (buttons == MessageBoxButtons.YesNo)
                {
                    box.AddButton(Language.Language.No, DialogResult.No);
                    box.AddButton(Language.Language.Yes, DialogResult.Yes);
                }
                else
                {
                    box.AddButton(Language.Language.OK, DialogResult.OK);
                }
                // The text sets the width (at most 400) and the height; the buttons go under it, on the right.
                int width = Math.Max(box.lblText.Width, box.pnlButtons.Width);
                box.pnlButtons.Location = new System.Drawing.Point(12 + width - box.pnlButtons.Width, box.lblText.Bottom + 12);
                box.ClientSize = new System.Drawing.Size(width + 24, box.pnlButtons.Bottom + 12);
                return box.ShowDialog();
            }
        }

        private void AddButton(string text, DialogResult result)
        {
            Button b = new Button();
            b.Text = text;
            b.DialogResult = result;
            b.Size = new System.Drawing.Size(75, 23);
            b.Name = "btn" + result;
            this.pnlButtons.Controls.Add(b);
            this.pnlButtons.Width = this.pnlButtons.Controls.Count * 81;
            // The first button added is the right-most one: OK, or No, which answers Escape.
            if (this.CancelButton == null)
                this.CancelButton = b;
            this.AcceptButton = b;
        }
    }
}
