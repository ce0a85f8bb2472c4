using System;
using System.Linq;
using System.Windows.Forms;
using IAQDevice;

namespace IAQUI
{
    /// <summary>
    /// Chooses a monitor's group from the groups known (or a new name of up to four characters).
    /// OK moves the monitor and its folder to that group and writes the group to the monitor.
    /// </summary>
    public partial class frmChangeGroup : Form
    {
        static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(frmChangeGroup));

        public IAQ TheIAQ { get; set; }

        public frmChangeGroup()
        {
            InitializeComponent();
            this.Text = Language.Language.Group;
            btnOK.Text = Language.Language.OK;
            btnCancel.Text = Language.Language.Cancel;
        }

        private void frmChangeGroup_Load(object sender, EventArgs e)
        {
            lblName.Text = TheIAQ.NameOrId;
            foreach (string g in IAQs.Get().TheIAQs.Select(x => x.Group).Where(x => !String.IsNullOrEmpty(x)).Distinct().OrderBy(x => x))
                cbGroup.Items.Add(g);
            cbGroup.Text = TheIAQ.Group;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string group = cbGroup.Text.Trim();
            if (group.Length == 0)
                return;
            if (group == TheIAQ.Group)
            {
                this.DialogResult = DialogResult.Cancel;
                return;
            }
            // A group keeps a single master.
            if (TheIAQ.IsMaster && IAQs.Get().HasGroupAMaster(group))
            {
                CubMessageBox.Show(Language.Language.GroupHasMaster, Language.Language.GroupHasMasterTitle, MessageBoxButtons.OK);
                return;
            }
            try
            {
                TheIAQ.MoveToGroup(group);
                Configuration.Folders.SetLastGroup(group);
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                log.Error("Failed to change group: " + ex.Message);
                CubMessageBox.Show(ex.Message, Language.Language.Group, MessageBoxButtons.OK);
            }
        }
    }
}
