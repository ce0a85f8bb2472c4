/*
 * Empty user control that runs only its designer-generated initialisation.
 */
namespace IAQUI {
    using System.Windows.Forms;

    public partial class UserControl1 : System.Windows.Forms.UserControl
    {
        public UserControl1()
        {
            InitializeComponent();
        }
    }
}
