using System;
using System.Windows.Forms;
using log4net;

namespace TechSupport
{
    /// <summary>
    /// The technical support panel: SendTo is the address requests go to; Closed is raised when
    /// the panel is closed.
    /// </summary>
    public partial class ctlSupport : UserControl
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ctlSupport));

        public delegate void ClosedDelegate(object sender);
        public event ClosedDelegate Closed;

        public string SendTo { get; set; }

        public ctlSupport()
        {
            InitializeComponent();
            lblTitle.Text = Language.Language.Contact_Technical_Support;
            btnClose.Text = Language.Language.OK;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            if (Closed != null)
            {
                Closed(this);
            }
        }
    }
}
