using System;
using System.Windows.Forms;
using IAQDevice;

namespace IAQUI
{
    /// <summary>
    /// Safe removal of a docked monitor. Yes closes its connection, so taking it off the dock
    /// afterwards is not a bad disconnect; No leaves it connected.
    /// </summary>
    public partial class frmDisconnect : Form
    {
        static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(frmDisconnect));

        public IAQ TheIAQ { get; set; }

        public frmDisconnect()
        {
            InitializeComponent();
            btnYes.Text = Language.Language.Yes;
            btnNo.Text = Language.Language.No;
        }

        private void frmDisconnect_Load(object sender, EventArgs e)
        {
            this.Text = TheIAQ.NameOrId;
            lblText.Text = TheIAQ.NameOrId + " (" + TheIAQ.SerialNo + ")" + Environment.NewLine + Language.Language.ConfirmContinue;
        }

        private void btnYes_Click(object sender, EventArgs e)
        {
            try
            {
                if (TheIAQ.Connection != null)
                    IAQContainer.Instance.Close(TheIAQ.Connection);
            }
            catch (Exception ex)
            {
                log.Error("Failed to close " + TheIAQ.SerialNo + ": " + ex.Message);
            }
            this.DialogResult = DialogResult.Yes;
        }
    }
}
