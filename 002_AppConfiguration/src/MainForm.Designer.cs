using System.Windows.Forms;

namespace App.Configuration
{
    public sealed partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
        }

        public MainForm(bool bTest)
        {
            bVariable = bTest;
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (grlTextbox != null)
                {
                    UpdaterProfile.ReleaseContainer(grlTextbox);
                }
            }
            FormDisposer.ReleaseFormResources(this, disposing);
        }
    }
}
