/*
 * A dialog whose two buttons, link label and rich text box are created by InitializeComponent;
 * Dispose releases the designer container before the base form disposes its controls.
 */
using System.Windows.Forms;

namespace Authentication
{
    public sealed partial class InfoForm : Form
    {
        private System.ComponentModel.IContainer components;
        private Button button1;
        private Button button2;
        private LinkLabel linkLabel1;
        private RichTextBox richTextBox1;

        public InfoForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
