using System;
using System.Reflection;
using System.Windows.Forms;
using log4net;
using Upgrade;

namespace IAQUI
{
    /// <summary>
    /// The start: shown while the folders are set and the web update check is started, then opens
    /// the main window and ends the program when it closes.
    /// </summary>
    public partial class SplashScreen : Form
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(SplashScreen));

        public SplashScreen()
        {
            InitializeComponent();
            labelVersion.Text = Language.Language.Version + " " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        private void SplashScreen_Shown(object sender, EventArgs e)
        {
            Application.DoEvents();
            Configuration.Folders.SetFolders();
            log.Info("Working folder " + Environment.CurrentDirectory);
            UpgradeChecker.GetChecker().CheckNewVersionAvailableOnWeb();

            Form1 main = new Form1();
            main.FormClosed += delegate { Close(); };
            Hide();
            main.Show();
        }
    }
}
