using System;
using System.Windows.Forms;
using IAQDevice;

namespace IAQUI
{
    /// <summary>
    /// Edits a monitor's name. OK writes the name to the monitor; an empty name is refused and
    /// the dialog stays open.
    /// </summary>
    public partial class frmChangeName : Form
    {
        static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(frmChangeName));

        public IAQ TheIAQ { get; set; }

        public frmChangeName()
        {
            InitializeComponent();
            this.Text = Language.Language.Name;
            btnOK.Text = Language.Language.OK;
            btnCancel.Text = Language.Language.Cancel;
        }

        private void frmChangeName_Load(object sender, EventArgs e)
        {
            lblSerial.Text = TheIAQ.SerialNo;
            tbName.Text = TheIAQ.Name;
            tbName_TextChanged(tbName, EventArgs.Empty);
        }

        private void tbName_TextChanged(object sender, EventArgs e)
        {
            btnOK.Enabled = tbName.Text.Trim().Length > 0;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string name = tbName.Text.Trim();
            if (name.Length == 0)
                return;
            string old = TheIAQ.Name;
            try
            {
                TheIAQ.Name = name;
                TheIAQ.WriteConfig(false);
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // The old name stays when the monitor could not be written.
                log.Error("Failed to write name: " + ex.Message);
                TheIAQ.Name = old;
                CubMessageBox.Show(ex.Message, Language.Language.Name, MessageBoxButtons.OK);
            }
        }
    }
}
