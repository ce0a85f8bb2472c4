using System;
using System.Windows.Forms;

namespace IAQUI
{
    /// <summary>
    /// Warns that a monitor was taken off the dock while its connection was still open.
    /// </summary>
    public partial class frmBadDisconnect : Form
    {
        public frmBadDisconnect()
        {
            InitializeComponent();
            this.Text = Language.Language.CorvusRemoved;
            lblText.Text = Language.Language.CorvusRemovedDownload;
            btnOK.Text = Language.Language.OK;
        }
    }
}
