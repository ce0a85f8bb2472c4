using System;
using System.Windows.Forms;
using IAQDevice;
using log4net;

namespace IAQUI
{
    /// <summary>
    /// The engineering test dialog (system menu "Test IAQ..." with -d): the monitor test, log test,
    /// upgrade and network pages, each working on the first docked monitor.
    /// </summary>
    public partial class frmTestIAQ : Form
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(frmTestIAQ));

        public frmTestIAQ()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The network page shows the docked monitor's radio network while it is the page on show.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            ctlNetwork1.Unload();
            if (tabControl1.SelectedTab != tabNetwork)
                return;
            try
            {
                IAQ iaq = IAQs.Get().GetIAQ(IAQContainer.Instance.GetJig().SerialNumber);
                if (iaq != null)
                    ctlNetwork1.Load(iaq);
            }
            catch (Exception ex)
            {
                log.Error("Network page: " + ex.Message);
            }
        }

        private void frmTestIAQ_FormClosing(object sender, FormClosingEventArgs e)
        {
            ctlNetwork1.Unload();
        }
    }
}
