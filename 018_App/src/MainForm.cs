using System.Windows.Forms;
using SharedUtils;

namespace App
{
        public sealed partial class MainForm : Form
    {
        public MainForm()
        {
            // Must run first so the designer controls exist before anything touches them.
            aju();
        }
    }
}
