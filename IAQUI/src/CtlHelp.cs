using System;
using System.Reflection;
using System.Windows.Forms;
using Configuration;
using log4net;

namespace TigerCubPC
{
    /// <summary>
    /// The help page: program name and version, copyright, and the licence holder when a valid
    /// licence is held.
    /// </summary>
    public partial class CtlHelp : UserControl
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CtlHelp));

        public CtlHelp()
        {
            InitializeComponent();
        }

        public void ShowHelp()
        {
            // GetEntryAssembly returns null when the program is started from unmanaged code, so
            // the assembly holding this control is used instead.
            Assembly program = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            lblProgram.Text = "CorvusPC";
            lblVersion.Text = Language.Language.Version + " " + program.GetName().Version;

            AssemblyCopyrightAttribute copyright = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(program, typeof(AssemblyCopyrightAttribute));
            lblCopyright.Text = (copyright != null) ? copyright.Copyright : Language.Language.Copyright;

            // The label is cleared rather than left alone, so a licence that has stopped being
            // valid since an earlier call no longer shows a holder.
            if (SoftwareLicence.Instance.Valid())
            {
                lblRegistered.Text = Language.Language.Registered_to + " " + SoftwareLicence.Instance.LicenceHolder;
            }
            else
            {
                lblRegistered.Text = "";
            }
            log.Debug("Help: " + lblVersion.Text);
        }
    }
}
