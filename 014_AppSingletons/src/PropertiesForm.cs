/*
 * Properties dialog built as a tabbed layout. It declares eleven tab pages along with split
 * containers, text boxes and labels, check boxes, combo boxes, a grid, a group box, a panel,
 * buttons and a tool tip, plus a DataTable field. The constructor only builds the controls.
 * Dispose releases the component container along with the form.
 */
using System.Data;
using System.Windows.Forms;

namespace App.Singletons
{
    public sealed partial class PropertiesForm : Form
    {
        private DataTable m_table;
        private System.ComponentModel.IContainer components;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private TabPage tabPage3;
        private TabPage tabPage4;
        private Button button1;
        private Button button2;
        private SplitContainer splitContainer1;
        private TextBox textBox1;
        private Label label1;
        private TextBox textBox2;
        private Label label2;
        private TabPage tabPage5;
        private SplitContainer splitContainer2;
        private TextBox textBox3;
        private Label label3;
        private TextBox textBox4;
        private Label label4;
        private SplitContainer splitContainer3;
        private TextBox textBox5;
        private Label label5;
        private TextBox textBox6;
        private Label label6;
        private SplitContainer splitContainer4;
        private TextBox textBox7;
        private Label label7;
        private TextBox textBox8;
        private Label label8;
        private SplitContainer splitContainer5;
        private TextBox textBox9;
        private Label label9;
        private TextBox textBox10;
        private Label label10;
        private TabPage tabPage6;
        private CheckBox checkBox1;
        private TabPage tabPage7;
        private DataGridView dataGridView1;
        private CheckBox checkBox2;
        private TabPage tabPage8;
        private ComboBox comboBox1;
        private ComboBox comboBox2;
        private Button button3;
        private TextBox textBox11;
        private Label label11;
        private Label label12;
        private Label label13;
        private Label label14;
        private ComboBox comboBox3;
        private Label label15;
        private ComboBox comboBox4;
        private Label label16;
        private ComboBox comboBox5;
        private GroupBox groupBox1;
        private Label label17;
        private Label label18;
        private Label label19;
        private Label label20;
        private Label label21;
        private Label label22;
        private TextBox textBox12;
        private TextBox textBox13;
        private TextBox textBox14;
        private TextBox textBox15;
        private TextBox textBox16;
        private TextBox textBox17;
        private TabPage tabPage9;
        private TextBox textBox18;
        private CheckBox checkBox3;
        private CheckBox checkBox4;
        private Label label23;
        private TextBox textBox19;
        private ToolTip toolTip1;
        private Label label24;
        private TabPage tabPage10;
        private Label label25;
        private Button button4;
        private Label label26;
        private TextBox textBox20;
        private Button button5;
        private Button button6;
        private TabPage tabPage11;
        private TextBox textBox21;
        private Panel panel1;
        private TextBox textBox22;
        private Label label27;
        private Label label28;

        public PropertiesForm()
            {
            // Does nothing beyond building the controls; no values are loaded into them here.
            InitializeComponent();
            }

        protected override void Dispose(bool disposing)
            {
            // The component container is released only on an explicit Dispose; base.Dispose then
            // tears down the form and its controls.
            if (disposing && (components != null))
                {
                components.Dispose();
                }
            base.Dispose(disposing);
            }
    }
}
